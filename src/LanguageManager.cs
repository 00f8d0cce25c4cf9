/*
 * Chooses the interface language and lets the player cycle through the languages. On the first run
 * it maps the device's system language to a Language value, with English for any other language.
 * It stores that value through PlayerPrefsAdapter and sets a PlayerPrefs flag so the detection
 * does not run again. ButtonClick moves to the next value, wrapping at the end, updates the label
 * and raises the static ChangeLanguage event.
 */
using System;
using UnityEngine;

public class LanguageManager : MonoBehaviour {

    /// <summary>
    /// Starts as an empty delegate so it can be invoked even with no subscribers.
    /// </summary>
    public static Action ChangeLanguage = () => {};

    public UnityEngine.UI.Text language;

    private void Awake()
    {

        if(PlayerPrefs.GetInt("FirstRunApplicationWithLanguage", 0) == 0)
        {

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.CN;
                    break;
                case SystemLanguage.French:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.FR;
                    break;
                case SystemLanguage.German:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.DE;
                    break;
                case SystemLanguage.English:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.EN;
                    break;
                case SystemLanguage.Korean:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.KR;
                    break;
                case SystemLanguage.Polish:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.PL;
                    break;
                case SystemLanguage.Spanish:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.ES;
                    break;
                default:
                    PlayerPrefsAdapter.Language = (int)LanguageManager.Language.EN;
                    break;
            }

            PlayerPrefs.SetInt("FirstRunApplicationWithLanguage", 1);
        }

        // The label shows the enum name itself, such as EN or CN.
        language.text = ((LanguageManager.Language)PlayerPrefsAdapter.Language).ToString();
    }

    public void ButtonClick()
    {
        // The values run from 0 without gaps, so the name count is one past the last value: from
        // ES (6), 6 + 1 >= 7 wraps back to EN (0).
        if(PlayerPrefsAdapter.Language+1 >= Enum.GetNames(typeof(LanguageManager.Language)).Length)
        {
            PlayerPrefsAdapter.Language = 0;
        }
        else
        {
            PlayerPrefsAdapter.Language += 1;
        }

        language.text = ((LanguageManager.Language)PlayerPrefsAdapter.Language).ToString();

        LanguageManager.ChangeLanguage();
    }

    /// <summary>
    /// Stored as its int value, so the order here decides what a saved setting means.
    /// </summary>
    public enum Language
    {
        EN = 0,
        CN,
        FR,
        DE,
        KR,
        PL,
        ES
    }

}
