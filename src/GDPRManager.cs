/*
 * Runs the consent screen. Consent and the user ID live in PlayerPrefs behind static properties
 * that other scripts read directly. On start it shows the ID, or hides its parent when there is
 * none, and skips straight to levelName if consent was already stored.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class GDPRManager : MonoBehaviour 
{
    /// <summary>
    /// Stored as 0 or 1; Convert.ToBoolean treats any nonzero int as true, and a missing key reads
    /// as false.
    /// </summary>
    public static bool WasGDPRAccepted { get { return Convert.ToBoolean(PlayerPrefs.GetInt("WasGDPRAccepted", 0)); } set { PlayerPrefs.SetInt("WasGDPRAccepted", value == true ? 1 : 0); } }
    public static string GDPRUserID { get { return PlayerPrefs.GetString("GDPRUserID", string.Empty); } set { PlayerPrefs.SetString("GDPRUserID", value); } }

    private const int ID_LENGTH = 10;
    public const string PrivacyUrl = "http://www.studio.example/privacy-policy";
    public const string TosUrl = "http://www.studio.example/terms-of-service";

    [SerializeField] private GameObject defaultGameSplash;
    [SerializeField] private Text userId;

    [SerializeField] private string levelName;

    /// <summary>
    /// Builds a 10-character ID from the 26 uppercase letters and 10 digits, each character drawn
    /// separately, and overwrites any stored ID.
    /// </summary>
    public static void GenerateGDPRUserID()
    {
        System.Random random = new System.Random();
        string newUserId = new string(Enumerable.Range(1, ID_LENGTH).Select(x => "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789"[random.Next("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".Length)]).ToArray());

        GDPRUserID = newUserId;
    }

    void Start()
    {
        if(!string.IsNullOrEmpty(GDPRUserID))
            userId.text = GDPRUserID;
        else
            userId.transform.parent.gameObject.SetActive(false);

        // levelName loads at once only when consent is already stored; otherwise the screen waits
        // for the accept click.
        if (WasGDPRAccepted)
            SceneManager.LoadScene(levelName);
    }

    void Update()
    {
        // Escape quits from this screen whatever the consent state.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// The flag is written before the scene loads, so the next launch skips this screen through
    /// Start.
    /// </summary>
    public void OnAcceptClicked()
    {
        WasGDPRAccepted = true;
        defaultGameSplash.SetActive(true);
        SceneManager.LoadScene(levelName);
    }

    public void OnPrivacyClicked()
    {
        Application.OpenURL(PrivacyUrl);
    }

    public void OnTOSClicked()
    {
        Application.OpenURL(TosUrl);
    }
}
