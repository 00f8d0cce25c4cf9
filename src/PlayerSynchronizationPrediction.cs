/*
 * Smooths a remote player's movement between network updates. SetVelocity, SetRotation and
 * SetScale take each received state. FixedUpdate then extrapolates from the last received
 * position, using the latest velocity bent by its rate of change, and eases position and z
 * rotation toward the targets. The component enables itself only when connected and the PhotonView
 * is not owned locally. It moves remote copies back to the origin when a session ends.
 */
using UnityEngine;

public class PlayerSynchronizationPrediction : MonoBehaviour
{
    #region variables
    private float tiltLerpSpeed = 20;
    private bool lerpSmoothing = true;
    public Vector3 lastVelocity = Vector3.zero;
    public float lastUpdateTime = 0;
    public Vector3 velocity = Vector3.zero;
    public float updateTime = 0;
    public float rotation = 0;
    private float updateRotation = 0;
    private Transform meshHolder;
    private Vector3 deltaVel = Vector3.zero;
    private Vector3 finalVel = Vector3.zero;
    private Vector3 sumFinalVel = Vector3.zero;
    private Vector3 originalPosition = Vector3.zero;

    private bool turnOffSmoothing = false;
    private bool fullSmoothing = false;
    #endregion

    private void Start()
    {
        enabled = PhotonNetwork.connected && !GetComponent<PhotonView>().isMine;
    }

    private void OnEnable()
    {
        GameManager.OnSessionEnded += OnSessionEndedAction;
    }

    private void OnDisable()
    {
        GameManager.OnSessionEnded -= OnSessionEndedAction;
    }

    void FixedUpdate()
    {
        // After more than half a second without an update, all movement stops, so a silent remote
        // player stays in place.
        if( updateTime + 0.5f < Time.time )
            return;
        
        #region prediction
        if( !fullSmoothing )
        {
            // deltaVel is the velocity change per second between the last two updates. For
            // example, going from (2,0) to (2,2) in 0.1 s gives (0,20), so 0.05 s after an update
            // the direction is (2,1), which is then rescaled to the latest speed of 2.
            finalVel = velocity + ( Time.time - updateTime ) * deltaVel;
            finalVel = finalVel.normalized * velocity.magnitude;
            // sumFinalVel adds up the distance travelled since the last update; SetVelocity resets
            // it to zero.
            sumFinalVel += finalVel * Time.deltaTime;

            transform.position = Vector3.Lerp( transform.position, originalPosition + sumFinalVel, Time.deltaTime * 9 );

            Quaternion newRotation = Quaternion.Euler( new Vector3( transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotation ) );
            transform.rotation = Quaternion.Lerp( transform.rotation, newRotation, Time.deltaTime * tiltLerpSpeed );
        }
        #endregion

        #region lerp
        if( lerpSmoothing )
        {
            transform.position = Vector3.Lerp( transform.position, originalPosition, Time.deltaTime * 9 );

            Quaternion newRotation = Quaternion.Euler( new Vector3( transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotation ) );
            transform.rotation = Quaternion.Lerp( transform.rotation, newRotation, Time.deltaTime * tiltLerpSpeed );
        }
        #endregion
    }

    public void SetVelocity( Vector3 newVelocity, Vector3 position )
    {
        originalPosition = position;
        sumFinalVel = Vector3.zero;

        lastVelocity = velocity;
        lastUpdateTime = updateTime;

        velocity = newVelocity;
        updateTime = Time.time;

        // Skips the rate when two updates arrive less than 0.0001 s apart, which would divide by
        // nearly zero; deltaVel then keeps its previous value.
        if( updateTime > lastUpdateTime + 0.0001f )
        {
            deltaVel = (velocity - lastVelocity);
            deltaVel /= (updateTime - lastUpdateTime);
        }

        if( turnOffSmoothing )
        {
            transform.position = position;
        }
    }

    public void SetRotation( float newRotation, bool forceRotation )
    {
        rotation = newRotation;

        if( turnOffSmoothing || forceRotation )
        {
            transform.rotation = Quaternion.Euler( new Vector3( transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotation ) );
        }
    }

    public void SetScale( Vector3 newScale )
    {
        GetMeshHolder().localScale = newScale;
    }

    private void OnSessionEndedAction()
    {
        if( !PhotonView.Get( this ).isMine )
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
    }

    private Transform GetMeshHolder()
    {
        if( meshHolder == null )
            meshHolder = GetComponent<AvatarBody>().meshHolder;

        return meshHolder;
    }
}
