/// <summary>
/// One pad's buttons and axes for one frame. A struct, so PadController's copy of last frame's
/// packet keeps its own values and a press can be told from a hold.
/// </summary>
public struct ControllerPacket
{
    public bool butX;
    public bool butY;
    public bool butA;
    public bool butB;
    public bool leftTop;
    public bool rightTop;
    public bool leftAsDown;
    public bool rightAsDown;
    public bool left;
    public bool right;
    public bool up;
    public bool down;
    public bool pause;

    public float leftStickX;
    public float leftStickY;
    public float rightStickX;
    public float rightStickY;
    public float leftTrigger;
    public float rightTrigger;
}
