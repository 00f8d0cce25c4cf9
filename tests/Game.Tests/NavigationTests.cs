using System.Collections.Generic;
using MenuNavigation;
using UnityEngine;
using Xunit;

public class NavigationTests : EngineTest
{
    private static MenuNavigation.Button AddButton(Transform menu, string name, float y, List<string> clicks)
    {
        var go = new GameObject(name);
        go.transform.SetParent(menu);
        go.transform.localPosition = new Vector3(0, y, 0);
        MenuNavigation.Button button = go.AddComponent<MenuNavigation.Button>();
        go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => clicks.Add(name));
        return button;
    }

    private static void Press(string input, bool axis)
    {
        if (axis) Headless.SetAxis(input, 1f); else Headless.SetButton(input, true);
        Headless.Frame();
        if (axis) Headless.SetAxis(input, 0f); else Headless.SetButton(input, false);
        Headless.Frame();
    }

    [Fact]
    public void OnTvThePadMovesTheFocusDownAndConfirmClicksTheFocusedButton()
    {
        GlobalSettings.IsTV = true;
        try
        {
            Headless.SetJoystickNames("Gamepad");
            var pad = Add<PadController>("Pad");
            var navigation = Add<NavigationController>("Navigation", ("padController", pad));

            var clicks = new List<string>();
            var menu = new GameObject("Menu");
            menu.SetActive(false);
            Headless.SetField(menu.AddComponent<ActiveChildScope>(), "isDefault", true);
            MenuNavigation.Button play = AddButton(menu.transform, "Play", 100, clicks);
            MenuNavigation.Button shop = AddButton(menu.transform, "Shop", -100, clicks);
            menu.SetActive(true);
            Headless.Frame();
            Assert.Same(play, navigation.CurrentElement);

            Press("1_6th axis", true);
            Assert.Same(shop, navigation.CurrentElement);

            Press("joystick 1 button 0", false);
            Assert.Equal(new[] { "Shop" }, clicks);
        }
        finally
        {
            GlobalSettings.IsTV = false;
        }
    }
}
