/*
 * Catches the 2D collision and trigger messages Unity sends to this object and hands each one,
 * unchanged, to every CollisionAdapter found on or below it, so adapters on child objects without
 * colliders of their own still react.
 */
using UnityEngine;

public class CollisionBridge : MonoBehaviour
{
    CollisionAdapter[] children;

    void Start()
    {
        // The list is taken once, so adapters added after Start receive no events.
        children = GetComponentsInChildren<CollisionAdapter>();
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        foreach (var child in children)
        {
            child.OnCollisionEnter2DCopy(col);
        }
    }

    void OnCollisionStay2D(Collision2D col)
    {
        foreach (var child in children)
        {
            child.OnCollisionStay2DCopy(col);
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        foreach (var child in children)
        {
            child.OnCollisionExit2DCopy(col);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        foreach (var child in children)
        {
            child.OnTriggerEnter2DCopy(col);
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        foreach (var child in children)
        {
            child.OnTriggerStay2DCopy(col);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        foreach (var child in children)
        {
            child.OnTriggerExit2DCopy(col);
        }
    }
}
