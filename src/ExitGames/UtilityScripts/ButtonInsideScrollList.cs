namespace ExitGames.UtilityScripts
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    ///<summary>Used for having a Button inside a ScrollRect. Without, all clicks on the button would move the scroll list.</summary>
    public class ButtonInsideScrollList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private ScrollRect scrollRect;

        private void Start()
        {
            // Looked up once; a ScrollRect added above this object later is not seen, and with
            // none found both handlers do nothing.
            this.scrollRect = GetComponentInParent<ScrollRect>();
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (this.scrollRect != null)
            {
                // Stopping the movement first keeps any glide from a previous fling from
                // continuing under the pressed button.
                this.scrollRect.StopMovement();
                this.scrollRect.enabled = false;
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            // Releasing re-enables scrolling so the list can be dragged again after the click.
            if (this.scrollRect != null && !this.scrollRect.enabled)
            {
                this.scrollRect.enabled = true;
            }
        }
    }
}
