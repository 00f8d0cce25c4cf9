/// <summary>
/// Six analog controller inputs: X and Y of left and right, plus both triggers.
/// </summary>
public enum ControllerAnalogs
{
    LEFTX,
    LEFTY,
    RIGHTX,
    RIGHTY,
    LEFTTRIGGER,
    RIGHTTRIGGER
}
