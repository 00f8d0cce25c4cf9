/*
 * Lets a button sit inside a scroll view without swallowing drags. Drag events are forwarded to
 * the parent ScrollRect, and the button's onClick is fired manually on pointer up only if the
 * pointer ended close to where it started and did not travel too far in total. Snapping on the
 * parent ShopScroll is switched off for the length of a drag. The ScrollRect and ShopScroll
 * references are static and filled by the first instance to start, so every instance uses those
 * same parents.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonWithCustomOffset : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IInitializePotentialDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private static ScrollRect scroll;
    private static ShopScroll shopScroll;
    public float tolerance = 20;
    public bool isPressed;
    private Vector2 startPos, endPos;
    private Button button;
    private float totalDistance;
    public bool isEnabled = true;
    public float goAndBackTolerance = 200;

    private void Start()
    {
        // Tolerance is given for a 1200-pixel-wide screen and scaled to the real width; on a
        // 600-pixel screen the default 20 becomes 10.
        tolerance *= Screen.width / 1200.0f;
        button = GetComponent<Button>();

        if (scroll == null)
        {
            scroll = GetComponentInParent<ScrollRect>();
        }

        if (shopScroll == null)
        {
            shopScroll = GetComponentInParent<ShopScroll>();
        }
    }

    public void OnDrag(PointerEventData data)
    {
        scroll.OnDrag(data);
        // This adds up path length, not displacement, so a drag that goes out and back still
        // counts its full length.
        totalDistance += data.delta.magnitude;

        if (totalDistance > tolerance)
        {
            isPressed = false;
        }
    }

    public void OnInitializePotentialDrag(PointerEventData data)
    {
        startPos = Input.mousePosition;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        shopScroll.SetSnap(false);
        scroll.OnBeginDrag(data);
    }

    public void OnPointerDown(PointerEventData data)
    {
        isPressed = true;
        totalDistance = 0;
    }

    public void OnPointerUp(PointerEventData data)
    {
        endPos = Input.mousePosition;
        // Three tests must pass: the straight-line distance between press and release is within
        // tolerance, the total path is within goAndBackTolerance, and isEnabled is set. On a
        // 1200-wide screen, ending 15 px from the start after a 150 px wiggle clicks; ending 15 px
        // away after 250 px of travel does not.
        if (Vector2.Distance(startPos, endPos) <= tolerance && totalDistance <= goAndBackTolerance && isEnabled)
        {
            button.onClick.Invoke();
        }
        // isPressed is a state flag for other code; it is cleared on release and as soon as a drag
        // exceeds tolerance.
        isPressed = false;
    }

    public void OnEndDrag(PointerEventData data)
    {
        shopScroll.SetSnap(true);
        scroll.OnEndDrag(data);
    }

}
