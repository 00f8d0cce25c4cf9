/*
 * Creates the analytics object from a prefab when the singleton wakes, stamps it with the bundle
 * version, starts a session and logs the game screen; destroying this object stops that session.
 */
using UnityEngine;

public class GoogleAnalytics : Singleton<GoogleAnalytics>
{
    public GameObject m_analyticsPrefab;

    public GoogleAnalyticsV4 p_googleAnalytics { get; set; }

    protected override void Awakened()
    {
        base.Awakened();
        var googleAnalytics = Instantiate(m_analyticsPrefab);
        googleAnalytics.transform.SetParent(transform);
        p_googleAnalytics = googleAnalytics.GetComponent<GoogleAnalyticsV4>();

		p_googleAnalytics.bundleVersion = CurrentBundleVersion.version;
        p_googleAnalytics.StartSession();

        p_googleAnalytics.LogScreen("GameScreen");
    }

    private void OnDestroy()
    {
        // Null if Awakened never assigned the component.
        if (p_googleAnalytics != null)
        {
            p_googleAnalytics.StopSession();
        }
    }
}
