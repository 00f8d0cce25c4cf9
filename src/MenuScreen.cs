/*
 * Tags a screen as Menu or HUD through an inspector field that is exposed as a read-only property.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
    public enum ScreenType
    {
        Menu,
        HUD
    }

    public ScreenType ScreenEnum {
        get { return screenType; }
    }

    [SerializeField]
    private ScreenType screenType;
}
