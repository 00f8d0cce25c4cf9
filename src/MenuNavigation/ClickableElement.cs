/*
 * Base for clickable navigation elements: it holds the tutorial screen to close on click and
 * clears the EventSystem selection on activation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MenuNavigation {
    public class ClickableElement : NavigationElement {
        public TutorialScope TutorialScreen { get; set; }

        protected override void Awake() {
            base.Awake();
        }

        protected override void OnEnable() {
            base.OnEnable();
        }

        /// <summary>
        /// Empty here; subclasses supply the real click behavior.
        /// </summary>
        public virtual void PerformActionClick() {

        }

        protected void EndTutorialIfAvailable() {
            if (TutorialScreen != null) {
                TutorialScreen.EndTutorial();
            }
        }

        public override void Activate() {
            // Skipped when no EventSystem exists in the scene.
            if (EventSystem.current != null) {
                EventSystem.current.SetSelectedGameObject(null);
            }
            base.Activate();
        }
    }
}
