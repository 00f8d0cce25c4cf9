/*
 * Shows the current rank points against the next rank's points as text, and destroys its own
 * GameObject when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankSeparator : MonoBehaviour
{
    [SerializeField] private Image rankImage;
    [SerializeField] private Text rankText;

    public void SetNextRankPoints(int nextRankPoints)
    {
        string pointsString = CustomPrefs.RankPoints.ToString();
        string nextRankPointsString = nextRankPoints.ToString();

        // For example, 120 current points and a next rank at 200 give "120/200".
        rankText.text = string.Format("{0}/{1}", pointsString, nextRankPointsString);
    }

    private void OnDisable()
    {
        // Disabling destroys the object, so it cannot be shown again.
        Destroy(gameObject);
    }
}
