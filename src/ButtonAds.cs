/*
 * Shows a cross-promotion button that advertises one of two ad types, picked at random and kept
 * for at least 80 seconds across re-enables. A click logs an analytics event and opens the store
 * page that matches the current type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAds : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		// refreshTypeTime starts at -1, so the first enable always picks a type, and any later
		// enable within 80 seconds reuses the same type and only reapplies its texture.
		if (Time.time > this.refreshTypeTime)
		{
			this.refreshTypeTime = Time.time + 80f;
			this.adType = ((UnityEngine.Random.value > 0.5f) ? ButtonAds.AdType.GR : ButtonAds.AdType.FTL);
		}
		this.icon.material.SetTexture("_ImageTex", this.images.Find((ButtonAds.Images x) => x.type == this.adType).image);
	}

	public void OnButtonAdsClick()
	{
		if (this.adType == ButtonAds.AdType.GR)
		{
			GoogleAnalyticsV4.instance.LogEvent("CrossPlatformAds", "ButtonAdsClicked", "GR", 1L);
			Application.OpenURL("market://details?id=com.telrenex.geometryrace");
		}
		else if (this.adType == ButtonAds.AdType.FTL)
		{
			GoogleAnalyticsV4.instance.LogEvent("CrossPlatformAds", "ButtonAdsClicked", "FTL2", 1L);
			Application.OpenURL("market://details?id=com.telrenex.followtheline2");
		}
	}

	private ButtonAds.AdType adType;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private List<ButtonAds.Images> images;

	private float refreshTypeTime = -1f;

	private enum AdType
	{
		FTL,
		GR
	}

	[Serializable]
	private class Images
	{
		public ButtonAds.AdType type;

		public Texture image;
	}
}
