/*
 * Shows a promotion button whose game name and store id come from the referenced CustomAdsManager;
 * LoadButtonAds must be called to show or hide it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCustomAdsManager : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Awake()
	{
	}

	public void LoadButtonAds()
	{
		if (this.customAdsManager.CanShowAds())
		{
			this.SetIcon();
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void SetIcon()
	{
		try
		{
			// The icon is read from a jpg named after the promoted game in persistent storage, and
			// a missing or unreadable file lands in the catch and hides the button. LoadImage
			// replaces the 4x4 starting size with the decoded size.
			string path = Application.persistentDataPath + "/" + this.customAdsManager.ButtonAdsGameName + ".jpg";
			Texture2D texture2D = new Texture2D(4, 4);
			texture2D.LoadImage(File.ReadAllBytes(path));
			this.icon.material.SetTexture("_ImageTex", texture2D);
			base.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
			base.gameObject.SetActive(true);
		}
		catch (Exception)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void OnButtonAdsClick()
	{
		GoogleAnalyticsV4.instance.LogEvent("CrossPlatformAds", "ButtonAdsClicked", this.customAdsManager.ButtonAdsGameName, 1L);
		Application.OpenURL("market://details?id=" + this.customAdsManager.GetButtonGameId());
	}

	[SerializeField]
	private CustomAdsManager customAdsManager;

	[SerializeField]
	private Image icon;
}
