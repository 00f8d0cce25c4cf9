/*
 * Shows the EULA panel until acceptance is stored in PlayerPrefs, then hides it and calls
 * LoginToRankings once per application run, tracked by a static flag.
 */
using System;
using UnityEngine;

public class EULAManager : MonoBehaviour
{
    [SerializeField]
    private GameObject holder;
    [SerializeField]
    private string eulaLink;

    void Start()
    {
        // Any saved RUN_START_TIMES key counts as prior acceptance and is persisted.
        if (PlayerPrefs.HasKey("RUN_START_TIMES"))
        {
            WasEulaAccepted = true;
        }

        if (WasEulaAccepted)
        {
            CloseEULA();

            if (isFirstTimeInStartScreen)
            {
                LoginToRankings();
            }
        }
        else
        {
            holder.SetActive(true);
        }
    }

    public void OnAcceptButtonClicked()
    {
        WasEulaAccepted = true;
        CloseEULA();
        LoginToRankings();
    }

    public void OnReadEULAClicked()
    {
        Application.OpenURL(eulaLink);
    }

    private void CloseEULA()
    {
        holder.SetActive(false);
    }

    private void LoginToRankings()
    {
        isFirstTimeInStartScreen = false;

        Debug.Log("LoginToRankings");
    }

    /// <summary>
    /// Static, so it outlives scene reloads within one run and Start skips the login on later
    /// visits.
    /// </summary>
    static bool isFirstTimeInStartScreen = true;

    private bool WasEulaAccepted
    {
        get
        {
            return Convert.ToBoolean(PlayerPrefs.GetInt("EULA_ACCEPTATION", 0));
        }
        set
        {
            PlayerPrefs.SetInt("EULA_ACCEPTATION", Convert.ToInt32(value));
        }
    }
}
