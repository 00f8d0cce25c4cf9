/*
 * Configures a menu button for Android by enabling the Android icons and hiding the iOS ones, and
 * replaces the button's click listeners with a toggle for buttonsHolder.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayUtilitiesButton : MonoBehaviour
{
    [SerializeField]
    private GameObject[] IOSIcon;
    [SerializeField]
    private GameObject[] androidIcon;
    [SerializeField]
    private GameObject buttonsHolder;
    [SerializeField]
    private RankingChoosedInMenu rankingScript;

    private void Awake()
    {
        foreach (var item in androidIcon)
        {
            item.SetActive(true);
        }

        foreach (var item in IOSIcon)
        {
            item.SetActive(false);
        }

        var buttonComponent = GetComponent<Button>();
        // Clears listeners assigned in the inspector, so the toggle is the only click action.
        buttonComponent.onClick.RemoveAllListeners();
        buttonComponent.onClick.AddListener(ChangeButtonState);
    }

    private void ChangeButtonState()
    {
        // activeInHierarchy is also false when only a parent is hidden, in which case a click sets
        // buttonsHolder active.
        if (buttonsHolder.activeInHierarchy)
        {
            buttonsHolder.SetActive(false);
        }
        else
        {
            buttonsHolder.SetActive(true);
        }
    }
}
