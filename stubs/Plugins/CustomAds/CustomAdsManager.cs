// Stand-in for the cross-promotion ad manager: no promoted game was downloaded, so there is no button ad to show.
using UnityEngine;

public class CustomAdsManager : MonoBehaviour
{
    public string ButtonAdsGameName
    {
        get { return ""; }
    }

    public bool CanShowAds()
    {
        return false;
    }

    public string GetButtonGameId()
    {
        return "";
    }
}
