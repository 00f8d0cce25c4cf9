using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift codes for characters: a duplicate won in the prize machine becomes a code for a friend, and a friend's code
/// typed in the gifting panel unlocks its character.
/// </summary>
public class CharacterGiftingManager : MonoBehaviour
{
    [SerializeField] private GiftProtocol giftProtocol;
    [SerializeField] private CharacterGiftCodeOffer characterGiftCodeOffer;
    [SerializeField] private CharacterGiftErrors characterGiftErrors;
    [SerializeField] private InputField codeInputField;
    [SerializeField] private StoreManager storeManager;

    private AvatarDefinitions.AvatarEnum requestedAvatar = AvatarDefinitions.AvatarEnum.None;
    private bool isResponseReceived = false;
    private bool showWhenReceived = false;
    private GiftProtocol.GiftResponse lastResponse;

    private AvatarDefinitions.AvatarEnum claimedAvatar = AvatarDefinitions.AvatarEnum.None;

    private void Awake()
    {
        giftProtocol.OnObtainCodeResponse += OnObtainCodeResponse;
        giftProtocol.OnUseCodeResponse += OnUseCodeResponse;
    }

    /// <summary>
    /// The gifting panel opens with the shop: the gifting tip may show.
    /// </summary>
    private void OnEnable()
    {
        if (storeManager.giftingTutorial != null)
        {
            storeManager.giftingTutorial.CheckGift();
        }
    }

    /// <summary>
    /// The gifting tip asks for a character's name in the code field: typed there, it gives that character as a claim does.
    /// </summary>
    private void Update()
    {
        if (storeManager.giftingTutorial != null && storeManager.giftingTutorial.CheckTutorial(codeInputField.text))
        {
            storeManager.OnBoughtAvatar(AvatarDefinitions.AvatarEnum.Monkey);
        }
    }

    public void SendRequestForCode(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        requestedAvatar = avatarEnum;
        isResponseReceived = false;
        showWhenReceived = false;

        giftProtocol.ObtainCodeRequest(avatarEnum);
    }

    /// <summary>
    /// Shows the code with its character, or the error, once the answer is in. Unless onlyIfReceived, an answer still
    /// on its way is shown when it comes.
    /// </summary>
    public void ShowLastRequestedCode(bool onlyIfReceived)
    {
        if (requestedAvatar == AvatarDefinitions.AvatarEnum.None)
        {
            return;
        }

        if (isResponseReceived)
        {
            ShowResponse();
        }
        else if (!onlyIfReceived)
        {
            showWhenReceived = true;
        }
    }

    public void Restart()
    {
        requestedAvatar = AvatarDefinitions.AvatarEnum.None;
        isResponseReceived = false;
        showWhenReceived = false;

        characterGiftCodeOffer.Restart();
        characterGiftErrors.Restart();
    }

    private void OnObtainCodeResponse(GiftProtocol.GiftResponse response)
    {
        // A request forgotten by Restart shows nothing.
        if (requestedAvatar == AvatarDefinitions.AvatarEnum.None)
        {
            return;
        }

        lastResponse = response;
        isResponseReceived = true;

        if (showWhenReceived)
        {
            ShowResponse();
        }
    }

    private void ShowResponse()
    {
        showWhenReceived = false;

        if (lastResponse.m_isSuccess)
        {
            characterGiftCodeOffer.SetCharacter(requestedAvatar);
            characterGiftCodeOffer.ShowOffer(lastResponse.m_giftCode);
        }
        else
        {
            characterGiftErrors.ShowError(lastResponse.m_errorType);
        }
    }

    /// <summary>
    /// The claim button, shown by ClaimCharacterButtonActivator for an 8-letter code.
    /// </summary>
    public void OnClaimClick()
    {
        // One claim at a time: the answer unlocks the character asked for.
        if (claimedAvatar != AvatarDefinitions.AvatarEnum.None)
        {
            return;
        }

        // Codes are lower case; the shared text shows them in upper case.
        string code = codeInputField.text.ToLower();

        AvatarDefinitions.AvatarEnum avatarEnum = giftProtocol.GetAvatarFromCode(code);

        if (avatarEnum == AvatarDefinitions.AvatarEnum.None)
        {
            characterGiftErrors.ShowError(GiftProtocol.CodeUsedStatus.BAD_CODE);
            return;
        }

        if (Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo.GetAvatarStoreInfo(avatarEnum).isBought)
        {
            ShowDuplicatedCharacterError(avatarEnum);
            return;
        }

        claimedAvatar = avatarEnum;
        giftProtocol.UseCodeRequest(code);
    }

    private void OnUseCodeResponse(GiftProtocol.GiftResponse response)
    {
        AvatarDefinitions.AvatarEnum avatarEnum = claimedAvatar;
        claimedAvatar = AvatarDefinitions.AvatarEnum.None;

        if (!response.m_isSuccess)
        {
            characterGiftErrors.ShowError(response.m_errorType);
        }
        else if (response.m_codeUsedStatus == GiftProtocol.CodeUsedStatus.UNLOCKED)
        {
            if (!storeManager.OnBoughtAvatar(avatarEnum))
            {
                ShowDuplicatedCharacterError(avatarEnum);
            }
        }
        else
        {
            characterGiftErrors.ShowError(response.m_codeUsedStatus);
        }
    }

    private void ShowDuplicatedCharacterError(AvatarDefinitions.AvatarEnum avatarEnum)
    {
        characterGiftErrors.ShowDuplicatedCharacterError(Singleton<StoreDB>.Instance.GetStoreItem(avatarEnum).icon);
    }
}
