/// <summary>
/// Thirteen controller buttons, including face buttons X, Y, A, B, four directions and pause.
/// </summary>
public enum ControllerButtons
{
    LAS_BUTTON,
    RAS_BUTTON,
    BUTX,
    BUTY,
    BUTA,
    BUTB,
    UP,
    DOWN,
    LEFT,
    RIGHT,
    LEFTTOP,
    RIGHTTOP,
    PAUSE
}
