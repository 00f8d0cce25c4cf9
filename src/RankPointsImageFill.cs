/*
 * Drives the shop button's fill image from the player's rank points while the GUI is in
 * multiplayer mode. A rank-point change, or a switch into multiplayer mode, fills the image toward
 * RankPoints divided by the rank's required points. FillImage animates the fill when this object
 * is active; otherwise the fill is set at once. Switching back to single-player asks CoinsManager
 * to refresh the button instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using CommonCoroutineMethods;

public class RankPointsImageFill : MonoBehaviour
{
    [SerializeField]
    private MultiplayerRank multiplayerRank;
    [SerializeField]
    private AnimationCurve fillingCurve;
    [SerializeField]
    private float fillingDuration;

    private FillImage fillImage;
    private Image shopButtonFill;

    private void Awake()
    {
        fillImage = GetComponent<FillImage>();
        shopButtonFill = GetComponent<Image>();

        // These subscriptions are removed in OnDestroy.
        MultiplayerRank.OnRankPointsChanged += UpdateFill;
        MultiplayerManager.OnMultiGUImodeChanged += OnChangeGUIMode;
    }

    private void OnDestroy()
    {
        MultiplayerRank.OnRankPointsChanged -= UpdateFill;
        MultiplayerManager.OnMultiGUImodeChanged -= OnChangeGUIMode;
    }

    private void UpdateFill()
    {
        if( MultiplayerManager.GUIMultiplayerMode )
            StartFilling();
    }

    public void OnChangeGUIMode()
    {
        if(!MultiplayerManager.GUIMultiplayerMode)
            Singleton<CoinsManager>.Instance.RefreshShopButton();

        else
            StartFilling();
    }

    private void StartFilling()
    {
        var requiredPoints = multiplayerRank.GetRequiredRankPoints();

        if( isActiveAndEnabled )
            StartCoroutine( fillImage.StartAnim( shopButtonFill, shopButtonFill.fillAmount * requiredPoints, CustomPrefs.RankPoints, requiredPoints, fillingCurve, fillingDuration ) );
        else
            shopButtonFill.fillAmount = (float)CustomPrefs.RankPoints / requiredPoints;
    }
}
