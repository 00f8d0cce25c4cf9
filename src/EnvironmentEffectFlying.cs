using UnityEngine;
using System.Collections;

public class EnvironmentEffectFlying : MonoBehaviour
{
    [SerializeField]
    bool inactiveBeforeStart;

    [SerializeField]
    GameObject objectToAnimate;

    //starting property
    [SerializeField]
    bool startFromMarker = true; //sets objectToAnimate position to the marker position. false - sets objectToAnimate position to the marker position minus half of distance

    //movement properties
    [SerializeField]
    float angle = 90f;
    [SerializeField]
    float distance = 200f;
    [SerializeField]
    float speed = 20f;

    Vector3 direction;

    void Awake()
    {
        if (inactiveBeforeStart)
        {
            objectToAnimate.SetActive(false);
        }
        // The angle is in degrees, measured from +Y toward +X. For example, 90 gives (1, 0, 0),
        // which moves right.
        direction = new Vector3(Mathf.Sin(Mathf.Deg2Rad * angle), Mathf.Cos(Mathf.Deg2Rad * angle), 0);
        if (startFromMarker)
        {
            objectToAnimate.transform.position = transform.position;
        }
        else
        {
            // Starts half the distance behind the marker. With distance 200, it starts 100 units
            // back along the direction.
            objectToAnimate.transform.position = transform.position - new Vector3(direction.x, direction.y, 0) * distance / 2.0f;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only objects with a PlayerManager in their parents start the animation.
        PlayerManager _playerManager = col.GetComponentInParent<PlayerManager>();
        if (_playerManager != null)
        {
            if (inactiveBeforeStart)
            {
                objectToAnimate.SetActive(true);
            }
            // A later trigger restarts the one movement, so the speed stays as set.
            StopAllCoroutines();
            StartCoroutine(Anim());
        }
    }

    private IEnumerator Anim()
    {
        // Never ends. It moves at speed units per second until the object is disabled or
        // destroyed.
        while (true)
        {
            objectToAnimate.transform.position += direction * Time.deltaTime * speed;
            yield return null;
        }
    }
}
