/*
 * Animates the avatar assembling at session start: the children of holder fly from a scattered
 * circle into their start poses while two glows scale and fade by curves. A restart places the
 * particles on the circle and runs the timer from 0 to 1. A resurrection instead pulls the pieces
 * back with physics. Session end clears the glows, hides the avatar body and blocks play. Update
 * finishes every run the same way, resetting the particles and setting GameManager.IsReadyToPlay.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartAnimationJoin : MonoBehaviour
{
    public MeshRenderer smallGlow;
    public MeshRenderer bigGlow;

    private Vector3 smallGlowScale;
    private Vector3 bigGlowScale;
    private float smallGlowMaxAlpha;
    private float bigGlowMaxAlpha;

    public Transform holder;
    public AnimationCurve scaleCurve;
    public AnimationCurve alphaCurve;
    public AnimationCurve brightnessCurve;
    public AnimationCurve particlesPosition;
    public float speed = 1f;

    private PlayerManager playerManager;
    private float timer;
    private bool isEnabled = true;

    class Particle
    {
        public Transform transform;
        public Vector3 startLocalPosition;
        public Vector3 circleLocalPosition;
        public Quaternion startLocalRotation;
        public Quaternion circleLocalRotation;
    }
    private List<Particle> particles = new List<Particle>();

    private bool ressurection = false;



    void Awake()
    {
        // Without both glows, Awake skips subscribing to events and recording any state.
        if (smallGlow == null || bigGlow == null)
            return;

        GameManager.OnSessionRestarted += OnSessionRestartedAction;
        GameManager.OnSessionEnded += OnSessionEndedAction;
        GameManager.OnPlayerRessurection += OnPlayerRessurection;

        // The alpha and scale read here are the full values that the curves multiply.
        smallGlowMaxAlpha = smallGlow.material.GetColor("_TintColor").a;
        bigGlowMaxAlpha = bigGlow.material.GetColor("_TintColor").a;
        bigGlowScale = bigGlow.transform.localScale;
        smallGlowScale = smallGlow.transform.localScale;
        playerManager = FindObjectOfType<PlayerManager>();

        for (int i = 0; i < holder.childCount; i++)
        {
            Particle particle = new Particle();
            particle.transform = holder.GetChild(i).transform;
            // The start pose is the assembled layout that every run ends in.
            particle.startLocalPosition = particle.transform.localPosition;
            particle.startLocalRotation = particle.transform.localRotation;
            particles.Add(particle);
        }
    }

    private void Start()
    {
        if (!Singleton<GameManager>.Instance.isFirstGameInThisSession())
        {
            // Setting the timer to 1 makes the next Update jump straight to the finished state,
            // skipping the intro.
            OnAvatarChangedAction();
        }
    }

    private void OnDisable()
    {
        GameManager.OnSessionRestarted -= OnSessionRestartedAction;
        GameManager.OnSessionEnded -= OnSessionEndedAction;
        GameManager.OnPlayerRessurection -= OnPlayerRessurection;
    }

    void Update()
    {
        if (!isEnabled)
            return;
        
        // With speed 1, a run lasts one second of game time.
        timer += Time.deltaTime * speed;    

        float particlesLength = particlesPosition.Evaluate(timer);
        if (ressurection)
        {
            foreach (var particle in particles)
            {
                // Each frame the offset to the start position is added to the velocity, acting
                // like a spring; when speed exceeds the remaining distance, a coin flip divides it
                // by 1.15 to damp overshoot.
                Vector2 vector = particle.startLocalPosition - particle.transform.localPosition;
                particle.transform.GetComponent<Rigidbody2D>().velocity += vector;
                if (particle.transform.GetComponent<Rigidbody2D>().velocity.magnitude > vector.magnitude)
                {
                    if (Random.Range(0f, 1f) < 0.5f)
                    {
                        particle.transform.GetComponent<Rigidbody2D>().velocity /= 1.15f;
                    }
                }
                // Lerping from the current rotation with a growing factor makes the rotation
                // approach the start pose faster as the run proceeds.
                particle.transform.localRotation = Quaternion.Lerp(particle.transform.localRotation, particle.startLocalRotation, particlesLength);
            }
        }
        else
        {
            foreach (var particle in particles)
            {        
                // The particlesPosition value blends from the circle pose at 0 to the start pose
                // at 1; Vector3.Lerp clamps values outside that range.
                particle.transform.localPosition = Vector3.Lerp(particle.circleLocalPosition, particle.startLocalPosition, particlesLength);                
                particle.transform.localRotation = Quaternion.Lerp(particle.circleLocalRotation, particle.startLocalRotation, particlesLength);
            }
        }

        float scalePhase = scaleCurve.Evaluate(timer);
        smallGlow.transform.localScale = scalePhase * smallGlowScale;
        bigGlow.transform.localScale = scalePhase * bigGlowScale;

        float alphaPhase = alphaCurve.Evaluate(timer);
        CommonMethods.SetAlphaToMeshRenderer(smallGlow, alphaPhase * smallGlowMaxAlpha, "_TintColor");
        CommonMethods.SetAlphaToMeshRenderer(bigGlow, alphaPhase * bigGlowMaxAlpha, "_TintColor");
        
        if (timer >= 1f)
        {
            ressurection = false;
            isEnabled = false;
            // Restoring colliders and dynamic bodies undoes what PlaceParticlesOnCircle set, so a
            // later resurrection can move the pieces with physics.
            foreach (var particle in particles)
            {
                particle.transform.localPosition = particle.startLocalPosition;
                particle.transform.gameObject.SetActive(false);
                particle.transform.GetComponent<PolygonCollider2D>().enabled = true;
                particle.transform.GetComponent<Rigidbody2D>().isKinematic = false;
            }
            GameManager.IsReadyToPlay = true;
            playerManager.playerVisual.GetAvatarBody().SetVisible(true, true);
        }
    }

    private void PlaceParticlesOnCircle()
    {
        float radius = 75f;
        // With 8 particles the step is 45 degrees and each jittered step is 22.5 to 67.5, so
        // spacing is uneven and the angles need not close the circle.
        float step = 360f / particles.Count;
        float angle = 0f;
        foreach (var particle in particles)
        {
            float radiusScale = Random.Range(0.5f, 1.5f);
            float stepScale = Random.Range(0.5f, 1.5f);
            if (particle != null && particle.transform != null)
            {
                Vector2 circlePosition = new Vector2(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle)) * radius * radiusScale;
                // The circle is lifted 20 units up in holder space.
                circlePosition += new Vector2(0, 1) * 20f;
                particle.transform.localPosition = circlePosition;
                particle.transform.localRotation = Quaternion.Euler(particle.startLocalRotation.eulerAngles + new Vector3(0, 0, 1) * Random.Range(0f, 360f));
                particle.circleLocalRotation = particle.transform.localRotation;
                particle.circleLocalPosition = circlePosition;
                particle.transform.gameObject.SetActive(true);
                // With the collider off and the body kinematic, Update can place the pieces
                // directly without physics pushing them.
                particle.transform.GetComponent<PolygonCollider2D>().enabled = false;
                particle.transform.GetComponent<Rigidbody2D>().isKinematic = true;
            }
            angle = angle + step * stepScale;
        }
    }

    private void OnAvatarChangedAction()
    {
        isEnabled = true;
        timer = 1f;
    }

    private void OnPlayerRessurection()
    {
        CommonMethods.SetAlphaToMeshRenderer(smallGlow, 0f, "_TintColor");
        CommonMethods.SetAlphaToMeshRenderer(bigGlow, 0f, "_TintColor");
        isEnabled = true;
        timer = 0f;

        foreach (var particle in particles)
        {
            // Velocities start at zero so the spring in Update builds from rest.
            particle.transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
        ressurection = true;
    }

    private void OnSessionEndedAction()
    {
        CommonMethods.SetAlphaToMeshRenderer(smallGlow, 0f, "_TintColor");
        CommonMethods.SetAlphaToMeshRenderer(bigGlow, 0f, "_TintColor");
        // The null check lets session end run when no avatar body exists.
        if (playerManager.playerVisual.GetAvatarBody() != null)
        {
            playerManager.playerVisual.GetAvatarBody().SetVisible(false, true);
        }
        GameManager.IsReadyToPlay = false;
    }

    private void OnSessionRestartedAction()
    {
        isEnabled = true;
        timer = 0f;
        PlaceParticlesOnCircle();
    }

}
