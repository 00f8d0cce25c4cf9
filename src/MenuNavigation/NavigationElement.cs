using UnityEngine;

namespace MenuNavigation {
    /// <summary>
    /// Something the TV remote or the pad can focus. It belongs to the nearest Scope above it; an
    /// element that is not itself a Scope also belongs to a Scope on its own object.
    /// </summary>
    public class NavigationElement : MonoBehaviour {
        internal Scope ParentScope {
            get {
                for (Transform t = this is Scope ? transform.parent : transform; t != null; t = t.parent) {
                    Scope parentScope = t.GetComponent<Scope>();
                    if (parentScope != null) {
                        return parentScope;
                    }
                }

                return null;
            }
        }

        protected virtual void Awake() {

        }

        protected virtual void OnEnable() {

        }

        /// <summary>
        /// Runs when NavigationController gives this element the focus. The scopes above it, up to
        /// the first default one (a menu or popup of its own), remember the way down, so entering a
        /// scope again returns to the same element.
        /// </summary>
        public virtual void Activate() {
            NavigationElement child = this;
            for (Scope parentScope = ParentScope; parentScope != null; parentScope = parentScope.ParentScope) {
                parentScope.lastElement = child;
                if (parentScope.IsDefault) {
                    break;
                }
                child = parentScope;
            }
        }

        public virtual bool IsElementAvailable() {
            return isActiveAndEnabled;
        }

        /// <summary>
        /// True for the element itself and for anything on or under its object.
        /// </summary>
        internal bool IsInside(NavigationElement element) {
            for (Transform t = transform; t != null; t = t.parent) {
                if (t == element.transform) {
                    return true;
                }
            }

            return false;
        }
    }
}
