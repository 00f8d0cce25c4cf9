/*
 * Decides when to show a rate prompt and handles its button. IsRateMeTime requires four things: a
 * new distance record this session, at least gameplayTimeBetweenRateMe minutes of play since the
 * last due prompt, the adapter's IShowRateMe flag, and fewer than three shows.
 */
using SeltaTec;

using UnityEngine;

public class RateMe : MonoBehaviour
{
    [SerializeField]
    private int gameplayTimeBetweenRateMe = 5;
    [SerializeField]
    private SpecialOffersManager specialOffersManager;
    [SerializeField]
    private AdFacade adFacade;

    private bool IShowRateMe = false;
    private int lastRecord;

    private void Start() {
	    lastRecord = PlayerPrefsAdapter.RecordDistance;
	    IShowRateMe = PlayerPrefsAdapter.IShowRateMe;
	}

	public bool IsRateMeTime()
	{	
        bool hasNewRecord =  Singleton<SessionInfo>.Instance.SessionDistance > lastRecord;
	    lastRecord = PlayerPrefsAdapter.RecordDistance;

        IShowRateMe = PlayerPrefsAdapter.IShowRateMe;
       
	    int lastShowingTime = PlayerPrefsAdapter.RateMeLastTime;
	    int gameplayTime = PlayerPrefsAdapter.TotalGamePlayTime;
	    // Minutes times 60 gives seconds. Example: with a last time of 1000 and an interval of 5,
	    // a prompt is due once the total exceeds 1300.
	    bool isTimeToRateMe = gameplayTime > lastShowingTime + gameplayTimeBetweenRateMe*60;

	    if (isTimeToRateMe && hasNewRecord)
	    {
	        PlayerPrefsAdapter.RateMeLastTime = PlayerPrefsAdapter.TotalGamePlayTime;
	    }
       
	    return isTimeToRateMe && hasNewRecord && IShowRateMe && PlayerPrefsAdapter.RateMeShowTimes < 3;
	}

    public void OnRateClicked()
    {
        Application.OpenURL("market://details?id=com.telrenex.jumpbuddies");
        // This stores 1, which makes the adapter's IShowRateMe read false, so IsRateMeTime returns
        // false from then on.
        PlayerPrefsAdapter.IShowRateMe = true;

        gameObject.SetActive(false);
        specialOffersManager.Continue();
    }
}
