namespace MenuNavigation {
    /// <summary>
    /// One navigation request: the direction and the element it starts from.
    /// </summary>
    public class NavigationInfo {
        public NavigationDirection direction;
        public NavigationElement from;

        public NavigationInfo(NavigationDirection direction, NavigationElement from) {
            this.direction = direction;
            this.from = from;
        }
    }
}
