namespace MenuNavigation {
    /// <summary>
    /// The remote's side of NavigationController: swipes on the touch surface move the focus, a
    /// click of the touch surface clicks the focused element.
    /// </summary>
    public partial class NavigationController {
        private void OnEnable() {
            AppleRemoteTouch.OnExecuteDirection += Navigate;
            AppleRemoteController.OnButtonClick += ConfirmOnTouchButton;
        }

        private void OnDisable() {
            AppleRemoteTouch.OnExecuteDirection -= Navigate;
            AppleRemoteController.OnButtonClick -= ConfirmOnTouchButton;
        }

        private void ConfirmOnTouchButton(AppleRemoteController.Buttons button) {
            if (button == AppleRemoteController.Buttons.TouchButton) {
                Confirm();
            }
        }
    }
}
