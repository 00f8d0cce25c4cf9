/*
 * Plays a coin-burst effect on the given coin images through three states. OnClick switches to
 * expand, where the coins appear and spread from the centre to their authored positions, each at
 * its own rate. A coroutine switches to run one second later, pulling each coin toward runPoint
 * while it shrinks, unwinds its rotation and hides on arrival. Once every coin is within 10 units
 * of runPoint, the state returns to idle, which keeps all coins invisible at the centre. Disabling
 * also drops straight to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinAnimation : MonoBehaviour
{
    public Button[] giftButtons;
    public Image[] coins;
    public Transform runPoint;
    float timer;
    public float animationTime = 2;

    /// <summary>
    /// Per-coin data: the authored local position is the expand target, distanceFactor and delay
    /// shape when the coin gets there, and lerpSpeed and startRotation shape its run.
    /// </summary>
    class CoinParticle
    {
        public Image image;
        public Vector2 startLocalPosition;
        public float startRotation;
        public float lerpSpeed;
        public float distanceFactor;
        public float delay;
    }

    enum State
    {
        expand,
        run,
        idle
    }
    State state = State.idle;
    List<CoinParticle> coinParticles = new List<CoinParticle>();
    public AnimationCurve moveCurve;

    void Awake()
    {
        foreach (Image coin in coins)
        {
            CoinParticle coinParticle = new CoinParticle();
            coinParticle.image = coin;
            coinParticle.startLocalPosition = coin.transform.localPosition;
            // distanceFactor is 100 divided by the coin's authored distance from the centre; Pow
            // with exponent 1 leaves the distance unchanged. A coin 50 units out gets 2, and one
            // 200 units out gets 0.5.
            coinParticle.distanceFactor = 1 / (Mathf.Pow(coinParticle.image.transform.localPosition.magnitude, 1) / 100);

            coinParticle.image.gameObject.SetActive(true);
            coinParticles.Add(coinParticle);
        }

        Randomize();
    }

    void OnEnable()
    {
        timer = 0;
        Randomize();
    }

    void Randomize()
    {
        foreach (var coin in coinParticles)
        {
            coin.lerpSpeed = Random.Range(2f, 8f);
            coin.delay = 0;
            // Rotate adds to the current rotation, so each enable turns the coin by another random
            // amount; startRotation records the resulting Z angle for the run.
            coin.image.transform.Rotate(new Vector3(0, 0, 1) * Random.Range(0f, 360f));
            coin.startRotation = coin.image.transform.rotation.eulerAngles.z;
        }
    }

    void OnDisable()
    {
        state = State.idle;
    }

    // Update is called once per frame
    void Update()
    {
        // Idle is applied every frame, so the coins stay hidden at the centre until OnClick.
        if (state == State.idle)
        {
            foreach (var coin in coinParticles)
            {
                CommonMethods.SetAlphaToImage(coin.image, 0);
                coin.image.transform.localPosition = Vector3.zero;
            }
        }
        else if (state == State.expand)
        {
            timer += Time.deltaTime / (animationTime);
            foreach (var coin in coinParticles)
            {
                CommonMethods.SetAlphaToImage(coin.image, 1);
                // Each coin's curve time is timer × distanceFactor², so nearer coins reach their
                // spot sooner. With animationTime 2, after 0.5 s timer is 0.25: a coin with factor
                // 2 evaluates the curve at 1.0, and one with factor 0.5 at about 0.06. Randomize
                // always leaves delay at 0.
                coin.image.transform.localPosition = Vector3.Lerp(Vector3.zero, coin.startLocalPosition, moveCurve.Evaluate(timer * Mathf.Pow(coin.distanceFactor, 2) - coin.delay));
            }
        }
        else if (state == State.run)
        {
            // Keeping the timer at zero here means the next expand begins from the centre.
            timer = 0;
            float maxDistanceLeft = 0;
            foreach (var coin in coinParticles)
            {                
                float distanceToTargetLeft = Vector3.Distance(coin.image.transform.position, runPoint.position);
                    
                // Closer coins move faster. Mathf.Lerp clamps, so at 500 or more units away the
                // factor is 1, at the target it is 10, and at 250 away it is 5.5. Multiplied by
                // lerpSpeed (2–8) and deltaTime, this is the fraction of the remaining distance
                // covered this frame.
                float distanceFactor = Mathf.Lerp(10, 1, distanceToTargetLeft / 500);
                float speedFactor = coin.lerpSpeed * distanceFactor;
                coin.image.transform.position = Vector3.Lerp(coin.image.transform.position, runPoint.position, Time.deltaTime * speedFactor);
                // Rotation shrinks toward zero and scale toward 0.7 linearly over the last 500
                // units of approach.
                float currentRotation = Mathf.Lerp(0, coin.startRotation, distanceToTargetLeft / 500);
                coin.image.transform.rotation = Quaternion.identity;            
                coin.image.transform.Rotate(0, 0, currentRotation);
                float scaling = Mathf.Lerp(0.7f, 1f, distanceToTargetLeft / 500);
                coin.image.transform.localScale = CommonMethods.Vector3FromFloat(scaling);
                // A coin within 1 unit is hidden, and its scale is set back to 1 for the next
                // burst.
                if (distanceToTargetLeft < 1)
                {
                    CommonMethods.SetAlphaToImage(coin.image, 0);
                    coin.image.transform.localScale = CommonMethods.Vector3FromFloat(1);
                }
                maxDistanceLeft = Mathf.Max(distanceToTargetLeft, maxDistanceLeft);
            }
            // The run ends only when the farthest coin is within 10 units; the next idle frame
            // then hides every coin.
            if (maxDistanceLeft < 10)
            {
                state = State.idle;
            }
        }
    }

    IEnumerator RunAfterSeconds(float value)
    {
        yield return new WaitForSeconds(value);
        state = State.run;
    }

    public void OnClick()
    {
        state = State.expand;
        // The switch to run comes one second after the click whatever animationTime is, so with
        // animationTime 2 the expand stops at timer 0.5.
        StartCoroutine(RunAfterSeconds(1));
    }
}
