/*
 * Handles the screen shown after consent was given, where the player can withdraw it, open the
 * policy links or quit. Withdrawing opts out of analytics, turns off ad consent when an AdFacade
 * exists in the scene, swaps the visible UI objects and clears the stored consent flag. Update
 * then reads that flag from PlayerPrefs each frame, so Escape quits only once consent has been
 * withdrawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class GDPRGoodBye : MonoBehaviour 
{
    [SerializeField] private List<GameObject> gameObjectsToDeactivate;
    [SerializeField] private List<GameObject> gameObjectsToActivate;

    public void OnWithdrawConsentClicked()
    {
        GoogleAnalyticsV4.instance.SetAppLevelOptOut(true);

        // A scene without an AdFacade is allowed; the ad consent call is then skipped.
        SeltaTec.AdFacade adFacade = FindObjectOfType<SeltaTec.AdFacade>();
        if (adFacade)
            adFacade.SetConsent(false);

        // Activation runs before deactivation, so an object listed in both ends up inactive.
        gameObjectsToActivate.ForEach(v => { v.SetActive(true); });
        gameObjectsToDeactivate.ForEach(v => { v.SetActive(false); });

        GDPRManager.WasGDPRAccepted = false;

    }

    public void OnPPLinkClicked()
    {
        Application.OpenURL(GDPRManager.PrivacyUrl);
    }

    public void OnTosLinkClicked()
    {
        Application.OpenURL(GDPRManager.TosUrl);
    }

	public void OnQuitClicked()
	{
		Application.Quit();
	}

    void Update()
    {
        if(!GDPRManager.WasGDPRAccepted)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
