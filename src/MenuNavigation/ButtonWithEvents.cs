/*
 * Navigation element that clicks a Unity UI Button by sending simulated pointer down, up and click
 * events to it, so the button's pointer handlers respond as they would to a real press. After such
 * a click, disabling the object moves navigation focus to alternativeElement, and the linked
 * tutorial is ended through the inherited helper.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MenuNavigation {
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class ButtonWithEvents : ClickableElement {
        [SerializeField, Header("Button")]
        private NavigationElement alternativeElement;

        protected UnityEngine.UI.Button button;
        private bool wasClick;

        protected override void Awake() {
            base.Awake();

            button = GetComponent<UnityEngine.UI.Button>();
        }

        private void OnDisable() {
            // The hand-off happens once per click, because wasClick is cleared after use.
            if (wasClick && alternativeElement != null) {
                if (Singleton<NavigationController>.Instance != null) {
                    Singleton<NavigationController>.Instance.Activate(alternativeElement);
                }
                wasClick = false;
            }
        }

        public override void Activate() {
            base.Activate();
        }

        public override void PerformActionClick() {
            base.PerformActionClick();
            wasClick = true;
            // One event data object goes through down, up and then click, the order of a real
            // press.
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(button.gameObject, eventData, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(button.gameObject, eventData, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(button.gameObject, eventData, ExecuteEvents.pointerClickHandler);
            EndTutorialIfAvailable();
        }
    }
}
