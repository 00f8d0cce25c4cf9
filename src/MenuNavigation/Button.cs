/*
 * Navigation element that wraps a Unity UI Button. A navigation click invokes the button's
 * onClick, and the listener added on enable ends any linked tutorial. If the object is disabled
 * after such a click, focus moves to alternativeElement through the NavigationController
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace MenuNavigation {
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class Button : ClickableElement {
        [SerializeField]
        private NavigationElement alternativeElement;

        protected UnityEngine.UI.Button button;
        private bool wasClick;

        [SerializeField, Header("Button")]
        private bool isAvailableWhenNotEnable = true;

        protected override void Awake() {
            base.Awake();

            button = GetComponent<UnityEngine.UI.Button>();
        }

        protected override void OnEnable() {
            // The listener is added on each enable and removed in OnDisable, so it is attached
            // only once at a time.
            button.onClick.AddListener(EndTutorialIfAvailable);
        }
        
        private void OnDisable() {
            if (button != null) {
                button.onClick.RemoveListener(EndTutorialIfAvailable);
            }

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

        public override bool IsElementAvailable() {
            // Passes when isAvailableWhenNotEnable is set or the button or its target graphic is
            // active and enabled, and the base check also passes; with the default of true, the
            // button's own state never changes the result.
            bool isAvailable = isAvailableWhenNotEnable;

            if (button != null) {
                isAvailable |= button.isActiveAndEnabled;

                if (button.targetGraphic != null) {
                    isAvailable |= button.targetGraphic.isActiveAndEnabled;
                }
            }

            return base.IsElementAvailable() && isAvailable;
        }

        /// <summary>
        /// Ignored while the object is inactive in the hierarchy. wasClick is set before onClick
        /// runs, so a handler that hides the button still hands focus on in OnDisable.
        /// </summary>
        public override void PerformActionClick() {
            if (gameObject.activeInHierarchy) {
                base.PerformActionClick();
                wasClick = true;
                button.onClick.Invoke();
            }
        }
    }
}
