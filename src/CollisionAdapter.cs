/*
 * Base for components that receive 2D collision and trigger events forwarded by a CollisionBridge
 * on the same or a parent object, through methods Unity itself never calls.
 */
using UnityEngine;

public abstract class CollisionAdapter : MonoBehaviour
{
    public abstract void OnCollisionEnter2DCopy(Collision2D col);
    public abstract void OnCollisionStay2DCopy(Collision2D col);
    public abstract void OnCollisionExit2DCopy(Collision2D col);

    public abstract void OnTriggerEnter2DCopy(Collider2D col);
    public abstract void OnTriggerStay2DCopy(Collider2D col);
    public abstract void OnTriggerExit2DCopy(Collider2D col);
}
