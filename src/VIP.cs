/*
 * Stores and checks a no-ads flag through AntiHackInt in PlayerPrefs; the account counts as VIP
 * only when the loaded value equals NO_ADS__CONTROL_CODE, which SetAccountAsVIP writes.
 */
using UnityEngine;

public class VIP : MonoBehaviour {
    static string VIP_NAME = "IsFullScreenAdsRemoved";
    static int NO_ADS__CONTROL_CODE = 7743;

    public static bool IsVIPAccount
    {
        get
        {
            AntiHackInt isVIP = new AntiHackInt(VIP_NAME);
            isVIP.LoadFromPrefs();
            return (isVIP.p_value == NO_ADS__CONTROL_CODE);
        }
    }

    public static void SetAccountAsVIP()
    {
        AntiHackInt isVIP = new AntiHackInt(VIP_NAME);
        isVIP.p_value = NO_ADS__CONTROL_CODE;
        isVIP.SaveToPrefs();
    }
}
