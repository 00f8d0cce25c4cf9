/*
 * Singleton that loads the player's PrefsData on Awake, upgrades it according to its save version,
 * adds entries for store avatars the save lacks, and writes it back. Saves go through Serializer
 * to a string, wrapped in SaveData under the 'SaveData' key. With no save, a default set is built
 * from StoreDB's bundles. When the global flag is set, the unlock-all cheat marks every avatar as
 * bought.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefsDataAdapter : Singleton<PrefsDataAdapter>
{
	public PrefsData prefsData;

	private StoreBuilder storeBuilder;


	void Awake()
	{
		base.Awake();
		LoadInfo();
	}

	public void SaveInfo()
	{
		string data = Serializer.SerializeToString(prefsData);

        SaveData save = new SaveData();
		save.Data = data;
		Prefs.Save("SaveData", save);
	}
		
	public void LoadInfo()
	{
		SaveData save = Prefs.Load<SaveData>("SaveData");

		if (save == null)
		{
			CreateDefault();
		}
		else
		{
			prefsData = GetPrefsData(save);
		}
		TryAddNewAvatars(prefsData);
		SaveInfo();

		if (GlobalSettings.allAvatarsUnlocked)
		{
			CommonMethodsShadowJump.UnlockAllCharacters(prefsData);
			SaveInfo();
		}
    }

	/// <summary>
	/// Moves avatar enum values at or above 45 down by 44, so 45 becomes 1 and 50 becomes 6. If the
	/// selected avatar is one of the moved entries, it is updated to the new value. This runs on
	/// every load of a current-version save, after deserialising.
	/// </summary>
	PrefsData backwardCompatibility(PrefsData prefsData)
	{
		var previousLastAvatarEnumIndexValue = 45;
		var previousAddedEnumCount = 1;
		var delta = previousLastAvatarEnumIndexValue - previousAddedEnumCount;

		List<AvatarStoreInfo> avatarStoreInfoList = prefsData.storeInfo.GetAvatarStoreInfoList();
		for (int i = 0; i < avatarStoreInfoList.Count; ++i)
		{
			if ((int)avatarStoreInfoList[i].avatarEnum >= previousLastAvatarEnumIndexValue)
			{
				var newAvatarEnum = (AvatarDefinitions.AvatarEnum)((int)avatarStoreInfoList[i].avatarEnum - delta);

				if (PlayerPrefsAdapter.SelectedAvatar == avatarStoreInfoList[i].avatarEnum)
				{
					PlayerPrefsAdapter.SelectedAvatar = newAvatarEnum;
				}

				avatarStoreInfoList[i].avatarEnum = newAvatarEnum;
			}
		}

		return prefsData;
	}

    /// <summary>
    /// A fresh SaveData carries the current version. An older save at version 0 is converted from
    /// the V0 model without the remapping step. A save at the current version is deserialised and
    /// then remapped. Any other version, newer or older without a case, is logged and returns null.
    /// </summary>
    public PrefsData GetPrefsData(SaveData save)
    {
        SaveData saveData = new SaveData();
        if (saveData.Version > save.Version)
        {
            switch (save.Version)
            {
                case 0:
                    {
                        PrefsDataV0.PrefsData prefsData_v0 = Serializer.DeserializeFromString<PrefsDataV0.PrefsData>(save.Data);
                        return new PrefsData(prefsData_v0);
                    }
                default:
                    break;

            }

        }
        if (saveData.Version == save.Version)
        {
            PrefsData prefsData = Serializer.DeserializeFromString<PrefsData>(save.Data);
            prefsData = backwardCompatibility(prefsData);
            return prefsData;
        }
        Debug.Log("BAD VERSION!!!");
        return null;
    }

	public void CreateDefault()
	{
		prefsData = new PrefsData();
		prefsData.exploredSections = new List<SectionPrefsInfo>();
		prefsData.usedSections = new List<string>();
		prefsData.TotalCoins = 0;

		prefsData.storeInfo = new StoreInfo();

		StoreDB storeDB = GameObject.FindObjectOfType<StoreDB>();
		storeBuilder = storeDB.gameObject.GetComponent<StoreBuilder>();

		foreach (StoreDB.BundleList bundles in storeDB.GetBundlesList())
		{
			foreach (AvatarDefinitions.AvatarEnum avatarEnum in bundles.Bundle)
			{
				AvatarStoreInfo avatarStoreInfo = CreateDefaultAvatar(avatarEnum);
				prefsData.storeInfo.GetAvatarStoreInfoList().Add(avatarStoreInfo);
			}
		}
	}

	/// <summary>
	/// Adds a default entry only for avatars that have no existing record, so existing purchase
	/// state is kept. Does nothing when no StoreDB is in the scene.
	/// </summary>
	public void TryAddNewAvatars(PrefsData prefsDataToCheck)
	{
		var storeDB = GameObject.FindObjectOfType<StoreDB>();
		if (storeDB == null)
		{
			return;
		}

		StoreDB gameStore = storeDB.GetComponent<StoreDB>();

		foreach (StoreDB.BundleList bundles in gameStore.GetBundlesList())
		{
			foreach (AvatarDefinitions.AvatarEnum avatarEnum in bundles.Bundle)
			{
				if (prefsDataToCheck.storeInfo.GetAvatarStoreInfo(avatarEnum) == null)
				{
					AvatarStoreInfo item = CreateDefaultAvatar(avatarEnum);
					prefsDataToCheck.storeInfo.GetAvatarStoreInfoList().Add(item);
				}
			}
		}
	}

	/// <summary>
	/// Bacteria is the only avatar created as bought; every avatar starts unlocked and unseen.
	/// </summary>
	AvatarStoreInfo CreateDefaultAvatar(AvatarDefinitions.AvatarEnum avatarEnum)
	{
		AvatarStoreInfo avatarStoreInfo = new AvatarStoreInfo();

		if (avatarEnum == AvatarDefinitions.AvatarEnum.Bacteria)
		{
			avatarStoreInfo.avatarEnum = avatarEnum;
			avatarStoreInfo.isBought = true;
			avatarStoreInfo.isUnlocked = true;
			avatarStoreInfo.wasSeen = false;

			return avatarStoreInfo;
		}

		avatarStoreInfo.avatarEnum = avatarEnum;
		avatarStoreInfo.isBought = false;
		avatarStoreInfo.isUnlocked = true;
		avatarStoreInfo.wasSeen = false;

		return avatarStoreInfo;
	}
}
