namespace MenuNavigation {
    /// <summary>
    /// A tutorial overlay: while it runs it holds the focus like a popup, and using any of its
    /// clickable elements ends it.
    /// </summary>
    public class TutorialScope : Scope {
        protected override void Awake() {
            base.Awake();

            foreach (ClickableElement element in GetComponentsInChildren<ClickableElement>(true)) {
                element.TutorialScreen = this;
            }
        }

        protected override void OnEnable() {
            isDefault = true;
            blockScopesHierarchy = true;
            base.OnEnable();
        }

        /// <summary>
        /// Stops holding the focus. If the click left the focus inside, it goes back to scope; the
        /// overlay itself is hidden by whoever shows it.
        /// </summary>
        public void EndTutorial() {
            blockScopesHierarchy = false;

            NavigationController controller = Singleton<NavigationController>.Instance;
            if (scope != null && controller != null && controller.CurrentElement != null && controller.CurrentElement.IsInside(this)) {
                scope.GiveBackFocus();
            }
        }
    }
}
