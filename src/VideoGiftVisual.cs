/*
 * Displays a coin amount as text on the assigned label.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoGiftVisual : MonoBehaviour
{
    public Text ammountText;

    public void SetCoinAmmount(int ammount)
    {
        ammountText.text = ammount.ToString();
    }
}
