/*
 * Tags a GameObject with one language. LanguageParentManager reads LanguageProp to show only the
 * objects tagged with the selected language.
 */
using UnityEngine;

public class Language : MonoBehaviour {

    [SerializeField]
    private LanguageManager.Language language;

    public LanguageManager.Language LanguageProp { get { return language; } }

    private void Awake()
    {
    }

}
