/*
 * Shows one of four gift-redemption error panels inside a shared container, with an optional
 * character image for the duplicate case. Each Show method opens the container and one child.
 * Restart, also used by the close button, hides the container and all four children and clears the
 * image. Without Restart, a second error would stay visible beside the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterGiftErrors : MonoBehaviour
{
    [SerializeField] private GameObject connectionError;
    [SerializeField] private GameObject alreadyUsed;
    [SerializeField] private GameObject invalidCode;
    [SerializeField] private GameObject alreadyHaveThisCharacter;
	[SerializeField] private Image characterImage;

    [SerializeField] private CharacterGiftingManager characterGiftManager;

    public void Restart()
    {
        gameObject.SetActive(false);
        connectionError.SetActive(false);
        alreadyUsed.SetActive(false);
        invalidCode.SetActive(false);
        alreadyHaveThisCharacter.SetActive(false);
        characterImage.sprite = null;
    }

    public void ShowDuplicatedCharacterError(Sprite avatarSprite)
    {
		// The sprite is assigned before activation so the panel never appears with an empty or old
		// image.
		characterImage.sprite = avatarSprite;
        ActivateErrorScreen(alreadyHaveThisCharacter);
    }

    public void ShowError(HttpRequest.RequestError errorType)
    {
        // Every request error type maps to the same connection panel; errorType is not inspected.
        ActivateErrorScreen(connectionError);
    }

    public void ShowError(GiftProtocol.CodeUsedStatus errorType)
    {
        switch (errorType)
        {
            // NOT_APPLICABLE and UNLOCKED are not errors here and open no panel. Any value not
            // listed also opens nothing.
            case GiftProtocol.CodeUsedStatus.NOT_APPLICABLE:
                break;
            case GiftProtocol.CodeUsedStatus.UNLOCKED:
                break;
            case GiftProtocol.CodeUsedStatus.ALREADY_USED:
                ActivateErrorScreen(alreadyUsed);
                break;
            case GiftProtocol.CodeUsedStatus.BAD_CODE:
                ActivateErrorScreen(invalidCode);
                break;
        }
    }

    private void ActivateErrorScreen(GameObject error)
    {
        // The container is enabled along with the child, since a child alone stays invisible under
        // an inactive parent.
        gameObject.SetActive(true);
        error.SetActive(true);
    }

    public void OnCloseClick()
    {
        Restart();
    }
}
