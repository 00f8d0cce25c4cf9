/// <summary>
/// Five connection states: Disconnected, Connecting, Connected, Disconnecting and
/// InitializingApplication.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}
