/*
 * Fades an Image's alpha along a curve over animationTime seconds after a delay; when offers
 * screens are turned off, it schedules itself from the player-death event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    public AnimationCurve alphaCurve;
    public float animationTime;

    bool isEnabled;
    float phase;

    Image fadeImage;

    private void Awake()
    {
        fadeImage = GetComponent<Image>();
    }

    void OnEnable()
    {
        if (GlobalSettings.TurnOffOffersScreen)
        {
            GameManager.OnPlayerDied += OnPlayerDiedAction;
        }
    }

    private void OnDisable()
    {
        if (GlobalSettings.TurnOffOffersScreen)
        {
            GameManager.OnPlayerDied -= OnPlayerDiedAction;
        }
    }

    void Update()
    {
        if (!isEnabled)
        {
            return;
        }

        // Phase runs from 0 to just past 1; the last frame re-evaluates the curve at exactly 1 so
        // the final alpha lands on the curve's end value.
        phase += Time.deltaTime / animationTime;

        CommonMethods.SetAlphaToImage(fadeImage, alphaCurve.Evaluate(phase));

        if (phase > 1)
        {
            CommonMethods.SetAlphaToImage(fadeImage, alphaCurve.Evaluate(1f));
            isEnabled = false;
        }
    }

    public void RunFade(float maxAlphaDelay)
    {
        // Starts half the animation early so the curve's midpoint falls at maxAlphaDelay; with a 2
        // s delay and 1 s animation, the fade starts after 1.5 s.
        StartCoroutine(StartAfterDelay(maxAlphaDelay - animationTime / 2f));
    }

    IEnumerator StartAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        isEnabled = true;
        phase = 0f;
    }

    public void OnPlayerDiedAction()
    {
        float delay;

        if (GlobalSettings.TurnOffOffersScreen)
        {
            delay = GlobalSettings.TimeBeetwenCrashAndOffers + GlobalSettings.DelayAfterOffersScreen;
        }
        else
        {
            delay = GlobalSettings.DelayAfterOffersScreen;
        }

        RunFade(delay);
    }
}
