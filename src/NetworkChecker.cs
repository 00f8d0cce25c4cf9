/*
 * Tracks whether the device can reach the internet by opening a web request on a background thread
 * and storing the result in a volatile flag that the main thread reads. Update counts a cooldown
 * down in unscaled time, so the check also runs while the game is paused; the first check starts
 * on the first frame. When the cooldown drops below zero, Update sets a huge value so no second
 * check starts while one runs. The worker then resets it to 120 seconds after success or 45 after
 * a failure.
 */
using System.Net;
using UnityEngine;

using System.Threading;

public class NetworkChecker : Singleton<NetworkChecker>
{
    private volatile bool m_isConnectedToInternet = false;
    private volatile float m_cooldownTime = 0;
 
    public bool p_isConnectedToInternet
    {
        get { return m_isConnectedToInternet; }
    }
 
    private void Update ()
    {
        m_cooldownTime -= Time.unscaledDeltaTime;
 
        if ( m_cooldownTime < 0 )
        {
            Debug.Log( "Internet request, prev status: " + p_isConnectedToInternet );
            m_cooldownTime = 9999999;
            DetermineNetworkReachability();
        }
    }
 
    private void NetworkReachabilityWorker ()
    {
        WebClient client = null;
        System.IO.Stream stream = null;
        try
        {
            client = new WebClient();
            stream = client.OpenRead( "http://www.google.com" );
            m_isConnectedToInternet = true;
        }
        catch ( WebException )
        {
            m_isConnectedToInternet = false;
        }
        finally
        {
            if ( client != null )
                client.Dispose();
            if ( stream != null )
                stream.Dispose();
 
            // If there is no connection -> refresh faster
            // otherwise check rarely.
            m_cooldownTime = m_isConnectedToInternet ? 120 : 45;
        }
    }
 
    private void DetermineNetworkReachability ()
    {
        System.Threading.Thread t = new System.Threading.Thread( NetworkReachabilityWorker );
        t.Start();
    }
}
