using System.Collections.Generic;
using UnityEngine;

namespace MenuNavigation {
    /// <summary>
    /// Keeps the one focused NavigationElement of the menus on TV: a direction moves the focus, a
    /// confirm clicks the focused element. It does nothing unless GlobalSettings.IsTV. The remote
    /// and the pad feed it (the other parts of this class).
    /// </summary>
    public partial class NavigationController : Singleton<NavigationController> {
        private NavigationElement currentElement;

        /// <summary>
        /// Enabled scopes that are default or blocking, in the order they opened.
        /// </summary>
        private List<Scope> openedScopes = new List<Scope>();

        public NavigationElement CurrentElement {
            get { return currentElement; }
        }

        /// <summary>
        /// Focuses element; a Scope passes the focus down to the element it enters on. An element
        /// that is not available, or lies under a blocking scope opened later, is ignored.
        /// </summary>
        public void Activate(NavigationElement element) {
            if (!GlobalSettings.IsTV || element == null || !element.IsElementAvailable() || IsBlocked(element)) {
                return;
            }

            NavigationElement target = element;
            Scope targetScope = target as Scope;
            while (targetScope != null) {
                NavigationElement next = targetScope.GetElementToActivate();
                if (next == null || next == target) {
                    break;
                }

                target = next;
                targetScope = target as Scope;
            }

            currentElement = target;
            target.Activate();
        }

        /// <summary>
        /// Without a focused element, the first input only focuses the scope opened last.
        /// </summary>
        public void Navigate(NavigationDirection direction) {
            if (!GlobalSettings.IsTV) {
                return;
            }

            if (currentElement == null || !currentElement.IsElementAvailable()) {
                ActivateLastOpenedScope();
                return;
            }

            Scope owner = currentElement as Scope ?? currentElement.ParentScope;
            if (owner != null) {
                owner.Navigate(new NavigationInfo(direction, currentElement));
            }
        }

        /// <summary>
        /// The remote's directions: the first letter gives the way (N up, S down, E right, W left).
        /// </summary>
        public void Navigate(NavigationDirectionV2 direction) {
            switch (direction) {
                case NavigationDirectionV2.N:
                case NavigationDirectionV2.NN:
                case NavigationDirectionV2.NE:
                case NavigationDirectionV2.NW:
                case NavigationDirectionV2.NWN:
                case NavigationDirectionV2.NEN:
                    Navigate(NavigationDirection.Up);
                    break;
                case NavigationDirectionV2.S:
                case NavigationDirectionV2.SS:
                case NavigationDirectionV2.SE:
                case NavigationDirectionV2.SW:
                case NavigationDirectionV2.SES:
                case NavigationDirectionV2.SWS:
                    Navigate(NavigationDirection.Down);
                    break;
                case NavigationDirectionV2.E:
                case NavigationDirectionV2.EE:
                case NavigationDirectionV2.ENE:
                case NavigationDirectionV2.ESE:
                    Navigate(NavigationDirection.Right);
                    break;
                case NavigationDirectionV2.W:
                case NavigationDirectionV2.WW:
                case NavigationDirectionV2.WNW:
                case NavigationDirectionV2.WSW:
                    Navigate(NavigationDirection.Left);
                    break;
            }
        }

        /// <summary>
        /// Clicks the focused element when it is a ClickableElement.
        /// </summary>
        public void Confirm() {
            if (!GlobalSettings.IsTV) {
                return;
            }

            ClickableElement clickable = currentElement as ClickableElement;
            if (clickable != null && clickable.IsElementAvailable()) {
                clickable.PerformActionClick();
            }
        }

        /// <summary>
        /// A scope that does not block opens behind the blocking ones open now, which keep the focus.
        /// </summary>
        internal void OpenScope(Scope scope) {
            openedScopes.Remove(scope);
            int index = openedScopes.Count;
            while (!scope.BlocksScopesHierarchy && index > 0 && openedScopes[index - 1] != null && openedScopes[index - 1].BlocksScopesHierarchy && openedScopes[index - 1].IsElementAvailable()) {
                index--;
            }

            openedScopes.Insert(index, scope);
        }

        internal void CloseScope(Scope scope) {
            openedScopes.Remove(scope);
        }

        private void ActivateLastOpenedScope() {
            openedScopes.RemoveAll(s => s == null);
            for (int i = openedScopes.Count - 1; i >= 0; i--) {
                if (openedScopes[i].IsElementAvailable()) {
                    Activate(openedScopes[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Scopes opened later sit on top: an element inside one of them is free, an element
        /// beneath a blocking one is not.
        /// </summary>
        private bool IsBlocked(NavigationElement element) {
            for (int i = openedScopes.Count - 1; i >= 0; i--) {
                Scope openedScope = openedScopes[i];
                if (openedScope == null || !openedScope.IsElementAvailable()) {
                    continue;
                }

                if (element.IsInside(openedScope)) {
                    return false;
                }

                if (openedScope.BlocksScopesHierarchy) {
                    return true;
                }
            }

            return false;
        }
    }
}
