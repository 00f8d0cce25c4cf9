using UnityEngine;

namespace MenuNavigation {
    /// <summary>
    /// The pad's side of NavigationController: each press of the d-pad moves the focus one step,
    /// A clicks the focused element.
    /// </summary>
    public partial class NavigationController {
        [SerializeField]
        private PadController padController;

        private void Update() {
            if (padController == null) {
                return;
            }

            if (padController.isPressed(ControllerButtons.UP)) {
                Navigate(NavigationDirection.Up);
            }
            if (padController.isPressed(ControllerButtons.DOWN)) {
                Navigate(NavigationDirection.Down);
            }
            if (padController.isPressed(ControllerButtons.LEFT)) {
                Navigate(NavigationDirection.Left);
            }
            if (padController.isPressed(ControllerButtons.RIGHT)) {
                Navigate(NavigationDirection.Right);
            }
            if (padController.isPressed(ControllerButtons.BUTA)) {
                Confirm();
            }
        }
    }
}
