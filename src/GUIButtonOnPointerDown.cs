/*
 * A Button that ignores clicks while its Image is mostly transparent. The empty drag handlers make
 * drag events stop at this object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIButtonOnPointerDown : Button, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Image imageReference;

    float xPosition;
    bool isActive = true;

    void Start()
    {
        imageReference = GetComponent<Image>();
    }

    void Update()
    {
        // Alpha above 0.5 counts as active. At exactly 0.5, clicks are dropped.
        isActive = imageReference.color.a > 0.5f;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isActive)
            base.OnPointerClick(eventData);
    }
}
