using UnityEngine;

namespace MenuNavigation {
    /// <summary>
    /// One item of a scrolled list (the ScrollAdapter above it, e.g. the shop). Left and right step
    /// through the adapter item by item, so the list scrolls with the focus; coming in from outside
    /// the list lands on the adapter's default item.
    /// </summary>
    public class ScrollItemScope : Scope {
        private ScrollAdapter Adapter {
            get { return GetComponentInParent<ScrollAdapter>(); }
        }

        protected internal override NavigationElement GetElementToActivate() {
            ScrollAdapter adapter = Adapter;
            if (adapter != null && !IsInList(Singleton<NavigationController>.Instance.CurrentElement, adapter)) {
                ScrollItemScope item = adapter.SetDefault();
                if (item != null && item != this) {
                    return item;
                }
            }

            return base.GetElementToActivate();
        }

        /// <summary>
        /// Left and right step to the previous or next item; at either end of the list the adapter returns this item
        /// again and the focus may leave the list that way. Up and down leave the list.
        /// </summary>
        internal override void Navigate(NavigationInfo navigationInfo) {
            ScrollAdapter adapter = Adapter;
            if (adapter != null && (navigationInfo.direction == NavigationDirection.Left || navigationInfo.direction == NavigationDirection.Right)) {
                ScrollItemScope item = navigationInfo.direction == NavigationDirection.Right ? adapter.ScrollToNextItem() : adapter.ScrollToPreviousItem();
                if (item != null && item != this) {
                    Singleton<NavigationController>.Instance.Activate(item);
                    return;
                }
            }

            base.Navigate(navigationInfo);
        }

        private static bool IsInList(NavigationElement element, ScrollAdapter adapter) {
            if (element == null) {
                return false;
            }

            Transform list = ((Component)adapter).transform;
            for (Transform t = element.transform; t != null; t = t.parent) {
                if (t == list) {
                    return true;
                }
            }

            return false;
        }
    }
}
