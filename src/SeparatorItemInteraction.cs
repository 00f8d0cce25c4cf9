/*
 * Controls a bundle separator in the store list: its two-digit number label and whether it shows
 * the locked or unlocked look, which is mirrored in isUnLock.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeparatorItemInteraction : MonoBehaviour
{
    public Text boundleNumber;
    public GameObject locked;
    public GameObject unLock;

    public GameObject boundleNumberLock;

    public bool isUnLock;
    public string separatorName;

    public void SetParameters(int boundleNumber)
    {
        // Single digits are padded: 7 shows "07" and 12 shows "12", while separatorName keeps the
        // unpadded "7".
        this.boundleNumber.text = (boundleNumber >= 10) ? (boundleNumber.ToString()) : ("0" + boundleNumber);
        separatorName = boundleNumber.ToString();
    }


    public void SeparatorMakeActive()
    {
        isUnLock = true;
        locked.SetActive(false);
        unLock.SetActive(true);
        boundleNumberLock.SetActive(false);
    }

    public void Activity(bool isActive)
    {
        if (isActive)
        {
            IsActive();
        }
        else
        {
            IsUnActive();
        }
    }


    /// <summary>
    /// Unlike SeparatorMakeActive, this leaves the current state of unLock unchanged.
    /// </summary>
    public void IsActive()
    {
        locked.SetActive(false);
        isUnLock = true;
        boundleNumberLock.SetActive(false);
    }

    public void IsUnActive()
    {
        locked.SetActive(true);
        unLock.SetActive(false);
        isUnLock = false;
        boundleNumberLock.SetActive(true);
    }
}
