/*
 * On each enable, shows the image and turns on its walking animation only when at least one avatar
 * is unlocked but not yet seen. Otherwise it hides the image through the material's _Alpha value
 * and stops the walker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WavingAvatar : MonoBehaviour {
	
	public WavingAvatarWalking wavingAvatarWalking;
    public PlayerVisual playerVisual;
	
	Image image;
	Sprite sprite;

	StoreInfo storeInfo;
	
	void OnEnable () {
		image = GetComponent<Image>();
		storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo;
		
		List<AvatarDefinitions.AvatarEnum> unseenAvatars = new List<AvatarDefinitions.AvatarEnum>();
		
		foreach(AvatarStoreInfo info in storeInfo.GetAvatarStoreInfoList())
		{
			if(info.isUnlocked)
			{
				if(info.wasSeen == false)
				{
					unseenAvatars.Add(info.avatarEnum);
				}
			}
		}
		
		if(unseenAvatars.Count == 0)
		{
			image.material.SetFloat("_Alpha", 0);
            wavingAvatarWalking.enabled = false;
		}
		else
		{
            wavingAvatarWalking.enabled = true;
            image.material.SetFloat("_Alpha", 1);
		}
	}
}
