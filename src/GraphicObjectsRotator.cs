/*
 * Wobbles a set of UI objects around their Z axis, following an AnimationCurve over a rotationTime
 * cycle. Each object's starting local rotation is recorded in Awake, and each frame applies that
 * rotation minus curve × maxDegrees on Z. The rotation loops forever or stops after one cycle.
 * Disabling stops the coroutine and restores the recorded rotations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraphicObjectsRotator : MonoBehaviour
{
    [SerializeField]
    private bool startWithOnEnable;
    [SerializeField]
    private bool repeat;
    [SerializeField]
    private AnimationCurve rotatingCurve;
    [SerializeField]
    private GameObject[] objectsToRotate;
    [SerializeField]
    private float rotationTime = 0.5f;
    [SerializeField]
    private float maxDegrees = 45f;

    private Vector3 maxRotation
    {
        get { return new Vector3(0, 0, maxDegrees); }
    }

    private float time = 0;
    /// <summary>
    /// Built in Awake in the same order as objectsToRotate; Reset and Rotate index both lists
    /// together.
    /// </summary>
    private List<Vector3> originalRotation;
    private Coroutine rotationCoroutine;

    private void Awake()
    {
        originalRotation = new List<Vector3>();
        foreach (GameObject obj in objectsToRotate)
        {
            originalRotation.Add(obj.transform.localRotation.eulerAngles);
        }
    }

    private void OnEnable()
    {
        if (startWithOnEnable)
            StartRotation();
    }

    private void OnDisable()
    {
        StopRotation();
        Reset();
    }

    public void Reset()
    {
        for (int i = 0; i < objectsToRotate.Length; ++i)
        {
            // Restores the local rotation, which Rotate sets and Awake captured.
            objectsToRotate[i].transform.localRotation = Quaternion.Euler(originalRotation[i]);
        }
    }

    public void StartRotation()
    {
        // Calling this again without StopRotation overwrites the stored handle, and only the
        // newest coroutine can be stopped.
        rotationCoroutine = StartCoroutine(Rotate());
    }

    public void StopRotation()
    {
        if (rotationCoroutine != null)
        {
            StopCoroutine(rotationCoroutine);
            rotationCoroutine = null;
        }
    }

    private IEnumerator Rotate()
    {
        time = 0;
        while(true)
        {
            time += Time.deltaTime;

            // Normalized phase within the cycle. For example, rotationTime 0.5 and time 0.6 give
            // Repeat 0.1, so t = 0.2.
            float t = Mathf.Repeat(time, rotationTime);
            t /= rotationTime;

            float a = rotatingCurve.Evaluate(t);
            Vector3 rot = maxRotation * a;
            
            for (int i = 0; i < objectsToRotate.Length; ++i)
            {  
                // Euler angles are subtracted, so a positive curve value turns the object
                // clockwise by up to maxDegrees from its start.
                Quaternion rotation = Quaternion.Euler(originalRotation[i] - rot);
                objectsToRotate[i].transform.localRotation = rotation;
            }

            yield return null;

            // The check runs after the frame's pose is applied, so the final pose uses the wrapped
            // t of the first frame past rotationTime.
            if (!repeat && time > rotationTime)
                break;
        }
    }

}
