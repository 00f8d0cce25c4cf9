/*
 * Sends and receives a player's pose over Photon. The owner writes position, z rotation, a
 * force-rotation flag, velocity and avatar scale. Remote copies read those values in the same
 * order and pass them to PlayerSynchronizationPrediction.
 */
using UnityEngine;

public class PlayerPhotonSynchronizer : Photon.MonoBehaviour
{
    public void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info )
    {
        SerializePositionAndVelocity( stream, info );
    }

    private void SerializePositionAndVelocity( PhotonStream stream, PhotonMessageInfo info )
    {
        if( stream.isWriting )
        {
            var player = GetComponentInParent<PlayerController>();

            Vector3 position = transform.position;
            float rotation = transform.rotation.eulerAngles.z;
            bool forceRotation = player.forceRotation;
            Vector2 velocity = player.velocity;
            Vector3 scale = player.avatar.localScale;

            // These five Serialize calls must match the reading branch in order and type, since
            // the stream carries values without names.
            stream.Serialize( ref position );
            stream.Serialize( ref rotation );
            stream.Serialize( ref forceRotation );
            stream.Serialize( ref velocity );
            stream.Serialize( ref scale );

            // Clearing the flag after it is written means a forced rotation goes out in only one
            // update.
            player.forceRotation = false;
        }
        else
        {
            Vector3 position = Vector3.zero;
            float rotation = 0;
            bool forceRotation = false;
            Vector2 velocity = Vector2.zero;
            Vector3 scale = CommonMethods.Vector3FromFloat( 1 );

            stream.Serialize( ref position );
            stream.Serialize( ref rotation );
            stream.Serialize( ref forceRotation );
            stream.Serialize( ref velocity );
            stream.Serialize( ref scale );

            var syncPrediction = GetComponent<PlayerSynchronizationPrediction>();

            syncPrediction.SetVelocity( velocity, position );
            syncPrediction.SetRotation( rotation, forceRotation );
            syncPrediction.SetScale( scale );
        }
    }
}
