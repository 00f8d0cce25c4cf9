/*
 * Plays a one-shot glow flash when the player dies. It scales and fades this object's MeshRenderer
 * by two curves, relative to the size and _TintColor alpha captured in Awake. The death event
 * resets the timer and Update runs it up to 1. Session end snaps the glow to phase 0, and a game
 * that is not the first in the session starts at phase 1.
 */
using UnityEngine;

public class GlowFlash : MonoBehaviour
{
    public AnimationCurve scaleCurve;
    public AnimationCurve alphaCurve;
    public float speed = 1f;



    private float timer;
    private MeshRenderer glow;
    private bool isEnabled = false;
    private float glowMaxAlpha;
    private Vector3 glowMaxScale;

    private void Awake()
    {
        glow = GetComponent<MeshRenderer>();
        // These starting values are the maxima; a curve output of 1 reproduces them.
        glowMaxAlpha = glow.material.GetColor("_TintColor").a;
        glowMaxScale = glow.transform.localScale;
    }

    private void Start()
    {
        if (!Singleton<GameManager>.Instance.isFirstGameInThisSession())
        {
            Calculate(1f);
        }
    }

    private void OnEnable()
    {
        GameManager.OnPlayerDied += OnPlayerDiedAction;
        GameManager.OnSessionEnded += OnSessionEndedAction;
    }

    private void OnDisable()
    {
        GameManager.OnPlayerDied -= OnPlayerDiedAction;
        GameManager.OnSessionEnded -= OnSessionEndedAction;
    }

    void Update()
    {
        if (!isEnabled)
            return;

        timer += Time.deltaTime * speed;
        Calculate(timer);

        // Snapping to phase 1 removes overshoot: a last timer of 1.03 is evaluated again at
        // exactly 1.
        if (timer >= 1f)
        {
            isEnabled = false;
            Calculate(1f);
        }
    }

    private void Calculate(float phase)
    {
        transform.localScale = scaleCurve.Evaluate(phase) * glowMaxScale;
        float alpha = alphaCurve.Evaluate(phase) * glowMaxAlpha;
        CommonMethods.SetAlphaToMeshRenderer(glow, alpha, "_TintColor");
    }

    private void OnPlayerDiedAction()
    {
        isEnabled = true;
        timer = 0f;
    }

    private void OnSessionEndedAction()
    {
        isEnabled = false;
        Calculate(0f);
    }
}
