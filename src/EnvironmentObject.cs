/*
 * Optionally clears its rotation in Start. It destroys its own GameObject when disabled, but only
 * once Start has run; a disable before Start leaves it alive.
 */
using UnityEngine;

public class EnvironmentObject : MonoBehaviour
{
    [SerializeField]
    bool resetRotation;

    bool isCreated;

    void Start()
    {
		isCreated = true;

        if (resetRotation)
        {
            transform.rotation = Quaternion.identity;
        }
    }

    void OnDisable()
    {
		if(isCreated)
			Destroy(gameObject);
    }
}
