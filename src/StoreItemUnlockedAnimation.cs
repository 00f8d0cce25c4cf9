/*
 * Plays a one-shot unlock burst on a store item: a spinning, scaling ray image, a ring of
 * particles flying outward, and avatar pieces drifting apart and fading. RunAnimation creates the
 * rays and pieces prefabs if they are absent, rebuilds both element lists and starts a phase
 * timer. Update passes that phase to Calculate each frame, which poses every element from the
 * animation curves, and when the phase reaches 1 it destroys the created objects. StoreItemVisual
 * is switched off for the run and back on when the run ends or the object is disabled. A run
 * requested while the object is inactive starts on the next OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StoreItemUnlockedAnimation : MonoBehaviour
{
    /// <summary>
    /// One animated element, used for both the generated particles and the avatar pieces. Calculate
    /// moves it along direction by offsetFactor times the curve value times the max offset, and
    /// turns it on z from startZRotation to endZRotation.
    /// </summary>
    private class Particle
    {
        public Transform transform;
        public float offsetFactor;
        public Vector2 direction;
        public Image image;
        public float startZRotation;
        public float endZRotation;
    }

    public float explosionAnimationTime;
    public float lightRotationSpeed = 90;
    public int particleQuantity = 20;
    public float particleMaxOffset = 200;
    public float pieceMaxOffset = 50;
    [Header("LightAttributes")]
    public AnimationCurve lightScaleCurve;
    public AnimationCurve lightAlphaCurve;
    [Header("ParticleAttributes")]
    public AnimationCurve particleOffsetCurve;
    public AnimationCurve particleAlphaCurve;
    [Header("PieceAttributes")]
    public AnimationCurve pieceOffsetCurve;
    public AnimationCurve pieceAlphaCurve;
    [Header("References")]
    public GameObject[] animationStuff;
    public GameObject particleHolder;
    public GameObject particleSource;
    public GameObject[] avatarPieces;
    public GameObject lockedBG;
    public Image avatarLockedImage;
    public StoreItemVisual visual;
    [HideInInspector]
    public AvatarDefinitions.AvatarEnum avatarEnum;

    /// <summary>
    /// Gates Update; it is true only from RunAnimation until the run ends or OnDisable runs.
    /// </summary>
    private bool isEnabled;
    /// <summary>
    /// Phase of the current run, counting up from 0; reaching 1 ends the run.
    /// </summary>
    private float timerExplosion;
    private List<Particle> particles = new List<Particle>();
    private List<Particle> pieces = new List<Particle>();
    private Image lightImage;
    /// <summary>
    /// Set when a run is requested but should wait; OnEnable consumes it once.
    /// </summary>
    private bool shouldRunOnEnable;
    public StoreItemInteraction storeItemInteraction;
    public GameObject RaysHolder;

    /// <summary>
    /// The rays and pieces objects are created per run, so they are destroyed here. Calculate(1)
    /// then poses the remaining elements at their end state, so a half-finished burst is not left
    /// visible on the next enable, and StoreItemVisual takes the look back as at the run's end.
    /// </summary>
    void OnDisable()
    {
        Destroy(animationStuff[1]);
        Destroy(animationStuff[0]);
        lightImage = null;

        ClearAll();
        isEnabled = false;
        Calculate(1);
        visual.enabled = true;
    }

    void OnEnable() {
        // Clearing the flag after starting means a later re-enable does not replay the burst.
        if (shouldRunOnEnable) {
            RunAnimation();
            shouldRunOnEnable = false;
        }
    }

    /// <summary>
    /// Always defers: the run starts the next time this component is enabled, even if the object is
    /// active now.
    /// </summary>
    public void RunAnimationWithDelay() {
        shouldRunOnEnable = true;
    }

    /// <summary>
    /// Plays at once when the object is active in the hierarchy, otherwise defers the same way
    /// RunAnimationWithDelay does.
    /// </summary>
    public void RunAnimationWithDelayIfNeeded() {
        if (gameObject.activeInHierarchy) {
            RunAnimation();
        } else {
            shouldRunOnEnable = true;
        }
    }

    /// <summary>
    /// Turns off StoreItemVisual for the whole run so its lists do not fight the burst visuals.
    /// Update turns it back on when the phase reaches 1, OnDisable when the run is cut short.
    /// </summary>
    public void RunAnimation()
    {
        visual.enabled = false;
        isEnabled = true;
        timerExplosion = 0;

        // The pieces object must exist before RebuildPieces, which reads the children of
        // animationStuff[1].
        InstantiateAnimationAvatarPieces();
        CommonMethods.SetActiveArray(animationStuff, true);
        avatarLockedImage.gameObject.SetActive(false);
        storeItemInteraction.bgActive.color = Singleton<StoreDB>.Instance.GetBundleFromAvatar(visual.avatarEnum).BgUnLock;
        storeItemInteraction.buyIconImage.gameObject.SetActive(false);

        RebuildParticles();
        RebuildPieces();

        // Pieces show the locked avatar sprite, tinted with the bundle's CharacterLock color by
        // RebuildPieces, so the locked picture appears to break apart.
        foreach (Particle p in pieces) {
            p.image.sprite = avatarLockedImage.sprite;
        }

        Singleton<SoundManager>.Instance.PlayOther(OtherSounds.NewCharacterDiscovered);
        // This reads the StoreItemInteraction on the same GameObject, not the storeItemInteraction
        // field.
        AudioClip audioClip = GetComponent<StoreItemInteraction>().audioClip;
        Singleton<SoundManager>.Instance.PlayOther(audioClip);
    }

    void Update()
    {
        if (!isEnabled) return;

        // Calculate runs before the increment, so the first frame is posed at phase 0 and the last
        // posed frame is below 1.
        Calculate(timerExplosion);

        // Dividing by the duration makes the phase run from 0 to 1 over explosionAnimationTime
        // seconds. For example, 2 seconds at 60 fps adds about 0.0083 per frame and ends after
        // about 120 frames. A duration of 0 makes the increment infinite, so the run ends on the
        // first frame with a positive deltaTime.
        timerExplosion += Time.deltaTime / explosionAnimationTime;
        if (timerExplosion >= 1)
        {
            isEnabled = false;
            InstantiateAnimationAvatarPieces();
            CommonMethods.SetActiveArray(animationStuff, false);
            Destroy(animationStuff[1]);
            Destroy(animationStuff[0]);
            lightImage = null;
            visual.enabled = true;
        }
    }

    /// <summary>
    /// Each object is created only when it is missing, so repeated calls within one run reuse the
    /// existing rays and pieces.
    /// </summary>
    void InstantiateAnimationAvatarPieces()
    {
        if (animationStuff[1] == null)
        {
            // Loaded from Resources by name and parented under the child named IdleStuff, with its
            // scale reset to 1 after parenting.
            GameObject animationPieces = Instantiate(Resources.Load("animation_avatarPieces"), this.gameObject.transform.position, this.gameObject.transform.rotation) as GameObject;
            animationPieces.transform.SetParent(this.gameObject.transform.Find("IdleStuff"));
            animationStuff[1] = animationPieces;
            animationPieces.transform.localScale = Vector3.one;
        }

        if (lightImage == null) {
            GameObject obj = Instantiate(Resources.Load("animation_rays"), gameObject.transform.position, gameObject.transform.rotation) as GameObject;
            lightImage = obj.GetComponent<Image>();
            lightImage.transform.SetParent(RaysHolder.transform);
            animationStuff[0] = obj;
        }
    }

    /// <summary>
    /// Each list uses its own curves and max offset. The same offset-curve value drives both
    /// distance and rotation, so an element reaches endZRotation exactly when it reaches its full
    /// offset.
    /// </summary>
    void Calculate(float phaseExplosion)
    {
        AnimateRays(phaseExplosion);

        foreach (Particle p in particles)
        {
            // For example, offsetFactor 1.2, a curve value of 0.5 and particleMaxOffset 200 give
            // 120 times the direction vector.
            p.transform.localPosition = p.direction * p.offsetFactor * particleOffsetCurve.Evaluate(phaseExplosion) * particleMaxOffset;
            p.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0f, 0f, p.startZRotation)), Quaternion.Euler(new Vector3(0f, 0f, p.endZRotation)), particleOffsetCurve.Evaluate(phaseExplosion));
            
            CommonMethods.SetAlphaToImage(p.image, particleAlphaCurve.Evaluate(phaseExplosion));
        }

        foreach (Particle p in pieces)
        {
            p.transform.localPosition = p.direction * p.offsetFactor * pieceOffsetCurve.Evaluate(phaseExplosion) * pieceMaxOffset;
            p.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(new Vector3(0f, 0f, p.startZRotation)), Quaternion.Euler(new Vector3(0f, 0f, p.endZRotation)), pieceOffsetCurve.Evaluate(phaseExplosion));

            CommonMethods.SetAlphaToImage(p.image, pieceAlphaCurve.Evaluate(phaseExplosion));
        }
    }

    void AnimateRays(float phaseExplosion) {
        // Skips the rays once they have been destroyed and lightImage has been cleared.
        if (lightImage != null) {
            float scale = lightScaleCurve.Evaluate(phaseExplosion);
            lightImage.transform.localScale = new Vector3(scale, scale, scale);
            CommonMethods.SetAlphaToImage(lightImage, lightAlphaCurve.Evaluate(phaseExplosion));
            // Rotation is added each frame instead of being derived from the phase, so the spin
            // speed is lightRotationSpeed degrees per second whatever the run length; at 90 and 60
            // fps that is 1.5 degrees per frame.
            lightImage.transform.localRotation = Quaternion.Euler(lightImage.transform.localRotation.eulerAngles + new Vector3(0f, 0f, Time.deltaTime * lightRotationSpeed));
        }
    }

    void RebuildParticles()
    {
        // Old particle objects are destroyed before the list is replaced, so repeated runs do not
        // pile up copies.
        foreach (Particle p in particles)
        {
            Destroy(p.transform.gameObject);
        }
        particles = new List<Particle>();

        // Spreads the particles around a circle with jittered spacing. With 20 particles the base
        // step is 18 and each actual step is 14.4 to 21.6, so the last angle falls between 288 and
        // 432. With 0 particles the step is infinite, but the loop does not run.
        float angleJump = 360 / (float)particleQuantity;
        float angle = 0;
        for (int i = 0; i < particleQuantity; i++)
        {
            GameObject obj = Instantiate(particleSource);
            // The source may be kept inactive as a template, so each copy is activated.
            obj.SetActive(true);
            obj.transform.SetParent(particleHolder.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = CommonMethods.Vector3FromFloat(1);

            Particle p = new Particle();
            p.transform = obj.transform;
            // The random 0.5 to 1.5 factor varies each particle's distance around
            // particleMaxOffset.
            p.offsetFactor = Random.Range(0.5f, 1.5f);
            p.startZRotation = Random.Range(0f, 360f);
            p.endZRotation = Random.Range(0f, 360f);
            angle += angleJump * Random.Range(0.8f, 1.2f);
            p.direction = CommonMethods.Direction2DFromAngle(angle);
            p.image = obj.GetComponent<Image>();
            particles.Add(p);
        }
    }

    void RebuildPieces()
    {
        foreach (Particle p in pieces)
        {
            Destroy(p.transform.gameObject);
        }
        pieces = new List<Particle>();

        // Creates one piece per child of the created pieces object. Each child must itself have a
        // child, whose world position relative to this object sets the direction the piece flies.
        for (int i = 0; i < animationStuff[1].transform.childCount; i++)
        {
            Particle p = new Particle();
            p.transform = animationStuff[1].transform.GetChild(i).transform;
            p.transform.localScale = Vector3.one;
            p.image = p.transform.GetComponent<Image>();
            p.direction = (p.transform.GetChild(0).transform.position - transform.position).normalized;
            p.image.color = Singleton<StoreDB>.Instance.GetBundleFromAvatar(visual.avatarEnum).CharacterLock;
            // Converting the normalized Vector3 to a Vector2 drops z, so normalizing again keeps
            // the 2D direction at unit length when a piece sits at a different z from this object.
            p.direction = p.direction.normalized;
            p.offsetFactor = Random.Range(0.5f, 1.5f);
            p.startZRotation = 0;
            // Pieces only tilt slightly, ending within 15 degrees either side of upright.
            p.endZRotation = UnityEngine.Random.Range(-15f, 15f);
            pieces.Add(p);
        }
    }

    void ClearAll()
    {
        // Pieces are only dropped from the list, because their objects are children of the pieces
        // object destroyed in OnDisable. Particles live under particleHolder and are destroyed
        // here at once.
        pieces.Clear();
        foreach (Particle p in particles)
        {
            if (p != null) DestroyImmediate(p.transform.gameObject);

        }
        particles.Clear();
    }
}
