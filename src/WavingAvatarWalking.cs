/*
 * Moves the waving avatar around a point in a repeating cycle: it jumps out from the centre, walks
 * along the circle with a swaying tilt, jumps back and rests. The cycle starts only after
 * finishableAnimation reports it has finished. Disabling stops the cycle and puts the avatar back
 * at the origin. Visibility is decided at enable time and applied as CanvasGroup alpha at the
 * start of each cycle.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class WavingAvatarWalking : MonoBehaviour
{

    public AnimationCurve rotationCurve;
    public float maxRotation;
    public float rotationSpeed;
    public AnimationCurve jumpCurve;

    public Transform rotationPoint;

    public float wavingDistance = 50.0f;

    float direction = 1.0f;
    float minWalkTime = 2.0f;
    float maxWalkTime = 10.0f;

    public FinishableAnimation finishableAnimation;
    public FreePrizeMachineForAd freePrizeMachineForAd;
    private bool firstRun = true;

    Vector3 moveVector;
    /// <summary>
    /// Angle in degrees around rotationPoint; it is kept across cycles and enables, so walking
    /// resumes from the last angle.
    /// </summary>
    float circleRotation;

    bool shouldBeVisible = false;
    void Start()
    {
        moveVector = new Vector3(0, wavingDistance);
        circleRotation = Random.Range(0f, 360f);
        Restart();
    }

    IEnumerator StartAnimWhenFinishedParent()
    {
        while (!finishableAnimation.IsFinished())
        {
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(Calculate());
    }

    void OnEnable()
    {
        bool allBought = true;
        List<AvatarStoreInfo> avatarStoreInfoList = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfoList();

        foreach (AvatarStoreInfo avatarStoreInfo in avatarStoreInfoList)
        {
            if (avatarStoreInfo.isBought == false)
            {
                allBought = false;
                break;
            }
        }

        // Hidden once every avatar is bought; otherwise shown with at least 100 coins, or when the
        // ad prize machine is ready on any enable after the first.
        shouldBeVisible = allBought == true
                          ? false
                          : (firstRun == false && freePrizeMachineForAd.IsReady() == true)
                            || PlayerPrefsAdapter.TotalCoins >= 100;

        StartCoroutine(StartAnimWhenFinishedParent());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        firstRun = false;
        Restart();
    }

    void Restart()
    {
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
    }

    IEnumerator Calculate()
    {
        for (; ; )
        {
            // Also hidden while the multiplayer GUI mode is on, which is checked once per cycle
            // rather than every frame.
            GetComponent<CanvasGroup>().alpha = shouldBeVisible == false || MultiplayerManager.GUIMultiplayerMode == true ? 0f : 1f;

            float time = 0.7f;
            float totalTime = 0;

            while (totalTime < time)
            {
                // The pose is reset every frame because RotateAround adds to the current pose;
                // without the reset the angle would compound frame after frame.
                transform.rotation = Quaternion.identity;
                transform.localPosition = moveVector * jumpCurve.Evaluate(totalTime / time);
                transform.RotateAround(rotationPoint.position, Vector3.forward, circleRotation);

                totalTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Walk length in seconds, e.g. a random 4.6 rounds to 5, and divided by a
            // rotationSpeed of 2 gives 2.5.
            time = (Mathf.Round(Random.Range(minWalkTime, maxWalkTime))) / rotationSpeed;
            totalTime = 0;

            RandomizeDirection();
            while (totalTime < time)
            {
                // Advances 15 degrees per second along the circle, in the sense given by
                // direction.
                circleRotation += 15.0f * Time.deltaTime * direction;

                transform.rotation = Quaternion.identity;
                transform.localPosition = moveVector;
                transform.RotateAround(rotationPoint.position, Vector3.forward, circleRotation);
                transform.Rotate(new Vector3(0, 0, rotationCurve.Evaluate(totalTime * rotationSpeed) * maxRotation));

                totalTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            time = 0.7f;
            totalTime = time;

            // Plays the jump curve backwards from 0.7 to 0, so the avatar returns the way it came.
            while (totalTime > 0)
            {
                transform.rotation = Quaternion.identity;
                transform.localPosition = moveVector * jumpCurve.Evaluate(totalTime / time);
                transform.RotateAround(rotationPoint.position, Vector3.forward, circleRotation);

                totalTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(Random.Range(2.0f, 8.0f));
        }
    }

    void RandomizeDirection()
    {
        // The integer overload returns 0 or 1, so direction ends up as -1 or 1 with equal chance.
        direction = Random.Range(0, 2);
        if (direction == 0)
        {
            direction = -1;
        }
    }
}
