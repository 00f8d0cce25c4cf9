/*
 * Sets a Scope to always activate its default element, block the scope hierarchy and act as
 * default, hands focus back to its scope when disabled, and ignores NavigateTo.
 */
using UnityEngine;

namespace MenuNavigation
{
    public class PopupScope : Scope
    {

        protected override void Awake()
        {
            base.Awake();
            activateAlwaysDefaultElement = true;
            blockScopesHierarchy = true;
            isDefault = true;
        }

        protected override void OnDisable()
        {
            if (scope != null) scope.GiveBackFocus();
            if (!isScopeSetFromInspector) scope = null;
        }

        protected override void NavigateTo(NavigationElement element, NavigationInfo navigationInfo) { }

    }

}
