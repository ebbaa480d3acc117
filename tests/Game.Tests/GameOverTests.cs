/*
 * Drives a run to the point where every animal in the herd has died, then checks what follows.
 * That covers the continue window and its real-time countdown, a coin price that doubles with each
 * use, a video continue allowed once per run, the store holding the countdown, and the score
 * screen with its coin tally, doubling and claim. Each test starts through StartRun, empties the
 * herd with AllDie, then presses buttons through Tap. Tap finds a visible object by path and runs
 * the handler given for it. Assertions read the live scene, PlayerPrefs and the events collected
 * in Analytics.sent.
 */
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// D: game over, continue, score.
public class GameOverTests
{
    // The ad is requested when the GUI starts, so the device must be online before that.
    static void StartRun(bool online)
    {
        // Offline runs reuse the shared start. The online path repeats the start steps by hand so
        // that reachability can be set before LoadScene.
        if (!online) { Play.StartRun(); return; }
        Host.Reset();
        Scenes.AddAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        SceneManager.LoadScene("SR_Gameplay");
        Host.Frame();
        // One second passes before TapToPlay is looked up, and six after the tap, so the run is
        // under way when the test continues.
        Host.Run(1);
        Host.Click(GameObject.Find("TapToPlay"), Play.Gui.StartGame);
        Host.Run(6);
    }

    // The mine kills the herd one by one (after each kill the herd is invulnerable for 3 s);
    // returns just after the last death.
    static void AllDie()
    {
        GameObject mine = GameObject.Find("Mine");
        // Capped at 10 rounds so a herd that never dies cannot hang the test. The loop stops once
        // the list is empty; a herd of 3 takes 3 rounds, about 9.3 s of game time.
        for (int i = 0; i < 10 && Play.Level.CurrentPlayableCharacters.Count > 0; i++)
        {
            // Waiting 3.1 s gets past the 3 s of invulnerability left by the previous kill;
            // without it the mine would spare the herd.
            Host.Run(3.1f);
            // Always hits index 0, because each kill shrinks the list.
            mine.SendMessage("OnTriggerEnter", Play.Level.CurrentPlayableCharacters[0].GetComponent<Collider>());
            // The frame lets the death be processed before Count is checked again.
            Host.Frame();
        }
    }

    // "Window/Child/...": an active object and a child of it.
    static GameObject Find(string path)
    {
        // A count of 2 keeps everything after the first slash together, so "A/B/C" gives "A" and
        // "B/C", and Transform.Find then walks the deeper part.
        string[] names = path.Split('/', 2);
        GameObject go = GameObject.Find(names[0]);
        // A path with no slash returns the top object itself; a missing top object gives null.
        if (go == null || names.Length == 1) return go;
        Transform child = go.transform.Find(names[1]);
        // A child that exists but is inactive counts as absent, so Shown reports visibility rather
        // than mere existence.
        return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
    }
    static void Tap(string path, System.Action handler) { Host.Click(Find(path), handler); }
    /// <summary>
    /// Throws when the path is not shown, which fails the test.
    /// </summary>
    static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    static bool Shown(string path) { return Find(path) != null; }
    static int Coins { get { return PlayerPrefs.GetInt("coins"); } }
    /// <summary>
    /// Reads the coin button's layout: per the tests, x is 200 when the video button sits beside it
    /// and 0 when it is centred alone.
    /// </summary>
    static float CoinsButtonX { get { return Play.Gui.continueWindow.transform.Find("ContinueWithCoins").GetComponent<RectTransform>().anchoredPosition.x; } }

    static void CollectCoins()
    {
        Collider leader = Play.Level.CurrentPlayableCharacters[0].GetComponent<Collider>();
        // The leader takes three coins, which the score screen later shows as 3.
        foreach (string coin in new[] { "Coin", "FloatingCoin", "MagneticCoin" }) GameObject.Find(coin).SendMessage("OnTriggerEnter", leader);
    }

    [Fact]
    public void AllDeadOpensTheContinueWindowAndStopsTime()
    {
        StartRun(false);
        AllDie();
        Assert.Equal(GameManager.GameStatus.GameOver, GameManager.Instance.Status);
        Assert.Equal(0, GameManager.Instance.CurrentLives);
        Assert.True(Shown("ContinueWindow"));
        Assert.Equal(0f, Time.timeScale);
        // The first continue is offered for 50 coins.
        Assert.Equal("50", Text("ContinueWithCoins/Cost"));
        // The countdown runs in real time while the game stands still, the heart beating.
        float points = GameManager.Instance.Points;
        Transform heart = Find("ContinueWindow/Heart").transform;
        bool beat = false;
        // Over 150 frames, any frame where the heart is not at unit scale counts as a beat.
        // Unchanged Points afterwards show that gameplay stood still.
        for (int i = 0; i < 150; i++) { Host.Frame(); beat |= heart.localScale != Vector3.one; }
        Assert.True(beat);
        Assert.Equal("3", Text("ContinueWindow/Heart/Counter"));
        Assert.Equal(points, GameManager.Instance.Points);
    }

    [Fact]
    public void ContinueWithCoinsPaysTheDoublingCost()
    {
        StartRun(false);
        // Set after the start, so 400 is the balance when the price is paid.
        PlayerPrefs.SetInt("coins", 400);
        AllDie();
        Tap("ContinueWithCoins", Play.Gui.ContinueWithCoins);
        Host.Frame();
        // 400 minus the first cost of 50.
        Assert.Equal(350, Coins);
        Assert.False(Shown("ContinueWindow"));
        Assert.Equal(50, Analytics.sent.Single(e => e.Key == "continue").Value["cost"]);
        // The game goes on with a new herd, the platforms put past the edge platform.
        Assert.Equal(GameManager.GameStatus.GameInProgress, GameManager.Instance.Status);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, Play.Level.CurrentPlayableCharacters.Count);
        Transform first = Play.Level.activePlatforms[0].transform;
        Assert.True(first.position.x > Play.Level.edgePlatform.transform.position.x);
        // The first two platforms are 20 units apart, compared to 3 decimal places.
        Assert.Equal(20f, Play.Level.activePlatforms[1].transform.position.x - first.position.x, 3);
        // Going on with the herd that is there: slowed, then back to normal speed.
        Play.Level.ContinueGame(false);
        Assert.Equal(0.1f, Time.timeScale, 3);
        Host.Run(2);
        Assert.Equal(1f, Time.timeScale);

        AllDie();
        Assert.Equal("100", Text("ContinueWithCoins/Cost"));
        Tap("ContinueWithCoins", Play.Gui.ContinueWithCoins);
        Host.Frame();
        // The second continue costs 100, so 350 - 100 = 250. The third is offered at 200: each use
        // doubles the price.
        Assert.Equal(250, Coins);
        AllDie();
        Assert.Equal("200", Text("ContinueWithCoins/Cost"));
    }

    [Fact]
    public void TooFewCoinsOpenTheStoreAndHoldTheCountdown()
    {
        StartRun(false);
        // One coin short of the 50 price.
        PlayerPrefs.SetInt("coins", 49);
        AllDie();
        Tap("ContinueWithCoins", Play.Gui.ContinueWithCoins);
        Assert.True(Shown("WindowStore"));
        string held = Text("ContinueWindow/Heart/Counter");
        // Ten seconds with the store open leave the counter where it was.
        Host.Run(10);
        Assert.Equal(held, Text("ContinueWindow/Heart/Counter"));
        Assert.Equal(49, Coins);
        Assert.False(Shown("WindowScore"));

        Tap("WindowStore/Close", Play.Gui.CloseStore);
        Host.Run(0.5f);
        // Closing restarts the count: it reads 5 half a second later. The window still stands at
        // 5.8 s after closing and gives way to the score screen by 6.1 s.
        Assert.Equal("5", Text("ContinueWindow/Heart/Counter"));
        Host.Run(5.3f);
        Assert.True(Shown("ContinueWindow"));
        Host.Run(0.3f);
        Assert.True(Shown("WindowScore"));
    }

    [Fact]
    public void WatchedVideoContinuesOnceARun()
    {
        StartRun(true);
        AllDie();
        // Online, the window also offers a video.
        Assert.Contains("Watch a video", Host.Screen());
        // With both offers shown, the coin button sits at x 200.
        Assert.Equal(200f, CoinsButtonX);
        Tap("WatchVideo", Play.Gui.WatchVideo);
        Host.Frame();
        Assert.True(Shown("ConfirmationContinue"));
        Assert.False(Shown("ContinueWindow"));
        // Tapping the video sends exactly one viewAd event, typed CONTINUE.
        Assert.Equal("CONTINUE", Analytics.sent.Single(e => e.Key == "viewAd").Value["type"]);

        Tap("ConfirmationContinue/Continue", Play.Gui.ConfirmationContinue);
        Host.Frame();
        Host.Frame();
        Assert.False(Shown("ConfirmationContinue"));
        Assert.Equal(GameManager.GameStatus.GameInProgress, GameManager.Instance.Status);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, Play.Level.CurrentPlayableCharacters.Count);

        // The next opening offers coins only, the button centred.
        AllDie();
        // The video has been used once this run, so the second opening leaves it out.
        Assert.DoesNotContain("Watch a video", Host.Screen());
        Assert.Equal(0f, CoinsButtonX);
    }

    [Fact]
    public void CountdownRunsOutToTheScoreScreenOffline()
    {
        StartRun(false);
        // The three coins taken here show as FinalCoins 3 later.
        CollectCoins();
        AllDie();
        Assert.DoesNotContain("Watch a video", Host.Screen());
        Assert.Equal(0f, CoinsButtonX);
        // At 5.5 s the window is still up; by 6.5 s it has given way to the score screen.
        Host.Run(5.5f);
        Assert.True(Shown("ContinueWindow"));
        Host.Run(1);
        Assert.False(Shown("ContinueWindow"));
        Assert.True(Shown("WindowScore"));
        Assert.False(Shown("GameplayElements"));
        // The best score is stored as the integer part of Points.
        Assert.Equal((int)GameManager.Instance.Points, PlayerPrefs.GetInt("bestScore"));
        Assert.True(GameManager.Instance.Points > 0);
        // FinalCoins needs time to count up, so it is read 2 s later.
        Host.Run(2);
        Assert.Equal("3", Text("WindowScore/FinalCoins"));
        // Offline: claim only.
        Assert.True(Shown("ClaimButton"));
        Assert.False(Shown("FinalScoreOptions"));
    }

    [Fact]
    public void SkippedVideoEndsTheRunThenDoubleAndClaim()
    {
        StartRun(true);
        // Seven coins are already banked before the run's three are doubled and claimed.
        PlayerPrefs.SetInt("coins", 7);
        CollectCoins();
        AllDie();
        // Makes the next ad count as skipped, so the video tap ends the run instead of continuing.
        GoogleMobileAdsController.skipNextAd = true;
        Tap("WatchVideo", Play.Gui.WatchVideo);
        Host.Frame();
        Assert.True(Shown("WindowScore"));
        Assert.False(Shown("ConfirmationContinue"));
        // Online: double and claim.
        Assert.True(Shown("FinalScoreOptions"));
        Assert.False(Shown("ClaimButton"));
        Host.Run(2);
        Assert.Equal("3", Text("WindowScore/FinalCoins"));

        // Doubling turns the run's 3 coins into 6 and leaves only the claim button.
        Tap("FinalScoreOptions/Double", Play.Gui.DoubleCoins);
        Host.Run(2);
        Assert.Equal("6", Text("WindowScore/FinalCoins"));
        Assert.True(Shown("ClaimButton"));
        // A second doubling changes nothing.
        Play.Gui.DoubleCoins();
        Host.Run(2);
        Assert.Equal("6", Text("WindowScore/FinalCoins"));

        Tap("ClaimButton", Play.Gui.ClaimCoins);
        // 7 banked + 6 claimed = 13, and the claims counter becomes 1.
        Assert.Equal(13, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("claims"));
        Host.Run(2);
        // Two seconds after the claim, the loading screen is the active scene.
        Assert.Equal("SR_LoadingScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SkippedDoubleVideoIsReportedOnceAndLeavesTheClaim()
    {
        StartRun(true);
        CollectCoins();
        AllDie();
        GoogleMobileAdsController.skipNextAd = true;
        Tap("WatchVideo", Play.Gui.WatchVideo);
        Host.Run(2);
        GoogleMobileAdsController.skipNextAd = true;
        Tap("FinalScoreOptions/Double", Play.Gui.DoubleCoins);
        Host.Run(2);
        // Both ads were skipped, but only the DOUBLE one is reported, and only once.
        Assert.Single(Analytics.sent, e => e.Key == "viewAd" && (string)e.Value["type"] == "DOUBLE");
        // A skipped double keeps 3 coins, hides the options and leaves the claim.
        Assert.Equal("3", Text("WindowScore/FinalCoins"));
        Assert.False(Shown("FinalScoreOptions"));
        Assert.True(Shown("ClaimButton"));
    }

    [Fact]
    public void TallyAddsTenCoinsPerLivingAnimal()
    {
        StartRun(false);
        CollectCoins();
        // Called with all three animals still alive, so the tally includes them.
        Play.Gui.CalculateFinalScore(false);
        Assert.Equal("3", Text("WindowScore/FinalStampede"));
        Host.Run(3);
        // 3 coins + 10 for each of the 3 animals = 33. The stampede count falls to 0 as the
        // animals are turned into coins.
        Assert.Equal("33", Text("WindowScore/FinalCoins"));
        Assert.Equal("0", Text("WindowScore/FinalStampede"));
        Tap("ClaimButton", Play.Gui.ClaimCoins);
        // The banked balance becomes the tallied 33.
        Assert.Equal(33, Coins);
    }
}
