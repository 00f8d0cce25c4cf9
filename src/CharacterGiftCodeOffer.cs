/*
 * Runs the panel that shows a gift code next to a rendered character icon and shares both to
 * Android. SetCharacter activates the panel and renders the icon either at once or, if the
 * component is still not active and enabled, on a later Update through setCharacterWhenActive.
 * Each render asks characterIconCreator to prepare content, waits for end of frame so it is drawn,
 * and then reads back a sprite or texture. ShowOffer must store the code before sharing, because
 * the share path upper-cases it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharacterGiftCodeOffer : MonoBehaviour
{
    private const string JUMP_BUDDIES_TITLE = "Jump Buddies";

    [SerializeField] private CharacterGiftingManager characterGiftManager;
    [SerializeField] private SeltaTec.AdFacade adFacade;
    [SerializeField] private Text codeText;
    [SerializeField] private GameObject shareButton;
    [SerializeField] private Image characterImage;
    [SerializeField] private CharacterIconCreator characterIconCreator;

    /// <summary>
    /// Gift code set by ShowOffer and used in the shared image and text. It stays null until
    /// ShowOffer runs.
    /// </summary>
    private string code;
    private AvatarDefinitions.AvatarEnum avatar;
    private bool setCharacterWhenActive = false;

    private void Awake ()
    {
    }

    /// <summary>
    /// Drops whatever the icon creator has prepared whenever the panel is hidden, so the next
    /// render starts from nothing.
    /// </summary>
    private void OnDisable ()
    {
        characterIconCreator.Clear();
    }

    public void Restart()
    {
        // Resets the avatar to None so a later share cannot reuse the previous character.
        avatar = AvatarDefinitions.AvatarEnum.None;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // While the flag stays set, each frame starts another WaitForRenderAndCreate. The flag is
        // cleared only after that coroutine's end-of-frame wait.
        if (setCharacterWhenActive)
        {
            StartCoroutine(WaitForRenderAndCreate());
        }
    }

    public void ShowOffer(string code)
    {
        this.code = code;
        codeText.text = code + "";
    }

    public void SetCharacter(AvatarDefinitions.AvatarEnum requestedAvatar)
    {
        avatar = requestedAvatar;

        gameObject.SetActive (true);
        // isActiveAndEnabled can still be false after SetActive(true), for example when a parent
        // is inactive. The icon creator is then switched on and the render is deferred to Update.
        if (isActiveAndEnabled)
        {
            StartCoroutine(WaitForRenderAndCreate());
        }
        else
        {
            characterIconCreator.gameObject.SetActive(true);
            setCharacterWhenActive = true;
        }
    }

    private IEnumerator WaitForRenderAndCreate()
    {
        // A fully transparent background, so the sprite overlays the panel. Sharing uses white
        // instead.
        Color backgroundColor = new Color(0, 0, 0, 0);
        characterIconCreator.PrepareContent(avatar, string.Empty, backgroundColor);
        // Prepared content is read back only after the frame has rendered it.
        yield return new WaitForEndOfFrame();
        setCharacterWhenActive = false;
        characterImage.sprite = characterIconCreator.PrepareSprite();
    }

    public void OnShareClick()
    {
        characterIconCreator.gameObject.SetActive(true);
        StartCoroutine(WaitForRenderAndShare());
    }

    private IEnumerator WaitForRenderAndShare()
    {
        // The shared image carries the upper-cased code as its label, unlike the on-screen sprite,
        // which gets an empty string.
        characterIconCreator.PrepareContent(avatar, code.ToUpper(), Color.white);
        yield return new WaitForEndOfFrame();
        PrepareAndShare();
    }

    private void PrepareAndShare()
    {
        // The enum is concatenated, so its name appears in the text. For example, an avatar Frog
        // with code "ab12" gives "Frog from Jump Buddies…Buddy code : AB12".
        string shareText = avatar + " from Jump Buddies is looking for a new home.\n" + "Buddy code : " + code.ToUpper();
        Texture2D characterTexture = characterIconCreator.PrepareTexture();
        AndroidSocialGate.StartShareIntent(JUMP_BUDDIES_TITLE, shareText, characterTexture, string.Empty);
    }

    public void OnCloseClick()
    {
        // Closing goes through the gifting manager rather than hiding this panel directly.
        characterGiftManager.Restart();
    }
}
