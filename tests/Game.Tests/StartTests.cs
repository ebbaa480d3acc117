using System.Globalization;
using UnityEngine;
using Xunit;

// A: start and running; F: the tutorial.
public class StartTests
{
    static UIHashtableLang LangFor(string culture)
    {
        Host.Reset();
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try { return new GameObject("Lang").AddComponent<UIHashtableLang>(); }
        finally { CultureInfo.CurrentUICulture = before; }
    }

    [Fact]
    public void LanguageTableFollowsTheSystemLanguage()
    {
        Assert.Equal("Tap to play", LangFor("en-US").GetUITextTutorial("TapToPlay"));
        Assert.Equal("Presiona para jugar", LangFor("es-MX").GetUITextTutorial("TapToPlay"));
        Assert.Null(LangFor("fr-FR").GetUITextTutorial("TapToPlay"));
        Assert.Null(LangFor("en-US").GetUITextTutorial("NoSuchKey"));
    }

    [Fact]
    public void TapToPlayStartsTheRun()
    {
        Play.StartRun();
        Assert.Equal(MoreMountains.InfiniteRunnerEngine.GameManager.GameStatus.GameInProgress, MoreMountains.InfiniteRunnerEngine.GameManager.Instance.Status);
        float points = MoreMountains.InfiniteRunnerEngine.GameManager.Instance.Points;
        Host.Run(1);
        Assert.True(MoreMountains.InfiniteRunnerEngine.GameManager.Instance.Points > points);
    }
}
