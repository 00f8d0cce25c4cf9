using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MenuNavigation {
    /// <summary>
    /// A group of NavigationElements: the elements below it whose nearest Scope it is. A direction
    /// moves the focus to the nearest element that way inside the group, or else out to the scopes
    /// around it.
    /// </summary>
    public class Scope : NavigationElement {
        /// <summary>
        /// The scope the focus goes back to when this one closes. Unless set in the inspector, a
        /// default scope takes the one that had the focus when it opened.
        /// </summary>
        [SerializeField]
        protected Scope scope;

        /// <summary>
        /// Takes the focus when it is enabled.
        /// </summary>
        [SerializeField]
        protected bool isDefault;

        /// <summary>
        /// Entering always lands on the first element instead of the one focused last.
        /// </summary>
        [SerializeField]
        protected bool activateAlwaysDefaultElement;

        /// <summary>
        /// While enabled, the focus can neither leave it nor be given to the scopes opened before it.
        /// </summary>
        [SerializeField]
        protected bool blockScopesHierarchy;

        protected bool isScopeSetFromInspector;

        internal NavigationElement lastElement;

        internal bool IsDefault {
            get { return isDefault; }
        }

        internal bool BlocksScopesHierarchy {
            get { return blockScopesHierarchy; }
        }

        protected override void Awake() {
            base.Awake();
            isScopeSetFromInspector = scope != null;
        }

        /// <summary>
        /// Flags set by a subclass after base.Awake are read here.
        /// </summary>
        protected override void OnEnable() {
            base.OnEnable();

            NavigationController controller = Singleton<NavigationController>.Instance;
            if (controller == null || (!isDefault && !blockScopesHierarchy)) {
                return;
            }

            controller.OpenScope(this);

            if (isDefault) {
                NavigationElement current = controller.CurrentElement;
                if (!isScopeSetFromInspector && current != null && !current.IsInside(this)) {
                    scope = current as Scope ?? current.ParentScope;
                }

                controller.Activate(this);
                StartCoroutine(ActivateWhenElementsAreEnabled(controller));
            }
        }

        /// <summary>
        /// Its elements are enabled after it (and the TV check may come after it), so the focus goes down to its
        /// default element on the next frame, unless it has moved on.
        /// </summary>
        private IEnumerator ActivateWhenElementsAreEnabled(NavigationController controller) {
            yield return null;
            if (controller.CurrentElement == null || controller.CurrentElement == this) {
                controller.Activate(this);
            }
        }

        /// <summary>
        /// If the focus was inside, it goes back to scope.
        /// </summary>
        protected virtual void OnDisable() {
            NavigationController controller = Singleton<NavigationController>.Instance;
            if (controller == null) {
                return;
            }

            controller.CloseScope(this);

            NavigationElement current = controller.CurrentElement;
            if (scope != null && current != null && current.IsInside(this)) {
                scope.GiveBackFocus();
            }
        }

        public void GiveBackFocus() {
            if (Singleton<NavigationController>.Instance != null) {
                Singleton<NavigationController>.Instance.Activate(this);
            }
        }

        /// <summary>
        /// Where the focus lands when this scope is entered: the element focused last, or the first
        /// available one in hierarchy order; null when none is available.
        /// </summary>
        protected internal virtual NavigationElement GetElementToActivate() {
            if (!activateAlwaysDefaultElement && lastElement != null && lastElement.IsElementAvailable() && lastElement.ParentScope == this) {
                return lastElement;
            }

            List<NavigationElement> elements = GetElements();
            return elements.Count > 0 ? elements[0] : null;
        }

        /// <summary>
        /// navigationInfo.from is this scope or one of its elements. A target inside is focused at
        /// once; one outside goes through NavigateTo, which may refuse it.
        /// </summary>
        internal virtual void Navigate(NavigationInfo navigationInfo) {
            NavigationElement target = FindTarget(navigationInfo.from, navigationInfo.direction);
            if (target == null) {
                return;
            }

            if (target.IsInside(this)) {
                Singleton<NavigationController>.Instance.Activate(target);
            } else {
                NavigateTo(target, navigationInfo);
            }
        }

        /// <summary>
        /// Lets the focus leave this scope for element; every scope left on the way is asked too.
        /// </summary>
        protected virtual void NavigateTo(NavigationElement element, NavigationInfo navigationInfo) {
            if (blockScopesHierarchy) {
                return;
            }

            Scope parentScope = ParentScope;
            if (parentScope != null && !element.IsInside(parentScope)) {
                parentScope.NavigateTo(element, navigationInfo);
            } else {
                Singleton<NavigationController>.Instance.Activate(element);
            }
        }

        private NavigationElement FindTarget(NavigationElement from, NavigationDirection direction) {
            NavigationElement target = FindNeighbour(from, direction);
            if (target != null) {
                return target;
            }

            Scope parentScope = ParentScope;
            return parentScope != null ? parentScope.FindTarget(this, direction) : null;
        }

        /// <summary>
        /// The element of this scope that lies the given way from "from", preferring near and
        /// well-aligned ones (the score is the distance along the direction over the squared
        /// distance).
        /// </summary>
        private NavigationElement FindNeighbour(NavigationElement from, NavigationDirection direction) {
            Vector3 axis = Vector3.zero;
            switch (direction) {
                case NavigationDirection.Left: axis = new Vector3(-1, 0, 0); break;
                case NavigationDirection.Up: axis = new Vector3(0, 1, 0); break;
                case NavigationDirection.Right: axis = new Vector3(1, 0, 0); break;
                case NavigationDirection.Down: axis = new Vector3(0, -1, 0); break;
            }

            NavigationElement best = null;
            float bestScore = 0;
            foreach (NavigationElement element in GetElements()) {
                // The items of a scrolled list are stepped through by their adapter, not by position.
                if (element == from || (element is ScrollItemScope && from is ScrollItemScope)) {
                    continue;
                }

                Vector3 offset = element.transform.position - from.transform.position;
                offset.z = 0;
                float along = Vector3.Dot(offset, axis);
                if (along <= 0) {
                    continue;
                }

                float score = along / offset.sqrMagnitude;
                if (score > bestScore) {
                    best = element;
                    bestScore = score;
                }
            }

            return best;
        }

        private List<NavigationElement> GetElements() {
            List<NavigationElement> elements = new List<NavigationElement>();
            foreach (NavigationElement element in GetComponentsInChildren<NavigationElement>()) {
                if (element != this && element.ParentScope == this && element.IsElementAvailable()) {
                    elements.Add(element);
                }
            }

            return elements;
        }
    }
}
