using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConsentTests : EngineTest
{
    private GameObject StartEula()
    {
        var holder = new GameObject("EulaPanel");
        holder.SetActive(false);
        var eula = Add<EULAManager>("EULA", ("holder", holder), ("eulaLink", "http://eula.example"));
        var accept = new GameObject("Accept");
        accept.transform.SetParent(holder.transform);
        accept.AddComponent<Button>().onClick.AddListener(eula.OnAcceptButtonClicked);
        Headless.Frame();
        return holder;
    }

    [Fact]
    public void EulaShowsUntilAcceptedAndStaysAccepted()
    {
        GameObject panel = StartEula();
        Assert.True(panel.activeSelf);

        Assert.True(Headless.Click("Accept"));
        Assert.False(panel.activeSelf);
        Assert.Contains("LoginToRankings", Log);

        Restart();
        Assert.False(StartEula().activeSelf);
    }

    private GDPRManager StartGdpr(System.Action<string> loaded)
    {
        var label = new GameObject("UserIdLabel");
        Text id = new GameObject("UserId").AddComponent<Text>();
        id.transform.SetParent(label.transform);
        Headless.SceneBuilder = name => loaded(name + ":" + id.text);
        var splash = new GameObject("Splash");
        splash.SetActive(false);
        var gdpr = Add<GDPRManager>("GDPR", ("userId", id), ("defaultGameSplash", splash), ("levelName", "Game"));
        Headless.Frame();
        return gdpr;
    }

    [Fact]
    public void GdprScreenShowsTheUserIdWaitsForTheAcceptThenLoadsTheGameAtOnceNextTime()
    {
        GDPRManager.GenerateGDPRUserID();
        string first = GDPRManager.GDPRUserID;
        Assert.Matches("^[A-Z0-9]{10}$", first);
        GDPRManager.GenerateGDPRUserID();
        Assert.NotEqual(first, GDPRManager.GDPRUserID);

        string shown = null;
        GDPRManager gdpr = StartGdpr(loaded => shown = loaded);
        Assert.Null(shown);
        Assert.False(GDPRManager.WasGDPRAccepted);
        gdpr.OnAcceptClicked();
        Headless.Frame();
        Assert.Equal("Game:" + GDPRManager.GDPRUserID, shown);

        Restart();
        Assert.True(GDPRManager.WasGDPRAccepted);
        shown = null;
        StartGdpr(loaded => shown = loaded);
        Assert.Equal("Game:" + GDPRManager.GDPRUserID, shown);
    }
}
