/*
 * Deactivates itself when an object with a PlayerLife in its parents enters its trigger, but only
 * while its own sprite is visible to a camera.
 */
using UnityEngine;

public class EnergyPickup: MonoBehaviour
{
    public float ammount = 0.5f;

    void OnTriggerEnter2D(Collider2D col)
    {
        PlayerLife plr = col.GetComponentInParent<PlayerLife>();
        SpriteRenderer render = GetComponent<SpriteRenderer>();
        if (plr != null && render != null && render.isVisible)
        {
            gameObject.SetActive(false);
        }

    }
}
