/*
 * Deactivates this object at Awake unless running in the editor or a development build.
 */
using UnityEngine;

public class DebugStuffActivator : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(Debug.isDebugBuild);
    }
}
