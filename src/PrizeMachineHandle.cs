/*
 * Animates a prize machine handle and turns its release into a prize action. Update sets the
 * handle's position and rotation from three curves sampled at phase, and eases phase toward a
 * target set by the press state. It also shows the active or inactive holder depending on whether
 * any bundle is still locked. SetPressed does nothing unless storeDB.IsAllItem() is true. It plays
 * a sound when a press begins, and on release it hands off to storePrizeSwitcher when at least 100
 * coins are held, otherwise to freePrizeMachineForAd.
 */
using UnityEngine;

public class PrizeMachineHandle : MonoBehaviour
{
    public bool isPressed = false;

    public CharacterGiftingManager characterGiftingManager;
    public StorePrizeSwitcher storePrizeSwitcher;
    public FreePrizeMachineForAd freePrizeMachineForAd;

    public GameObject activeHolder;
    public GameObject inactiveHolder;

    public Transform handle;

    public AnimationCurve xOffset;
    public AnimationCurve yOffset;
    public AnimationCurve rotationOffset;

    public float maxXOffset;
    public float maxYOffset;
    public float maxRotation;

    private float phase = 0;

    private Vector3 startLocalPos;
    private float startLocalRotation;

    /// <summary>
    /// Whether a press may pull the handle all the way; recomputed on each SetPressed call.
    /// </summary>
    private bool isAllowedFullAnimation = false;

    public float unavailableMaxPhase = 0.3f;
    public float animSpeed = 1f;

    public StoreDB storeDB;

    private bool isAvailable = true;

    private void Awake()
    {
        startLocalPos = handle.localPosition;
        startLocalRotation = handle.localRotation.eulerAngles.z;
    }

    private void Update()
    {
        handle.localPosition = startLocalPos + Vector3.right * xOffset.Evaluate(phase) * maxXOffset +
                               Vector3.up * yOffset.Evaluate(phase) * maxYOffset;
        handle.localRotation = Quaternion.Euler(Vector3.zero + Vector3.forward *
                                                (startLocalRotation + rotationOffset.Evaluate(phase) * maxRotation));

        // The target is 1 when pressed and allowed, unavailableMaxPhase (0.3 by default) when
        // pressed but not allowed, and 0 when released.
        var phaseTarget = isPressed ? isAllowedFullAnimation ? 1f : unavailableMaxPhase : 0f;
        // Each frame closes deltaTime times animSpeed of the remaining gap, about 1/60 of it at 60
        // fps and speed 1, so the handle eases in and out rather than moving linearly.
        phase = Mathf.Lerp(phase, phaseTarget, Time.deltaTime * animSpeed);

        // SetPressed reads this cached value, so the availability it sees can lag by up to one
        // frame.
        isAvailable = IsAvailable();
        activeHolder.SetActive(isAvailable);
        inactiveHolder.SetActive(!isAvailable);
    }

    public void SetPressed(bool value)
    {
        if (storeDB.IsAllItem())
        {
            isAllowedFullAnimation = IsAllowedFullAnimation();

            // The sound plays only on the change from released to pressed.
            if (!isPressed)
            {
                if (value && isAvailable)
                {
                    if (isAllowedFullAnimation)
                    {
                        Singleton<SoundManager>.Instance.PlayOther(OtherSounds.SwitchAffordable);
                    }
                    else
                    {
                        Singleton<SoundManager>.Instance.PlayOther(OtherSounds.SwitchNotAffordable);
                    }
                }
            }

            // A release while available starts the prize flow whether or not a press came before
            // it.
            if (!value && isAvailable)
            {
                if (IsAffordable())
                {
                    storePrizeSwitcher.OnPrizeMachineClicked();
                }
                else
                {
                    freePrizeMachineForAd.PrizeMachineHandleClicked();
                }

                characterGiftingManager.Restart();
            }

            // Stored last, so the press check above compares against the previous state.
            isPressed = value;
        }
    }

    private bool IsAllowedFullAnimation()
    {
        return IsAffordable() || freePrizeMachineForAd.IsInstantFreePrizeMachineReady();
    }

    private bool IsAffordable()
    {
        return PlayerPrefsAdapter.TotalCoins >= 100;
    }

    private bool IsAvailable()
    {
        // The machine stays available while at least one bundle is still locked; once all are
        // unlocked, the inactive holder is shown.
        foreach (var boundle in Singleton<StoreDB>.Instance.GetBoundles())
        {
            if (!boundle.IsUnLocked)
            {
                return true;
            }
        }

        return false;
    }
}
