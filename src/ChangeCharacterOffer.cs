using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After a crash, offers another of the player's characters: taken, it is selected and collects double coins for a
/// number of games (CoinPickup, x2CoinsVisual).
/// </summary>
public class ChangeCharacterOffer : IsReadyAble
{
    [SerializeField] private SpecialOffersManager specialOffersManager;
    [SerializeField] private Text characterText;
    [SerializeField] private int gamesWithMultipleCoins = 3;

    private AvatarDefinitions.AvatarEnum offeredCharacter = AvatarDefinitions.AvatarEnum.None;

    private void OnEnable()
    {
        List<AvatarDefinitions.AvatarEnum> characters = OtherOwnedCharacters();
        offeredCharacter = characters[Random.Range(0, characters.Count)];
        characterText.text = offeredCharacter.ToString();
    }

    public void OnButtonClick()
    {
        // The summary of the run just ended comes first, so it uses up none of the games.
        gameObject.SetActive(false);
        specialOffersManager.Continue();

        PlayerPrefsAdapter.SelectedAvatar = offeredCharacter;
        PlayerPrefsAdapter.X2Character = offeredCharacter;
        PlayerPrefsAdapter.GamesWithMultipleCoins = gamesWithMultipleCoins;
    }

    public override bool IsReady()
    {
        return !GlobalSettings.TurnOffChangeCharacterOffer && PlayerPrefsAdapter.GamesWithMultipleCoins <= 0 && OtherOwnedCharacters().Count > 0;
    }

    public override bool CouldBeShow()
    {
        return IsReady();
    }

    private static List<AvatarDefinitions.AvatarEnum> OtherOwnedCharacters()
    {
        var characters = new List<AvatarDefinitions.AvatarEnum>();
        foreach (AvatarStoreInfo info in Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfoList())
        {
            if (info.isBought && info.avatarEnum != PlayerPrefsAdapter.SelectedAvatar)
            {
                characters.Add(info.avatarEnum);
            }
        }
        return characters;
    }
}
