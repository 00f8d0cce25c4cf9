// Stand-in for Stan's Assets GooglePlayConnection: sign-in, which accepts the account signed in on the device.
using System;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayerTemplate
{
    public string playerId { get; private set; }

    internal GooglePlayerTemplate(string playerId)
    {
        this.playerId = playerId;
    }
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action ActionPlayerConnected = delegate { };
    public static event Action ActionPlayerDisconnected = delegate { };
    public static event Action<GPConnectionState> ActionConnectionStateChanged = delegate { };

    /// <summary>
    /// Host setting: the account signed in on the device; its name is its player id. Null keeps the data folder's
    /// account (a new one at the first sign-in).
    /// </summary>
    public static string AccountSetting;

    private GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    /// <summary>Null until the sign-in has answered.</summary>
    internal GooglePlayerTemplate player;

    public bool IsAPIConnectedTelreNex
    {
        get { return state == GPConnectionState.STATE_CONNECTED; }
    }

    /// <summary>Signs the local player in; the answer arrives on a later frame. Does nothing while signed in.</summary>
    public void Connect()
    {
        if (state == GPConnectionState.STATE_CONNECTED)
            return;
        NativeCallbacks.Post(() =>
        {
            if (state == GPConnectionState.STATE_CONNECTED)
                return;
            player = new GooglePlayerTemplate(PlayGamesCloud.Read().PlayerId);
            state = GPConnectionState.STATE_CONNECTED;
            ActionConnectionStateChanged(state);
            ActionPlayerConnected();
        });
    }
}
