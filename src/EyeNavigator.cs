/*
 * Makes a set of eyes follow environment objects. While a collider tagged Environment is in this
 * trigger and tracking is on, each eye is pulled toward a point Radius from its start spot in the
 * object's direction and turned about z to face it. When the object leaves, coroutines ease the
 * eyes back toward the poses recorded in Awake. A session start snaps the eyes home and turns
 * tracking on, and a player death snaps them home and turns it off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EyeNavigator : CollisionAdapter {

    [SerializeField]
    private List<GameObject> eyes;
    [SerializeField]
    private float Radius = 2.0f;
    [SerializeField]
    private float movingSpeed = 1.0f;
    [SerializeField]
    private float rotationSpeed = 5.0f;
    /// <summary>
    /// Parallel to eyes: entry i holds eye i's pose from Awake, which is the rest pose for resets
    /// and the anchor for tracking.
    /// </summary>
    private List<Vector3> eyesStartLocalPosition;
    private List<Quaternion> eyesStartLocalRotation;
    private List<Quaternion> eyesStartGlobalRotation;
    private Transform eyesParent;
    private Coroutine resetPosition;
    private Coroutine resetRotation;
    /// <summary>
    /// Starts false, so the eyes ignore environment objects until a session starts.
    /// </summary>
    private bool enable;

    private void Awake()
    {
        eyesStartLocalPosition = new List<Vector3>();
        eyesStartLocalRotation = new List<Quaternion>();
        eyesStartGlobalRotation = new List<Quaternion>();
        foreach (GameObject eye in eyes)
        {
            eyesStartLocalPosition.Add(eye.transform.localPosition);
            eyesStartLocalRotation.Add(Quaternion.Euler(eye.transform.localRotation.eulerAngles));
            eyesStartGlobalRotation.Add(eye.transform.rotation);
        }
        // Every eye's start local position is turned into a world point through this first eye's
        // parent.
        eyesParent = eyes[0].transform.parent;
        // Subscribed in Awake and removed in OnDestroy, so a disable and re-enable keeps the
        // handlers.
        GameManager.OnPlayerDied += OnPlayerDie;
        GameManager.OnSessionStarted += OnSessionStart;
    }

    void OnDestroy()
    {
        GameManager.OnPlayerDied -= OnPlayerDie;
        GameManager.OnSessionStarted -= OnSessionStart;
    }

    private void OnPlayerDie()
    {
        restart();
        enable = false;
    }

    private void OnSessionStart()
    {
        restart();
        enable = true;
    }

    private void restart()
    {
        for (int i = 0; i < eyes.Count; i++)
        {
            eyes[i].transform.localPosition = eyesStartLocalPosition[i];
            eyes[i].transform.localRotation = eyesStartLocalRotation[i];
        }
    }

    private void setNewEyePosition(Transform enviroObject) 
    {
        for (int i = 0; i < eyes.Count; i++)
        {
            setOneEyePosition(enviroObject, eyes[i].transform, eyesStartLocalPosition[i]);
        }
    }

    /// <summary>
    /// The target is the start world point moved Radius units toward the object, with z kept at the
    /// start depth, and each call covers a Time.deltaTime * movingSpeed share of the gap. Example:
    /// with Radius 2, the object straight right, delta 0.02 and speed 1, the target is 2 units
    /// right of start and the eye moves 2% of the way there.
    /// </summary>
    private void setOneEyePosition(Transform enviroObject, Transform eye, Vector3 startLocalPosition)
    {
        Vector3 offset = enviroObject.position - eyesParent.TransformPoint(startLocalPosition);
        offset = offset.normalized;
        offset = offset * Radius;
        Vector3 pos = eyesParent.TransformPoint(startLocalPosition) + offset;
        pos = Vector3.Lerp(eye.position, pos, Time.deltaTime * movingSpeed);
        pos.z = eyesParent.TransformPoint(startLocalPosition).z;
        eye.position = pos;
    }

    private void setNewEyeRotation(Transform enviroObject)
    {
        for(int i = 0; i < eyes.Count; i++)
        {
            setOneEyeRotation(enviroObject.position, eyes[i].transform, eyesStartGlobalRotation[i], eyesStartLocalRotation[i]);
        }    
    }

    private void setOneEyeRotation(Vector3 enviroPosition, Transform eye, Quaternion startGlobalRotation, Quaternion startLocalRotation)
    {
        if (eye == null)
        {
            return;
        }
        // Vector3.Angle is unsigned, from 0 to 180, so the side sets the sign: an object straight
        // right gives 90, which is flipped to -90, a clockwise turn.
        enviroPosition.z = eye.position.z;
        Vector3 difference = enviroPosition - eye.position;
        difference.Normalize();
        float rot_z = Vector3.Angle(Vector3.up, difference);
        if(eye.position.x < enviroPosition.x)
        {
            rot_z = -rot_z;
        }
        // Eased from the current world rotation by Time.deltaTime * rotationSpeed; x and y are
        // then put back to the start world values so only z follows the object.
        Quaternion rotationToWorld = Quaternion.Euler(startLocalRotation.eulerAngles + new Vector3(0, 0, rot_z));
        rotationToWorld = Quaternion.Lerp(eye.rotation, rotationToWorld, Time.deltaTime * rotationSpeed);
        Vector3 newAngles = rotationToWorld.eulerAngles;
        newAngles.x = startGlobalRotation.eulerAngles.x;
        newAngles.y = startGlobalRotation.eulerAngles.y;
        eye.rotation = Quaternion.Euler(newAngles);
    }

    private void setStartPosition()
    {
        if (resetPosition != null)
        {
            StopCoroutine(resetPosition);
        }
        resetPosition = StartCoroutine(resetPositionMethod());
    }

    private void setStartRotation() 
    {
        if (resetRotation != null)
        {
            StopCoroutine(resetRotation);
        }
        resetRotation = StartCoroutine(resetRotationMethod());
    }

    /// <summary>
    /// Runs for about one second, with each frame closing a Time.deltaTime * 2 share of the gap, so
    /// the eyes end near the start point but not on it, with roughly 13% of the gap left at small
    /// frame times.
    /// </summary>
    private IEnumerator resetPositionMethod()
    {
        float waitTime = 1f;
        while (waitTime > 0f)
        {
            for(int i = 0; i < eyes.Count; i++)
            {
                eyes[i].transform.localPosition = Vector3.Lerp(eyes[i].transform.localPosition, eyesStartLocalPosition[i], 
                    Time.deltaTime * 2);
            }
                
            waitTime -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// With the default rotationSpeed of 5, less than 1% of the turn is left after one second.
    /// </summary>
    private IEnumerator resetRotationMethod()
    {
        float waitTime = 1f;
        while (waitTime > 0f)
        {
            for (int i = 0; i < eyes.Count; i++)
            {
                eyes[i].transform.localRotation = Quaternion.Lerp(eyes[i].transform.localRotation, eyesStartLocalRotation[i], 
                    Time.deltaTime * rotationSpeed);
            }
            waitTime -= Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    public override void OnCollisionEnter2DCopy(Collision2D col)
    {
        
    }

    public override void OnCollisionStay2DCopy(Collision2D col)
    {
    }

    public override void OnCollisionExit2DCopy(Collision2D col)
    {
    }

    public override void OnTriggerEnter2DCopy(Collider2D col)
    {
        // Routed to the stay handler so tracking begins on the first contact frame.
        OnTriggerStay2DCopy(col);
    }

    public override void OnTriggerStay2DCopy(Collider2D col)
    {
        // Stopping the reset coroutines keeps an ease-back from an earlier exit from pulling the
        // eyes against the tracking.
        if (col.tag == "Environment" && enable)
        {
            if (resetPosition != null)
            {
                StopCoroutine(resetPosition);
                resetPosition = null;
            }
            if (resetRotation != null)
            {
                StopCoroutine(resetRotation);
                resetRotation = null;
            }
            setNewEyePosition(col.transform);
            setNewEyeRotation(col.transform);
        }
    }

    public override void OnTriggerExit2DCopy(Collider2D col)
    {
        if (col.tag == "Environment")
        {
            // The ease-back starts even while tracking is disabled; an earlier run is stopped
            // before its handle is overwritten.
            setStartPosition();
            setStartRotation();
        }
    }
}
