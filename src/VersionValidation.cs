/*
 * Shows an update notice when this build's version number is below the int stored under
 * appVersion, and otherwise destroys its own object. The OK button opens a store link and quits
 * the application.
 */
using UnityEngine;

public class VersionValidation : MonoBehaviour
{
    [SerializeField]
    private int currentVersionInt;

    [SerializeField]
    private GameObject infoScreen;

    // Use this for initialization
    void Start()
    {
        Validate();
    }

    private void Validate()
    {
        int validVersion = Singleton<GoogleTagManagerPlugin>.Instance.GetInt("appVersion", false);

        if (currentVersionInt < validVersion)
        {
            infoScreen.SetActive(true);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void OnButtonOKClick()
    {
        Application.OpenURL("market://details?id=com.telrenex.tapbuddies.shadowjump");
        Application.Quit();
    }
}
