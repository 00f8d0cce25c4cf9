/*
 * Shows the claim button only while the sibling input field holds exactly
 * GiftDataParse.CODE_LENGTH characters, and clears the field every time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimCharacterButtonActivator : MonoBehaviour
{
    [SerializeField] private Button button;
    
    private InputField inputField;

    private void OnEnable()
    {
        Restart();
    }

    private void Restart()
    {
        // Looked up on each enable. An InputField must sit on this same GameObject or the next
        // line throws.
        inputField = GetComponent<InputField>();

        button.gameObject.SetActive(false);
        inputField.text = string.Empty;
    }

    private void Update()
    {
        // Length is checked every frame, so deleting one character hides the button again at once.
        if (inputField.text.Length == GiftDataParse.CODE_LENGTH)
        {
            button.gameObject.SetActive(true);
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }
}
