/*
 * Shows a coin count and hides the continue button while the popup is up; disabling the popup
 * brings the button back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOffersPopup : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private GameObject continueButton;

    public int CoinsNumber
    {
        set
        {
            text.text = value.ToString();
        }
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        continueButton.SetActive(false);
    }

    private void OnDisable()
    {
        continueButton.SetActive(true);
    }
}
