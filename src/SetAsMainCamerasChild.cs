/*
 * Moves this object under the GameManager's main camera, at the camera's origin, with its rotation
 * reset.
 */
using UnityEngine;

public class SetAsMainCamerasChild : MonoBehaviour
{
    void Start()
    {
        transform.SetParent(Singleton<GameManager>.Instance.mainCamera.transform);
        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }
}
