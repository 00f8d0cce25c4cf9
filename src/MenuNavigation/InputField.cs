/*
 * Navigation element that focuses the attached Unity UI InputField for typing when clicked, and
 * does nothing while its object is inactive in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MenuNavigation {
    [RequireComponent(typeof(UnityEngine.UI.InputField))]
    public class InputField : ClickableElement {
        protected UnityEngine.UI.InputField inputField;

        protected override void Awake() {
            base.Awake();

            inputField = GetComponent<UnityEngine.UI.InputField>();
        }

        public override void PerformActionClick() {
            if (gameObject.activeInHierarchy) {
                base.PerformActionClick();

                // Focuses the field so it starts taking typed text.
                inputField.ActivateInputField();
            }
        }
    }
}
