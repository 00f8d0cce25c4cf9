/*
 * Collects every Language tag below this object, including inactive ones, and activates only those
 * that match the stored language. It applies the choice again whenever
 * LanguageManager.ChangeLanguage fires. It subscribes in Start and unsubscribes in OnDestroy, so a
 * destroyed manager is no longer called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LanguageParentManager : MonoBehaviour {

    private List<Language> languageList;

    private void Start()
    {
        languageList = new List<Language>();

        // Inactive children are included because hidden objects must be found to be shown again.
        languageList = GetComponentsInChildren<Language>(true).ToList();

        MakeActiveLanguage();

        LanguageManager.ChangeLanguage += MakeActiveLanguage;
    }

    private void OnDestroy()
    {
        LanguageManager.ChangeLanguage -= MakeActiveLanguage;
    }

    private void MakeActiveLanguage()
    {
        foreach (var item in languageList)
        {
            // Shows only the objects tagged with the chosen language and hides all others.
            if (item.LanguageProp == (LanguageManager.Language)PlayerPrefsAdapter.Language)
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }
}
