/*
 * Persistent singleton that owns the ranking and saved-games services and passes their callbacks
 * on as static events. Awake adds GooglePlay and GoogleSaveGame components to the same object and
 * exposes them through p_rankingInstance and p_saveGameInstance. Start initialises the ranking
 * with the Android leaderboard, achievement and hidden-achievement configs and then starts a
 * login. Each private relay method raises its static event only when the event has subscribers. A
 * background thread can probe internet access and publish the result through
 * p_isConnectedToInternet.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;


public class RankingCloudAdapter : Singleton<RankingCloudAdapter>
{
    #region members

    #region observers

    /// <summary>
    /// None of these events has a default handler, and every raise in this class is guarded by a
    /// null check.
    /// </summary>
    public static Action OnPlayerScoreUpdated;
    public static Action OnGCActivityWillShow;
    public static Action<bool> OnAuthenticationChanged;
    public static Action<bool> OnScoreNeedSync;
    public static Action<bool> OnAchievementNeedSync;
    public static Action<bool> OnSaveGameInitialized;
    public static Action<string> OnSaveSuccessfullyLoaded;
    public static Action OnSaveLoadFailed;
    #endregion



    #region leaderboard config
    public LeaderboardCfg[] m_ANDROIDLeaderboardCfg;
    public LeaderboardCfg[] m_IOSLeaderboardCfg;

    public AchievementsCfg[] m_ANDROIDAchievementsCfg;
    public AchievementsCfg[] m_IOSAchievementsCfg;

    public AchivementReveal[] m_hiddenAchievements;

    #endregion





    #region properties

    /// <summary>
    /// Assigned in Awake and read elsewhere through Singleton&lt;RankingCloudAdapter&gt;.Instance,
    /// so it is null before this object's Awake has run.
    /// </summary>
    [HideInInspector]
    public IRanking p_rankingInstance
    {
        get;
        set;
    }

    [HideInInspector]
    public ISavedGames p_saveGameInstance
    {
        get;
        set;
    }

	public bool p_isConnectedToInternet
	{
		get
		{
			return m_isConnectedToInternet;
		}
	}

    #endregion

	#region synchronization attributes
	/// <summary>
	/// Marked volatile because the worker thread writes these flags while the main thread reads
	/// them.
	/// </summary>
	private volatile bool m_isConnectedToInternet = false; 
	private volatile bool m_workerRunning = false; 
	#endregion

    private int m_adActionCounter;

    #endregion





    #region Monobehaviour

    new void Awake()
    {
		// The base Awake registers this object as the singleton and keeps it alive across scene
		// loads.
		base.Awake();

        GooglePlayConnection connection = SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance;
        
        p_rankingInstance = gameObject.AddComponent<GooglePlay>();
        p_saveGameInstance = gameObject.AddComponent<GoogleSaveGame>();
    }

    void Start()
    {
        // Only the Android config arrays are passed here; the iOS arrays are not read in Start.
        p_rankingInstance.Init(m_ANDROIDLeaderboardCfg, m_ANDROIDAchievementsCfg, m_hiddenAchievements);
        Login();
    }

    #endregion


	#region private methods


	#region synchronization methods

	private void NetworkReachabilityWorker()
	{
		WebClient client = null;
		Stream stream = null;
		
		try 
		{
			client = new WebClient();
			// Any successful open counts as connected, and the response body is never read.
			stream = client.OpenRead("http://www.google.com");
			m_isConnectedToInternet = true;
		} 
		catch (WebException e) 
		{
			// Only WebException is caught, but the finally block still clears m_workerRunning when
			// another exception is thrown.
			Debug.LogError(e.Message);
			m_isConnectedToInternet = false;
		} 
		finally 
		{
			if (client != null) { client.Dispose(); }
			if (stream != null) { stream.Dispose(); }
			// Cleared last, so DetermineNetworkReachability can start another probe.
			m_workerRunning = false; 
		}
	}

	private void DetermineNetworkReachability()
	{
		// Skips starting a probe while one is still running; the flag is set before the thread
		// starts.
		if (m_workerRunning)
			return; 

		m_workerRunning = true;
	
		Thread thread = new Thread(NetworkReachabilityWorker);
		thread.Start(); 
		
	}

	#endregion



    private void Login()
    {
        p_rankingInstance.Login();
    }
    #endregion




    #region observers

    private void LoginStateChanged(bool isLoggedIn)
    {
        if (OnAuthenticationChanged != null)
        {
                OnAuthenticationChanged(isLoggedIn);
        }
    }

    private void LoginShow()
    {
        if(OnGCActivityWillShow != null)
        {
            OnGCActivityWillShow();
        }
    }

    private void SaveGameInitized(bool success)
    {
        if(OnSaveGameInitialized != null)
        {
            OnSaveGameInitialized(success);
        }
    }


    private void LeaderboardShown()
    {
        if (OnGCActivityWillShow != null)
        {
            OnGCActivityWillShow();
        }
    }


    private void PlayerScoreUpdated()
    {
        if (OnPlayerScoreUpdated != null)
        {
            OnPlayerScoreUpdated();
        }
    }

    private void OnAchievementsUpdated()
    {
        // When achievements update, the ranking service is asked whether any hidden achievements
        // must now be revealed.
        p_rankingInstance.CheckAchievementNeedReveal();
    }


    private void SynchronizeScore(bool forceUpdate)
    {
        if (OnScoreNeedSync != null)
        {
            OnScoreNeedSync(forceUpdate);
        }
    }


    private void SaveLoadFailed()
    {
        if(OnSaveLoadFailed != null)
        {
            OnSaveLoadFailed();
        }
    }
    
    private void SaveSuccessfullyLoaded(string _name)
    {
        if(OnSaveSuccessfullyLoaded != null)
        {
            OnSaveSuccessfullyLoaded(_name);
        }
    }
    

    private void SynchronizeAchievement(bool forceUpdate)
    {
        if(OnAchievementNeedSync != null)
        {
            OnAchievementNeedSync(forceUpdate);
        }
    }
    #endregion

    
  
}
