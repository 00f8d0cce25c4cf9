/*
 * Converts the remote's touch position into discrete navigation steps raised through
 * OnExecuteDirection. At the start of each gesture, an anchor is set to the touch start position.
 * Whenever the position moves more than a threshold from the anchor on one axis, a direction is
 * raised and the anchor moves one step toward the touch. Fast movement raises an acceleration
 * factor that shrinks the threshold. A wider horizontal threshold applies while the store is shown
 * without its code panels.
 */
using System;
using UnityEngine;

public class AppleRemoteTouch : MonoBehaviour
{
    [SerializeField]
    private GameObject storeObject;

    [SerializeField]
    private GameObject codeOfferObject;

    [SerializeField]
    private GameObject sendCodeObject;

    const float OFFSET_TO_TRIGGER_NAVIGATION = 0.4f;
    const float OFFSET_TO_TRIGGER_NAVIGATION_STORE = 0.55f;

    const float FAST_SPEED = 6f;

    private bool isDuringTouch = false;
    private AppleRemoteController appleRemote;
    private Vector2 lastPositionWhenTriggeredNavigation;
    private Vector2 touchPosition;
    private Vector2 startPosition;

    float xAccel = 1;
    float yAccel = 1;

    private float lastSpeed;


    public static Action<MenuNavigation.NavigationDirectionV2> OnExecuteDirection = (a) => { };


    void Start()
    {
        appleRemote = SingletonV2<AppleRemoteController>.Instance;
    }

    void Update()
    {

        if (appleRemote.Touch != null)
        {
            touchPosition = appleRemote.Touch.TouchPosition;
            StartTouch();
            AnalyzeTouch(touchPosition, appleRemote.Touch.TouchPositionDelta, true);
        }
        else
        {
            EndTouch();
        }

        // After release, analysis continues every third frame with the last position and a zero
        // delta, so steps left over at release keep firing. Example, with acceleration back at 1:
        // an anchor x of 0 and a last x of 1.0 fire a step and move the anchor to 0.4. The
        // remaining 0.6 still exceeds 0.4, so another step fires and the anchor moves to 0.8. At
        // 0.2 it stops.
        if (appleRemote.Touch == null && Time.frameCount % 3 == 0)
        {
            AnalyzeTouch(touchPosition, Vector2.zero, false);
        }
    }

    void AnalyzeTouch(Vector3 touchPosition, Vector2 delta, bool touching)
    {

        if (CheckIfOffsetIsTraveled(touchPosition.x, lastPositionWhenTriggeredNavigation.x, touchPosition.x, delta.x, ref xAccel, touching, false))
        {

            float horDelta = touchPosition.x - lastPositionWhenTriggeredNavigation.x;



            // Mathf.Sign returns 1 for zero, so an unchanged coordinate counts as positive. The
            // sign on the other axis chooses between the two values.
            if (Mathf.Sign(horDelta) > 0)
            {
                OnExecuteDirection(Mathf.Sign(((touchPosition.y - lastPositionWhenTriggeredNavigation.y))) > 0 ? MenuNavigation.NavigationDirectionV2.SWS : MenuNavigation.NavigationDirectionV2.SES);
            }
            else
            {
                OnExecuteDirection(Mathf.Sign(((touchPosition.y - lastPositionWhenTriggeredNavigation.y))) > 0 ? MenuNavigation.NavigationDirectionV2.NEN : MenuNavigation.NavigationDirectionV2.NWN);
            }

            // The anchor moves by exactly one step rather than to the touch, so a long swipe fires
            // repeatedly. Its other coordinate snaps to the touch.
            lastPositionWhenTriggeredNavigation = new Vector2(lastPositionWhenTriggeredNavigation.x + (touchPosition.x > lastPositionWhenTriggeredNavigation.x ? 1 : -1) * OFFSET_TO_TRIGGER_NAVIGATION, touchPosition.y);
        }



        if (CheckIfOffsetIsTraveled(touchPosition.y, lastPositionWhenTriggeredNavigation.y, touchPosition.y, delta.y, ref yAccel, touching, true))
        {
            float vertDelta = touchPosition.y - lastPositionWhenTriggeredNavigation.y;




            if (Mathf.Sign(vertDelta) > 0)
            {
                OnExecuteDirection(Mathf.Sign(((touchPosition.x - lastPositionWhenTriggeredNavigation.x))) > 0 ? MenuNavigation.NavigationDirectionV2.ENE : MenuNavigation.NavigationDirectionV2.ESE);
            }
            else
            {
                OnExecuteDirection(Mathf.Sign(((touchPosition.x - lastPositionWhenTriggeredNavigation.x))) > 0 ? MenuNavigation.NavigationDirectionV2.WNW : MenuNavigation.NavigationDirectionV2.WSW);
            }

            lastPositionWhenTriggeredNavigation = new Vector2(touchPosition.x, lastPositionWhenTriggeredNavigation.y + (touchPosition.y > lastPositionWhenTriggeredNavigation.y ? 1 : -1) * OFFSET_TO_TRIGGER_NAVIGATION);
        }

        // Acceleration falls by 2 per second and never drops below 1.
        xAccel = Mathf.Max(xAccel - Time.deltaTime * 2, 1);
        yAccel = Mathf.Max(yAccel - Time.deltaTime * 2, 1);
    }

    bool CheckIfOffsetIsTraveled(float touchPosition, float lastTriggerPosition, float startPosition, float delta, ref float accel, bool touching, bool yPos)
    {
        float triggerDelta = Mathf.Abs(touchPosition - lastTriggerPosition);

        // Example: a delta of 0.1 at 60 frames per second adds 0.1*30/60 = 0.05. The cap of 2
        // keeps mult at 0.5 or more, so the base threshold of 0.4 shrinks to no less than 0.2.
        accel = Mathf.Min(2f, accel + Mathf.Abs(delta) * 30 * Time.deltaTime);

        float mult = 1.0f / accel;


        float offset_to_trigger = OFFSET_TO_TRIGGER_NAVIGATION;

        // The store threshold applies only to horizontal checks, and only while neither code
        // object is active.
        if (storeObject.activeInHierarchy)
        {
            if (!codeOfferObject.activeInHierarchy && !sendCodeObject.activeInHierarchy && !yPos)
            {
                offset_to_trigger = OFFSET_TO_TRIGGER_NAVIGATION_STORE;
            }
        }

        float multipliedDelta = offset_to_trigger * mult;

        return triggerDelta > multipliedDelta;


    }

    void StartTouch()
    {
        if (!isDuringTouch)
        {
            isDuringTouch = true;
            // Only the first frame of a gesture sets the anchor. EndTouch rearms it for the next
            // gesture.
            lastPositionWhenTriggeredNavigation = appleRemote.Touch.TouchStartPosition;
        }
    }

    void EndTouch()
    {
        isDuringTouch = false;
    }



}
