using UnityEngine;

public class MultiplayerSubMenu : MonoBehaviour {

	[SerializeField] private MultiplayerPopupManager popupManager;
	[SerializeField] private GameObject holder;
	/// <summary>
	/// Records whether the selected avatar passed the rank check on the way into multiplayer, for
	/// use on the way back.
	/// </summary>
	bool wasSavedCharacterInLastModeSwitch = true; //Remember if user has choosen available character or not

	void Start(){
		Refresh ();
	}

	void OnEnable () {
		MultiplayerManager.OnMultiGUImodeChanged += Refresh;
	}

	private void OnDisable(){
		MultiplayerManager.OnMultiGUImodeChanged -= Refresh;
	}

	private void Refresh(){
		holder.SetActive (MultiplayerManager.GUIMultiplayerMode);
	}

	public void ConnectToRandomRoom(){
		popupManager.ShowPopup(MultiplayerPopup.Random);
	}

	public void ConnectToFriend(){
		popupManager.ShowPopup(MultiplayerPopup.Join);
	}

	public void ConnectAndCreateRoomForFriend(){
		popupManager.ShowPopup(MultiplayerPopup.Invite);
	}

	public void ToogleActive (){
		AvatarDefinitions.AvatarEnum characterToEmploy = AvatarDefinitions.AvatarEnum.Bacteria; // This is just for Architechs that have won much, are not available in GachaBox, but can be used in single by avoiding standard character switch
		bool shouldChangeCharacter = false; // It is important only to know in which way is the player switching into multiplayer mode and change
		if(MultiplayerManager.GUIMultiplayerMode == false){
			int bundleOfChoosenAvatar = Singleton<StoreDB>.Instance.GetBundleNumber (PlayerPrefsAdapter.SelectedAvatar);
			int indexOfChoosenAvatarInBundle = Singleton<StoreDB>.Instance.GetCharacterIndexInBundle (PlayerPrefsAdapter.SelectedAvatar);
			// The avatar counts as unlocked when its bundle is below RankLevel, or in that bundle
			// with an index below Rank. With RankLevel 2 and Rank 3, all of bundle 0 and indices 0
			// to 2 of bundle 1 pass.
			if (bundleOfChoosenAvatar+1 < CustomPrefs.RankLevel || (bundleOfChoosenAvatar+1 == CustomPrefs.RankLevel && indexOfChoosenAvatarInBundle+1 <= CustomPrefs.Rank)) {
				characterToEmploy = PlayerPrefsAdapter.SelectedAvatar;
				shouldChangeCharacter = true;
				wasSavedCharacterInLastModeSwitch = true;
			} else {
				wasSavedCharacterInLastModeSwitch = false;
			}
		} else if (wasSavedCharacterInLastModeSwitch){
			characterToEmploy = PlayerPrefsAdapter.SelectedAvatar;
			shouldChangeCharacter = true;
		}
		// The mode flips before the avatar is set, so OnMultiGUImodeChanged listeners still see
		// the previous selection.
		MultiplayerManager.GUIMultiplayerMode = !MultiplayerManager.GUIMultiplayerMode;
		if (shouldChangeCharacter)
			PlayerPrefsAdapter.SelectedAvatar = characterToEmploy;
	}
}
