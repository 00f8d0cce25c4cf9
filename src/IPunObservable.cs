/*
 * Contract for components that write or read their state through a PhotonStream in
 * OnPhotonSerializeView.
 */
using UnityEngine;


public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
