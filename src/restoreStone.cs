/*
 * Returns this object to where it started when it falls below y = -30, and stops its linear
 * motion.
 */
using UnityEngine;

public class restoreStone : MonoBehaviour
{
    private Vector3 pos;
    private Vector3 instancePos;

    private void Start()
    {
        // Start position is captured once; later moves don't change the reset point.
        this.pos = this.gameObject.transform.position;
    }

    private void Update()
    {
        this.instancePos = this.gameObject.transform.position;
        if (this.instancePos.y >= -30f)
            return;
        this.gameObject.transform.position = this.pos;
        // A Rigidbody2D must be on this object; only linear velocity is cleared.
        this.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
