/*
 * Scope subclass that adds nothing beyond the base Awake.
 */
using UnityEngine;

namespace MenuNavigation {
    public class ActiveChildScope : Scope {
        protected override void Awake() {
            base.Awake();
        }
    }
}
