/*
 * Every frame, activates the listed targets while the network runs in offline mode and deactivates
 * them otherwise.
 */
using UnityEngine;

public class ActiveOnlyInSingleMode : MonoBehaviour
{
    [SerializeField] GameObject[] targets = null;

    void Update()
    {
        foreach (GameObject target in targets)
        {
            target.SetActive(PhotonNetwork.offlineMode);
        }
    }
}
