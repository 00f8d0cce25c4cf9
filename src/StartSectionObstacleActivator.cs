/*
 * Keeps target active from the start on TV devices. On other devices it turns target on only when
 * a game session starts.
 */
using UnityEngine;

public class StartSectionObstacleActivator : MonoBehaviour
{
	[SerializeField]
	private GameObject target;

    void OnEnable()
    {
        GameManager.OnSessionStarted += TurnOnObstacles;

        TVDetector.OnTVCheck += TurnOnIfIsTV;
        // Applies the current TV state right away instead of waiting for the next OnTVCheck event.
        TurnOnIfIsTV(GlobalSettings.IsTV);
    }

    private void OnDisable()
    {
        TVDetector.OnTVCheck -= TurnOnIfIsTV;
        GameManager.OnSessionStarted -= TurnOnObstacles;
    }

    private void TurnOnIfIsTV(bool isTV)
    {
        if (isTV)
            target.SetActive(true);
        else
            target.SetActive(false);
    }

    void TurnOnObstacles()
	{
	    if (!GlobalSettings.IsTV)
	        target.SetActive(true);
	}
}
