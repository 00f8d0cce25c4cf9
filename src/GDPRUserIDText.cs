/*
 * Shows the stored user ID on a Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GDPRUserIDText : MonoBehaviour
{
    void Start()
    {
        Text text = GetComponent<Text>();

        // When no ID is stored, only the "USER ID: " prefix shows.
        text.text = "USER ID: " + GDPRManager.GDPRUserID;
    }
}
