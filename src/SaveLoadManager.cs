/*
 * Syncs player progress with three cloud save slots: custom prefs, version-wrapped prefs data, and
 * an old prefs backup string. Authentication schedules a load, and resets local progress if a
 * different account signs in. Conflicts go through ConflictResolver and loaded slots through
 * OnSaveSuccessfullyLoaded; both keep the better data and merge in locally bought avatars. A
 * countdown blocks saving for some seconds around loads so that stale local data does not
 * overwrite the cloud. Listeners hear of replaced data through OnNewSaveLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveLoadManager : Singleton<SaveLoadManager>
{
	private void Awake()
	{
		base.Awake();
		RankingCloudAdapter.OnAuthenticationChanged += delegate(bool isAuthenticated)
		{
			if (isAuthenticated)
			{
				// isLoadingBlocked lets only the first authentication in this branch schedule a
				// load, one second later and by method name.
				if (!this.isLoadingBlocked)
				{
					base.Invoke("StartLoadingGameSave", 1f);
					this.isLoadingBlocked = true;
				}
				string playerAccount = PlayerPrefsAdapter.PlayerAccount;
				string playerId = Singleton<RankingCloudAdapter>.Instance.p_rankingInstance.p_playerId;
				// A non-empty stored account that differs from the signed-in id means another
				// player: local progress returns to defaults, distances and ranks go to zero, and
				// that player's save is loaded.
				if (!playerAccount.Equals(string.Empty) && playerId != playerAccount)
				{
					PlayerPrefsAdapter.PlayerAccount = playerId;
					this.OnDifferentPlayerLoggingIn();
					Debug.Log("playerConflict");
					PlayerPrefsAdapter.TotalDistance = 0;
					PlayerPrefsAdapter.RecordDistance = 0;
					PlayerPrefsAdapter.RecordDistanceRank = 0;
					PlayerPrefsAdapter.TotalDistanceRank = 0;
					base.Invoke("StartLoadingGameSave", 1f);
				}
				else if (this.saveOnAuthenticationChange)
				{
					this.Save();
					this.saveOnAuthenticationChange = false;
				}
				// On the first sign-in the account id is only recorded.
				if (playerAccount.Equals(string.Empty))
				{
					PlayerPrefsAdapter.PlayerAccount = playerId;
				}
			}
		};
		RankingCloudAdapter.OnSaveSuccessfullyLoaded += this.OnSaveSuccessfullyLoaded;
	}

	private void Update()
	{
		// Counts down the block set by CantSaveForSeconds and clears cantSave at zero.
		this.timer -= Time.deltaTime;
		if (this.timer <= 0f)
		{
			this.timer = 0f;
			this.cantSave = false;
		}
	}

	public void StartLoadingGameSave()
	{
		ISavedGames saveGameInstance = Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance;
		if (saveGameInstance.p_IsAuthenticated)
		{
			// Saving stays blocked for 8 seconds while the slots load, so a save cannot race the
			// incoming data.
			this.CantSaveForSeconds(8f);
			saveGameInstance.StartLoadingSavedGames(new ConflictResolver(this.ConflictResolver));
		}
	}

	public void SaveAfterAd()
	{
		this.saveOnAuthenticationChange = true;
	}

	public void Save()
	{
		if (Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance.p_IsAuthenticated)
		{
			// The save runs at the end of the frame, so cantSave is checked then and not when Save
			// is called.
			base.StartCoroutine(this.SaveGameInNextFrame());
		}
	}

	private IEnumerator SaveGameInNextFrame()
	{
		yield return new WaitForEndOfFrame();
		this.PrepareDataAndSave();
		yield break;
	}

	public void PrepareDataAndSave()
	{
		if (!this.cantSave)
		{
			if (Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance.p_IsAuthenticated)
			{
				// All three slots are written one after another, each only while authenticated and
				// unblocked.
				Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance.SaveGame(SaveLoadManager.customPrefsSlotName, CustomPrefs.GetCustomPrefsPlugin().GetDataForCloud());
				PrefsData localSaveData = this.GetLocalSaveData();
				// The slot holds nested serialization: prefs data to a string, wrapped in SaveData
				// with its default Version 1, then serialized again.
				string newData = Serializer.SerializeToString<PrefsData>(localSaveData);
				SaveData saveData = new SaveData();
				saveData.Data = newData;
				string saveDataXml = Serializer.SerializeToString<SaveData>(saveData);
				Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance.SaveGame(SaveLoadManager.newPrefsDataSlotName, saveDataXml);
				Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance.SaveGame(SaveLoadManager.oldPrefsDataSlotName, PlayerPrefsAdapter.OldPrefsBackup);
			}
		}
	}

	private int GetByteSum(byte[] array)
	{
		int sum = 0;
		foreach (byte b in array)
		{
			sum += b;
		}
		return sum;
	}

	public void OnSaveSuccessfullyLoaded(string saveName)
	{
		// Every loaded slot restarts the block at 5 seconds, so the last load decides when saving
		// resumes.
		this.CantSaveForSeconds(5f);
		ISavedGames saveGameInstance = Singleton<RankingCloudAdapter>.Instance.p_saveGameInstance;
		string text = saveGameInstance.p_loadedGamestates[saveName];
		// A null entry returns early, which also skips notification and removal of the entry.
		if (text == null)
		{
			return;
		}
		// The old slot counts only when it is non-empty; it is kept as the local backup and also
		// merged like the new slot.
		if (saveName == SaveLoadManager.oldPrefsDataSlotName && text.Length > 0)
		{
			PlayerPrefsAdapter.OldPrefsBackup = text;
			this.LoadIfBetter(text);
		}
		if (saveName == SaveLoadManager.newPrefsDataSlotName)
		{
			this.LoadIfBetter(text);
		}
		if (saveName == SaveLoadManager.customPrefsSlotName)
		{
			CustomPrefsPlugin customPrefsPlugin = CustomPrefs.GetCustomPrefsPlugin();
			// Custom prefs are replaced only when the cloud copy ranks at least as high, since
			// ties favour the first argument.
			if (this.IsFirstBetter(text, customPrefsPlugin.GetDataForCloud()))
			{
				CustomPrefs.GetCustomPrefsPlugin().SetDataFromCloud(text);
			}
		}
		this.NewDataLoaded();
		saveGameInstance.p_loadedGamestates.Remove(saveName);
	}

	public GP_Snapshot ConflictResolver(GP_Snapshot snapCloudData, GP_Snapshot snapLocalData)
	{
		// For the old slot the longer string wins, and equal length keeps the local one.
		if (snapCloudData.meta.Title == SaveLoadManager.oldPrefsDataSlotName)
		{
			return (snapCloudData.stringData.Length <= snapLocalData.stringData.Length) ? snapLocalData : snapCloudData;
		}
		if (snapCloudData.meta.Title == SaveLoadManager.newPrefsDataSlotName)
		{
			SaveData firstSave = Serializer.DeserializeFromString<SaveData>(snapCloudData.stringData);
			SaveData localSave = Serializer.DeserializeFromString<SaveData>(snapLocalData.stringData);
			SaveLoadManager.SavesData data = this.getData(localSave, firstSave);
			// A cloud save of a newer version than this game reads leaves both null: the cloud copy stays
			// and the local data is kept.
			if (data.cloud == null)
			{
				return snapCloudData;
			}
			Singleton<PrefsDataAdapter>.Instance.TryAddNewAvatars(data.cloud);
			// Ties in GetBestSave keep the local data, then avatars bought in the live prefs are
			// merged in. Because the merge returns its base object, the reference test below
			// selects the snapshot that matches the pick.
			PrefsData bestSave = this.GetBestSave(data.local, data.cloud);
			bestSave = this.mergeBoughtCharacters(bestSave, this.GetLocalSaveData());
			Singleton<PrefsDataAdapter>.Instance.prefsData = bestSave;
			this.NewDataLoaded();
			return (bestSave != data.cloud) ? snapLocalData : snapCloudData;
		}
		if (snapCloudData.meta.Title == SaveLoadManager.customPrefsSlotName)
		{
			// For custom prefs the cloud copy wins when it ranks at least as high as the local
			// copy.
			return (!this.IsFirstBetter(snapCloudData.stringData, snapLocalData.stringData)) ? snapLocalData : snapCloudData;
		}
		Debug.LogError("NotHandledCase in ConflictResolver");
		return snapCloudData;
	}

	public void OnDifferentPlayerLoggingIn()
	{
		Singleton<PrefsDataAdapter>.Instance.CreateDefault();
		this.NewDataLoaded();
	}

	/// <summary>
	/// Parses a loaded slot and compares it with the live prefs; ties keep the loaded data, and
	/// live purchases are merged in before it replaces the live prefs.
	/// </summary>
	private void LoadIfBetter(string data)
	{
		SaveData firstSave = Serializer.DeserializeFromString<SaveData>(data);
		PrefsData bestSave = Singleton<PrefsDataAdapter>.Instance.GetPrefsData(firstSave);
		// A save of a newer version than this game reads is left alone.
		if (bestSave == null)
		{
			return;
		}
		Singleton<PrefsDataAdapter>.Instance.TryAddNewAvatars(bestSave);
		bestSave = this.GetBestSave(bestSave, this.GetLocalSaveData());
		bestSave = this.mergeBoughtCharacters(bestSave, this.GetLocalSaveData());
		Singleton<PrefsDataAdapter>.Instance.prefsData = bestSave;
	}

	private SaveLoadManager.SavesData getData(SaveData localSave, SaveData cloudSave)
	{
		SaveLoadManager.Version version = this.checkVersion(localSave, cloudSave);
		SaveLoadManager.SavesData result = new SaveLoadManager.SavesData();
		// A cloud save newer than local leaves both fields null; ConflictResolver keeps the cloud copy then.
		if (version != SaveLoadManager.Version.newest)
		{
			if (version != SaveLoadManager.Version.theSame)
			{
				if (version == SaveLoadManager.Version.older)
				{
					UnityEngine.Debug.Log("BAD VERSION !!");
				}
			}
			else
			{
				result.local = Singleton<PrefsDataAdapter>.Instance.GetPrefsData(localSave);
				result.cloud = Singleton<PrefsDataAdapter>.Instance.GetPrefsData(cloudSave);
			}
		}
		else
		{
			result.local = Singleton<PrefsDataAdapter>.Instance.GetPrefsData(localSave);
			result.cloud = Singleton<PrefsDataAdapter>.Instance.GetPrefsData(cloudSave);
		}
		return result;
	}

	private SaveLoadManager.Version checkVersion(SaveData localSave, SaveData cloudSave)
	{
		if (localSave.Version > cloudSave.Version)
		{
			return SaveLoadManager.Version.newest;
		}
		if (localSave.Version == cloudSave.Version)
		{
			return SaveLoadManager.Version.theSame;
		}
		return SaveLoadManager.Version.older;
	}

	private void NewDataLoaded()
	{
		if (SaveLoadManager.OnNewSaveLoaded != null)
		{
			SaveLoadManager.OnNewSaveLoaded();
		}
	}

	/// <summary>
	/// Loads each string into the live plugin in turn to read its rank values, then restores the
	/// saved dictionary so live prefs stay unchanged. The comparison runs level, then rank, then
	/// points, and full ties return true. For example, level 3 against 3 with rank 2 against 1
	/// returns true.
	/// </summary>
	private bool IsFirstBetter(string firstSaveString, string secondSaveString)
	{
		CustomPrefsPlugin customPrefsPlugin = CustomPrefs.GetCustomPrefsPlugin();
		Dictionary<string, object> dictionary = customPrefsPlugin.GetDictionary();
		customPrefsPlugin.SetDataFromCloud(firstSaveString);
		int firstRankLevel = CustomPrefs.RankLevel;
		int firstRank = CustomPrefs.Rank;
		int firstRankPoints = CustomPrefs.RankPoints;
		customPrefsPlugin.SetDataFromCloud(secondSaveString);
		int secondRankLevel = CustomPrefs.RankLevel;
		int secondRank = CustomPrefs.Rank;
		int secondRankPoints = CustomPrefs.RankPoints;
		customPrefsPlugin.SetDictionary(dictionary);
		if (firstRankLevel > secondRankLevel)
		{
			return true;
		}
		if (firstRankLevel < secondRankLevel)
		{
			return false;
		}
		if (firstRank > secondRank)
		{
			return true;
		}
		if (firstRank < secondRank)
		{
			return false;
		}
		return firstRankPoints >= secondRankPoints;
	}

	private PrefsData GetBestSave(PrefsData firstSave, PrefsData secondSave)
	{
		PrefsData result;
		if (this.IsBetterSave(firstSave, secondSave))
		{
			result = firstSave;
		}
		else
		{
			result = secondSave;
		}
		return result;
	}

	/// <summary>
	/// Compares the count of bought avatars, then total coins, then explored sections, and ties on
	/// all three favour analyzed. For example, with 5 bought on each side and 120 coins against 80,
	/// analyzed wins.
	/// </summary>
	private bool IsBetterSave(PrefsData analyzed, PrefsData reference)
	{
		List<AvatarStoreInfo> analyzedAvatars = analyzed.storeInfo.GetAvatarStoreInfoList();
		List<AvatarStoreInfo> referenceAvatars = reference.storeInfo.GetAvatarStoreInfoList();
		int analyzedBought = 0;
		int referenceBought = 0;
		for (int i = 0; i < analyzedAvatars.Count; i++)
		{
			if (analyzedAvatars[i].isBought)
			{
				analyzedBought++;
			}
		}
		for (int j = 0; j < referenceAvatars.Count; j++)
		{
			if (referenceAvatars[j].isBought)
			{
				referenceBought++;
			}
		}
		if (analyzedBought != referenceBought)
		{
			return analyzedBought > referenceBought;
		}
		int analyzedCoins = analyzed.TotalCoins;
		int referenceCoins = reference.TotalCoins;
		if (analyzedCoins != referenceCoins)
		{
			return analyzedCoins > referenceCoins;
		}
		int analyzedExplored = analyzed.exploredSections.Count;
		int referenceExplored = reference.exploredSections.Count;
		return analyzedExplored == referenceExplored || analyzedExplored > referenceExplored;
	}

	public PrefsData GetLocalSaveData()
	{
		return Singleton<PrefsDataAdapter>.Instance.prefsData;
	}

	/// <summary>
	/// ORs each bought flag from toAdd into the matching avatar of baseData in place. Avatars
	/// absent from baseData are skipped.
	/// </summary>
	private PrefsData mergeBoughtCharacters(PrefsData baseData, PrefsData toAdd)
	{
		foreach (AvatarStoreInfo avatarStoreInfo in toAdd.storeInfo.GetAvatarStoreInfoList())
		{
			AvatarStoreInfo baseAvatarStoreInfo = baseData.storeInfo.GetAvatarStoreInfo(avatarStoreInfo.avatarEnum);
			if (baseAvatarStoreInfo != null)
			{
				baseAvatarStoreInfo.isBought |= toAdd.storeInfo.GetAvatarStoreInfo(avatarStoreInfo.avatarEnum).isBought;
			}
		}
		return baseData;
	}

	public void ClearCloud()
	{
	}

	/// <summary>
	/// The block is overwritten, not extended: an 8 second block followed two seconds later by a 5
	/// second call ends at 7 seconds.
	/// </summary>
	private void CantSaveForSeconds(float secondsToWait)
	{
		this.timer = secondsToWait;
		this.cantSave = true;
	}

	private string SAVE_DELIMITER = "ASD:::;;:ASD";

	private const string oldPrefsDataSlotName = "SaveGame";

	private const string newPrefsDataSlotName = "NEW_PREFS_DATA";

	private const string customPrefsSlotName = "CUSTOM_PREFS_DATA_SLOT";

	[SerializeField]
	private SeltaTec.AdFacade adFacade;

	private bool saveOnAuthenticationChange;

	private bool isLoadingBlocked;

	/// <summary>
	/// Starts as an empty delegate, so subscribers can be added without a null check.
	/// </summary>
	public static Action OnNewSaveLoaded = delegate()
	{
	};

	private float timer;

	private bool cantSave;

	/// <summary>
	/// Names the local version relative to the cloud one: newest means the local version is higher.
	/// </summary>
	public enum Version
	{
		newest,
		theSame,
		older
	}

	/// <summary>
	/// Holds the parsed local and cloud prefs for one conflict; both stay null when the cloud
	/// version is higher.
	/// </summary>
	private class SavesData
	{
		public PrefsData local;

		public PrefsData cloud;
	}
}
