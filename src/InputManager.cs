/*
 * Turns player input into left or right jumps raised through OnInputJump. While input is enabled,
 * each Update runs touch handling on non-TV builds and gamepad handling when GlobalSettings.IsTV
 * is set. A touch jumps on the frame a new finger begins, and the half of the screen it lands in
 * picks the side; last frame's touches are then saved so new fingers can be told apart. Pad jumps
 * come from buttons and bumpers, or from sticks and triggers rising past DEAD_ZONE, with each TV
 * frame's analog readings stored for comparison next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour {
    /// <summary>
    /// A stick or trigger counts as a jump only on the frame it moves from below 0.5 in the jump
    /// direction to above it.
    /// </summary>
    private const float DEAD_ZONE = .5f;

    [SerializeField]
    private PadController padController;

    #region Variables
    private bool playerInputEnabled;

    /// <summary>
    /// Touches from the previous frame; GetNewestTouch treats any finger id absent here as new.
    /// </summary>
    private List<Touch> oldTouchList;
    /// <summary>
    /// Finger id of the last new touch found, used as the fallback when no finger is new.
    /// </summary>
    private int lastTouchId;

    private float lastLeftAnalogValue = 0f;
    private float lastRightAnalogValue = 0f;
    private float lastLeftTriggerValue = 0f;
    private float lastRightTriggerValue = 0f;
    private bool inputError = false;
    /// <summary>
    /// Starts as an empty handler so it can be invoked without a null check.
    /// </summary>
    public System.Action<Side> OnInputJump = (Side a) => { };
    #endregion

    #region init
    private void Start() {
        playerInputEnabled = true;

        oldTouchList = new List<Touch>();
    }
    #endregion

    private void Update() {
        if (playerInputEnabled) {
            PlayerInput();
        }
    }

    private void PlayerInput() {
        MobileJump();
        EditorOrTVJump();
    }

    private void MobileJump() {
        if (!GlobalSettings.IsTV) {
            if (Input.touchCount > 0) {
                if (GetNewestTouch().phase == TouchPhase.Began) {
                    TriggerJump();
                }
            }

            // Runs on every non-TV frame, even with no touches, so the list empties once all
            // fingers lift.
            SaveOldTouches();
        }
    }

    private void EditorOrTVJump() {
        if (GlobalSettings.IsTV) {
            if (IsLeftJump()) {
                OnInputJump(Side.left);
            }
            if (IsRightJump()) {
                OnInputJump(Side.right);
            }
            // Saved after the jump checks so the next frame can detect the upward crossing of
            // DEAD_ZONE.
            lastLeftAnalogValue = padController.getAnalog(ControllerAnalogs.LEFTX);
            lastRightAnalogValue = padController.getAnalog(ControllerAnalogs.RIGHTX);
            lastLeftTriggerValue = padController.getAnalog(ControllerAnalogs.LEFTTRIGGER);
            lastRightTriggerValue = padController.getAnalog(ControllerAnalogs.RIGHTTRIGGER);
        }
    }

    private void TriggerJump() {
        // Screen.width / 2 is integer division: for a width of 1081 it gives 540, so a touch at x
        // 540 goes right.
        if (GetNewestTouch().position.x < Screen.width / 2) {
            Debug.Log("Side Left " + Input.GetAxis("Horizontal") + " : ");
            OnInputJump(Side.left);
            prevSide = Side.left;
        } else {
            Debug.Log("Side Right " + Input.GetAxis("Horizontal") + " : ");
            OnInputJump(Side.right);
            prevSide = Side.right;
        }
    }

    private bool IsLeftJump() {
        return PadJump(ControllerButtons.LEFT, ControllerButtons.LEFTTOP, -1) || PadJump(ControllerAnalogs.LEFTTRIGGER);
    }

    private bool IsRightJump() {
        return PadJump(ControllerButtons.RIGHT, ControllerButtons.RIGHTTOP, 1) || PadJump(ControllerAnalogs.RIGHTTRIGGER);
    }

    private bool PadJump(ControllerButtons button, ControllerButtons bumper, int sign) {
        if (!GlobalSettings.IsTV) {
            return false;
        }
        float leftAnalogX = padController.getAnalog(ControllerAnalogs.LEFTX);
        float rightAnalogX = padController.getAnalog(ControllerAnalogs.RIGHTX);

        // With sign -1, a left stick at -0.7 after -0.2 gives 0.7 > 0.5 and 0.2 < 0.5, so it fires
        // once; holding at -0.7 the next frame fails the second test. Buttons and bumpers fire
        // whenever isPressed reports true.
        if ((sign * leftAnalogX > DEAD_ZONE && sign * lastLeftAnalogValue < DEAD_ZONE) || (sign * rightAnalogX > DEAD_ZONE && sign * lastRightAnalogValue < DEAD_ZONE) || padController.isPressed(button) || padController.isPressed(bumper)) {
            return true;
        }

        return false;
    }

    private bool PadJump(ControllerAnalogs trigger) {
        if (!GlobalSettings.IsTV) {
            return false;
        }
        float leftAnalogTrigger = padController.getAnalog(ControllerAnalogs.LEFTTRIGGER);
        float rightAnalogTrigger = padController.getAnalog(ControllerAnalogs.RIGHTTRIGGER);

        // Only the two triggers are handled; any other analog returns false.
        switch (trigger) {
            case ControllerAnalogs.LEFTTRIGGER: {
                if (leftAnalogTrigger > DEAD_ZONE && lastLeftTriggerValue < DEAD_ZONE) {
                    return true;
                }

                break;
            }
            case ControllerAnalogs.RIGHTTRIGGER: {
                if (rightAnalogTrigger > DEAD_ZONE && lastRightTriggerValue < DEAD_ZONE) {
                    return true;
                }

                break;
            }
            default: {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first touch whose finger was absent last frame and remembers its id; otherwise
    /// it falls back to the remembered finger.
    /// </summary>
    private Touch GetNewestTouch() {
        for (int i = 0; i < Input.touchCount; i++) {
            if (!IsThereTouch(oldTouchList, Input.touches[i])) {
                lastTouchId = Input.touches[i].fingerId;
                return Input.touches[i];
            }
        }
        return GetTouch(lastTouchId);
    }

    private Touch GetTouch(int fingerId) {
        for (int i = 0; i < Input.touchCount; i++) {
            if (Input.touches[i].fingerId == fingerId) {
                return Input.touches[i];
            }
        }

        // If the remembered finger is gone, it takes the first current touch and sets lastTouchId
        // to 0; with no touches it returns a default Touch.
        if (Input.touchCount > 0) {
            lastTouchId = 0;
            return Input.touches[0];
        }

        return new Touch();
    }

    private bool IsThereTouch(List<Touch> oldTouchList, Touch touch) {
        for (int i = 0; i < oldTouchList.Count; i++) {
            if (touch.fingerId == oldTouchList[i].fingerId) {
                return true;
            }
        }

        return false;
    }

    private void SaveOldTouches() {
        oldTouchList.Clear();
        for (int i = 0; i < Input.touchCount; i++) {
            oldTouchList.Add(Input.touches[i]);
        }
    }

    public void SetPlayerInputEnabled(bool value) {
        playerInputEnabled = value;
    }

    private Side prevSide;
    /// <summary>
    /// Clears the stick history so a stick already held past the threshold can fire again, then
    /// raises one jump toward the half of the screen that holds the mouse position.
    /// </summary>
    public void Restart() {
        lastLeftAnalogValue = 0f;
        lastRightAnalogValue = 0f;

        if (Input.mousePosition.x < Screen.width / 2) {
            OnInputJump(Side.left);
        } else {
            OnInputJump(Side.right);
        }
    }
}
