/*
 * Shows a tutorial prompt that points the player toward the Monkey avatar, and removes itself once
 * Monkey is bought. CheckGift loads the prompt prefab from Resources and parents it under holder,
 * but only when all four of its conditions hold: Monkey is still locked, at least two characters
 * are bought, the GUI is not in multiplayer mode, and Block has not been called since the last
 * check. CheckTutorial and Deactivate hide the holder and destroy the spawned prompt.
 */
using static AvatarDefinitions;
using UnityEngine;

public class GiftingTutorial : MonoBehaviour
{
    [SerializeField] GameObject holder;
    [SerializeField] GameObject button;

    GameObject tutorial;

    private bool couldBeShowInNextEnable = true;

    public void CheckGift()
    {
        var storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo;
        var boughtCharacter = storeInfo.GetBoughtCharacterCount();
        var monkeyIsUnlock =  storeInfo.GetAvatarStoreInfoList().Find(x => x.avatarEnum == AvatarEnum.Monkey).isBought;


        if (!monkeyIsUnlock && boughtCharacter >= 2 && couldBeShowInNextEnable && !MultiplayerManager.GUIMultiplayerMode)
        {
            tutorial = Instantiate(Resources.Load("GiftingTutorialHolder")) as GameObject;
            tutorial.transform.SetParent(holder.transform);
            tutorial.transform.localScale = new Vector3(1, 1, 1);
            tutorial.transform.localPosition = new Vector3(0, 0, 0);
            tutorial.SetActive(true);
            holder.SetActive(true);
            // Moving this object and then the button to the last sibling draws them above the
            // other UI children, with the button on top.
            transform.SetAsLastSibling();
            button.transform.SetAsLastSibling();
        }

        // Block suppresses only one CheckGift, because the flag is reset here whether or not the
        // prompt appeared.
        couldBeShowInNextEnable = true; 
    }

    void Update()
    {
        var storeInfo = Singleton<PrefsDataAdapter>.Instance.prefsData.storeInfo;

        if (storeInfo.GetAvatarStoreInfoList().Find(x => x.avatarEnum == AvatarEnum.Monkey).isBought)
        {
            // This is checked every frame, and once Monkey is bought this object is destroyed.
            Destroy(gameObject);
        }
    }

    public bool IsActive()
    {
        return holder.activeSelf;
    }

    public void Block()
    {
        couldBeShowInNextEnable = false;
    }

    public bool CheckTutorial(string text)
    {
        // The text is compared case-insensitively with the enum name, so "monkey" matches. Any
        // other text, or a hidden holder, returns false and changes nothing.
        if (text.ToLower() == AvatarEnum.Monkey.ToString().ToLower())
        {
            if (holder.activeSelf)
            {
                Deactivate();
                return true;
            }
        }

        return false;
    }

    public void Deactivate()
    {
        holder.SetActive(false);
        if (tutorial != null)
            Destroy(tutorial);
    }
}
