/*
 * Drives Unity scenes through the Host and Play helpers to check the loading screen, the start of
 * a gameplay run, the countdown, running speed, the herd layout and the tutorial. Most tests load
 * a scene, advance simulated time with Host.Run or Host.Frame, and then read either scene objects
 * or the rendered screen text. Load resets the host, registers the scenes and applies saved
 * PlayerPrefs before loading, so the scene's startup code sees those values. Many tests wait one
 * second, tap to play and wait four more seconds so that the countdown has finished before they
 * check anything.
 */
using System;
using System.Globalization;
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A: start and running; F: the tutorial.
public class StartTests
{
    /// <summary>
    /// Swaps CurrentUICulture only around AddComponent, so the component sees the requested culture
    /// while it is being added; the finally block restores the previous culture even if the add
    /// throws, so later tests are unaffected.
    /// </summary>
    static UIHashtableLang LangFor(string culture)
    {
        Host.Reset();
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try { return new GameObject("Lang").AddComponent<UIHashtableLang>(); }
        finally { CultureInfo.CurrentUICulture = before; }
    }

    /// <summary>Loads a scene after setting the saved values the player left.</summary>
    static void Load(string scene, Action prefs)
    {
        Host.Reset();
        Scenes.AddAll();
        // Runs the caller's PlayerPrefs setup after the reset and before LoadScene, so whatever
        // the scene reads at load time sees these saved values.
        prefs();
        SceneManager.LoadScene(scene);
        // Advances one frame after loading, so assertions made straight after Load see the scene
        // after its first update.
        Host.Frame();
    }

    /// <summary>
    /// Splits the screen text into whole lines, so Assert.Contains on this array matches a complete
    /// line and not a substring.
    /// </summary>
    static string[] Lines { get { return Host.Screen().Split('\n'); } }
    static GameObject Find(string name) { return GameObject.Find(name); }
    static void Tap() { Host.Click(Find("TapToPlay"), Play.Gui.StartGame); }
    static GameManager.GameStatus Status { get { return GameManager.Instance.Status; } }
    /// <summary>
    /// Reads the name of the mesh on the i-th herd member's PlayerMinion, which identifies the
    /// animal model that was instantiated.
    /// </summary>
    static string Animal(int i) { return Play.Level.CurrentPlayableCharacters[i].GetComponent<PlayerMinion>().mesh3d.name; }

    [Fact]
    public void LoadingScreenCountsDotsThenLoadsTheGameplay()
    {
        Play.Scene("SR_LoadingScreen");
        // The trailing space in "Loading " is part of the label shown when there are no dots.
        Assert.Contains("Loading ", Lines);
        Host.Run(1.25f);
        // At 0.6 s per dot, 1.25 s has added two dots, so the label reads "Loading ..".
        Assert.Contains("Loading ..", Lines);
        LoadingScreen loading = Find("LoadingScreen").GetComponent<LoadingScreen>();
        ParticleSystem fx = Find("JumpFX").GetComponent<ParticleSystem>();
        loading.ActivateJumpFX();
        Assert.True(fx.isPlaying);
        loading.DeactivateJumpFX();
        Assert.False(fx.isPlaying);
        // The scene has not switched yet, because the switch only shows up after the next second.
        Assert.Equal("SR_LoadingScreen", SceneManager.GetActiveScene().name);
        Host.Run(1);
        Assert.Equal("SR_Gameplay", SceneManager.GetActiveScene().name);
        Assert.Contains("Tap to play", Lines);
    }

    [Fact]
    public void LoadingDotsCycleAndTheAnimalJumpsAtRandom()
    {
        Play.Scene("SR_LoadingScreen");
        // Deactivating LoadLevel keeps the scene from switching, so the label can be watched for
        // 300 frames.
        Find("LoadLevel").SetActive(false);
        string text = Find("LoadingText").GetComponent<Text>().text;
        var shown = new System.Collections.Generic.List<string> { text };
        for (int i = 0; i < 300; i++)
        {
            Host.Frame();
            text = Find("LoadingText").GetComponent<Text>().text;
            // Records a text only when it differs from the last one recorded, so the list holds
            // the sequence of distinct labels rather than one entry per frame.
            if (text != shown[shown.Count - 1]) shown.Add(text);
        }
        // A dot every 0.6 s; the fourth starts the line again in the same frame.
        Assert.Equal(new[] { "Loading ", "Loading .", "Loading ..", "Loading ...", "Loading ", "Loading .", "Loading ..", "Loading ..." }, shown.Take(8));
        Host.Run(95);
        // A jump is drawn every 2 s at 70 %: about 35 of the 50 draws.
        int jumps = Find("Character").GetComponent<Animator>().triggers.Count(t => t == "Jump");
        // The wide range tolerates the randomness of the 70 % draw around the expected count.
        Assert.InRange(jumps, 25, 45);
    }

    [Fact]
    public void GameplayStartBuildsTheLevelTheHerdAndTheGui()
    {
        Load("SR_Gameplay", () =>
        {
            // Level 2 should pick the Level_2 prefab; player1 and player2 choose the first two
            // animals, and no player3 is saved.
            PlayerPrefs.SetInt("Level", 2);
            PlayerPrefs.SetString("player1", "Pug");
            PlayerPrefs.SetString("player2", "Zebra");
            PlayerPrefs.SetInt("coins", 120);
            PlayerPrefs.SetInt("bestScore", 500);
            PlayerPrefs.SetInt("muteSong", 1);
        });
        Assert.NotNull(GameControll.instance);
        Assert.NotNull(Find("Level_2(Clone)"));
        Assert.Null(Find("Level_1(Clone)"));
        // The third slot has no saved animal and comes out as Rhino.
        Assert.Equal(new[] { "Character_Pug(Clone)", "Character_Zebra(Clone)", "Character_Rhino(Clone)" }, new[] { Animal(0), Animal(1), Animal(2) });
        // The leader is drawn at 1.5 times normal size; followers are smaller, as the herd test
        // shows.
        Assert.Equal(Vector3.one * 1.5f, Play.Level.CurrentPlayableCharacters[0].transform.localScale);
        Assert.Equal(new[] { "Level 2", "Tap to play", "120", "500" }, Lines.Take(4));
        Assert.Equal("HighScoreFrame", Find("HighScoreFrame").GetComponent<Image>().sprite.name);
        // muteSong silences only the Song source; the global AudioListener stays at full volume.
        Assert.Equal(0, Find("Song").GetComponent<AudioSource>().volume);
        Assert.Equal(1, AudioListener.volume);
        // No progress clusters exist straight after loading; four appear within the first second.
        Assert.Equal(0, Play.Gui.progressLevel.clustersCount);
        Host.Run(1);
        Assert.Equal(4, Play.Gui.progressLevel.clustersCount);
    }

    [Fact]
    public void FromLevel31TheLabelIsEndlessAndTheProgressBarHidden()
    {
        Load("SR_Gameplay", () => PlayerPrefs.SetInt("Level", 31));
        // Levels from 31 onwards show this label, including its trailing space, instead of "Level
        // N".
        Assert.Equal("Endless mode ", Lines[0]);
        Assert.NotNull(Find("Level_31(Clone)"));
        Host.Run(1);
        Tap();
        Host.Frame();
        // The progress bar is checked after the tap and one more frame, once the run has begun.
        Assert.False(Play.Gui.progressLevel.gameObject.activeSelf);
    }

    [Fact]
    public void LanguageTableFollowsTheSystemLanguage()
    {
        Assert.Equal("Tap to play", LangFor("en-US").GetUITextTutorial("TapToPlay"));
        Assert.Equal("Presiona para jugar", LangFor("es-MX").GetUITextTutorial("TapToPlay"));
        // A culture with no table of its own reads the English text.
        Assert.Equal("Tap to play", LangFor("fr-FR").GetUITextTutorial("TapToPlay"));   // other languages read English
        // An unknown key returns null rather than throwing.
        Assert.Null(LangFor("en-US").GetUITextTutorial("NoSuchKey"));
    }

    [Fact]
    public void TapToPlayStartsTheRun()
    {
        Play.Scene("SR_Gameplay");
        Host.Run(1);
        Tap();
        // A tap removes the start UI, shows the gameplay canvas and saves the third herd slot as
        // Rhino.
        Assert.Null(Find("MainCanvas"));
        Assert.True(Find("GameplayCanvas").activeSelf);
        Assert.Null(Find("TapToPlay"));
        Assert.Equal("Rhino", PlayerPrefs.GetString("player3"));
        Assert.Contains(UnityEngine.Analytics.Analytics.sent, e => e.Key == "startLevel");
        AudioSource song = Find("Song").GetComponent<AudioSource>();
        Assert.Equal("powerUpLoop", song.clip.name);
        Assert.True(song.isPlaying);
        Assert.Null(Find("PlatformSpawnerIntro"));
        Assert.NotNull(Find("StartSign"));
        // Three animals are in the herd at the start, so the counter reads "x3".
        Assert.Contains("x3", Lines);
        // Status stays BeforeGameStart through the countdown and changes only after about four
        // seconds.
        Assert.Equal(GameManager.GameStatus.BeforeGameStart, Status);
        Host.Run(4);
        Assert.Equal(GameManager.GameStatus.GameInProgress, Status);
        // The run timer reads 4 once the run is in progress.
        Assert.Equal(4, Play.Level.timerControl.time_);
        float points = GameManager.Instance.Points;
        Host.Run(1);
        Assert.True(GameManager.Instance.Points > points);
    }

    [Fact]
    public void MutedMusicKeepsTheMatchSongOff()
    {
        Load("SR_Gameplay", () => { PlayerPrefs.SetInt("muteSong", 1); PlayerPrefs.SetInt("muteAll", 1); });
        // muteAll drops the global listener volume to zero at load time.
        Assert.Equal(0, AudioListener.volume);
        Host.Run(1);
        Tap();
        Host.Run(4);
        // None of the match songs are played while music is muted, yet the run still starts.
        Assert.DoesNotContain(Host.Played, c => c.name == "powerUpLoop" || c.name == "start" || c.name == "gamePlaySong");
        Assert.Equal(GameManager.GameStatus.GameInProgress, Status);
    }

    [Fact]
    public void CountdownShowsReadyThenGo()
    {
        Play.Scene("SR_Gameplay");
        Host.Run(1);
        Tap();
        Host.Run(1);
        // One second after the tap "READY" shows and "GO" has not yet appeared.
        Assert.Contains("READY", Lines);
        Assert.DoesNotContain("GO", Lines);
        Host.Run(2);
        // By three seconds both "GO" and "GO!" are on screen, but the run only starts one second
        // later.
        Assert.Contains("GO", Lines);
        Assert.Contains("GO!", Lines);
        Assert.Equal(GameManager.GameStatus.BeforeGameStart, Status);
        Host.Run(1);
        Assert.Equal(GameManager.GameStatus.GameInProgress, Status);
        Assert.False(Play.Gui.CountdownText.enabled);
    }

    [Fact]
    public void RunningSpeedsUpAndCountsTheYards()
    {
        Play.StartRun();
        LevelManager level = Play.Level;
        float speed = level.Speed, distance = level.DistanceTraveled;
        float anchor = GameControll.instance._vfxControll.anchorVFX.position.x;
        Host.Run(1);
        // After one second the speed has risen by SpeedAcceleration, so the acceleration is per
        // second.
        Assert.Equal(speed + level.SpeedAcceleration, level.Speed, 2);
        Assert.True(level.DistanceTraveled > distance);
        // The VFX anchor moves toward negative x while the herd runs.
        Assert.True(GameControll.instance._vfxControll.anchorVFX.position.x < anchor);
        // One second of running counts as 20 yards on the points label.
        Assert.Equal("20 Yds", Play.Gui.PointsText.text);
        speed = level.Speed;
        level.TemporarilyMultiplySpeed(2, 0.5f);
        // TemporarilyMultiplySpeed applies its factor at once, doubling the current speed.
        Assert.Equal(2 * speed, level.Speed, 3);
        Host.Run(1);
        // Half a second after it ends the boost is gone, and only the normal rise of up to one
        // second's acceleration remains.
        Assert.InRange(level.Speed, speed, speed + level.SpeedAcceleration);
    }

    [Fact]
    public void SpeedStopsAtTheMaximum()
    {
        Play.StartRun();
        LevelManager level = Play.Level;
        // Runs long enough to accelerate from InitialSpeed to MaximumSpeed, plus five seconds of
        // margin; for example an initial speed of 10, a maximum of 20 and an acceleration of 2
        // give 5 + 5 = 10 s.
        Host.Run((level.MaximumSpeed - level.InitialSpeed) / level.SpeedAcceleration + 5);
        // It may pass the maximum by one frame's increase, no more.
        Assert.InRange(level.Speed, level.MaximumSpeed, level.MaximumSpeed + level.SpeedAcceleration / 60);
    }

    [Fact]
    public void HighScoreTextShowsWhatIsLeftThenThePoints()
    {
        // "bestScore" is what the score screen keeps.
        Load("SR_Gameplay", () => PlayerPrefs.SetInt("bestScore", 30));
        Host.Run(1);
        Tap();
        Host.Run(4.5f);
        int points = (int)GameManager.Instance.Points;
        // After the tap and 4.5 s, about half a second of running, the points are still under the
        // best score of 30.
        Assert.InRange(points, 1, 29);
        // While below the best score the label shows how much is left; for example 12 points show
        // "18".
        Assert.Equal((30 - points).ToString(), Play.Gui.highScoreText.text);
        Host.Run(1.5f);
        Assert.True(GameManager.Instance.Points > 30);
        // Once the points pass the best score, the label mirrors PointsText.
        Assert.Equal(Play.Gui.PointsText.text, Play.Gui.highScoreText.text);

        // Loaded again through Play.Scene, the frame and text show the first-score state.
        Play.Scene("SR_Gameplay");
        Assert.Equal("FirstScoreFrame", Find("HighScoreFrame").GetComponent<Image>().sprite.name);
        Assert.Equal("0 Yds", Play.Gui.highScoreText.text);
    }

    [Fact]
    public void FollowersFanOutInRowsBehindTheLeader()
    {
        Play.Scene("SR_Gameplay");
        LevelManager level = Play.Level;
        Assert.Equal(new[] { 1.5f, 0.75f, 0.75f }, level.CurrentPlayableCharacters.Select(c => c.transform.localScale.x));
        // Every follower stands at a lower x than the leader, so it is behind it.
        Assert.All(level.CurrentPlayableCharacters.Skip(1), c => Assert.True(c.transform.position.x < level.CurrentPlayableCharacters[0].transform.position.x));
        // Five to a row (swarmRows 5), one unit apart: the centre, then each side in turn; then the next row.
        float[] side = { 0, -1, 1, -2, 2, 0 };
        float[] back = { 1.5f, 1, 1, 1.5f, 1.5f, 2.5f };
        for (int i = 1; i <= 6; i++)
        {
            // The displacement carries the sideways slot in y and the distance back in x; the x
            // value may exceed the row distance by up to maxNoiseBetweenSwarmRows.
            Vector3 offset = level.minionXZC_Displacement(i);
            Assert.Equal(side[i - 1], offset.y);
            // The sixth minion starts a second row, back at its centre slot with 2.5 units behind.
            Assert.InRange(offset.x, back[i - 1], back[i - 1] + level.maxNoiseBetweenSwarmRows);
        }
    }

    [Fact]
    public void HiddenProgressBarAtLevel31AndInTheTutorialIgnoresClusters()
    {
        foreach (string scene in new[] { "SR_Gameplay", Scenes.Tutorial })
        {
            // Level 31 is also saved for the tutorial scene, so both scenes run with the progress
            // bar hidden.
            Load(scene, () => PlayerPrefs.SetInt("Level", 31));
            Host.Run(1);
            Tap();
            Host.Run(4);
            Assert.False(Play.Gui.progressLevel.gameObject.activeSelf);
            string cluster = scene == Scenes.Tutorial ? "Cluster_Tutorial" : "Cluster_Start";
            // Simulates the leader touching a cluster trigger while the bar is hidden.
            Play.Level.CurrentPlayableCharacters[0].SendMessage("OnTriggerEnter", Find(cluster).GetComponent<Collider>());
            Host.Run(1);
            // The hidden bar must react without any log line that mentions a coroutine.
            Assert.DoesNotContain(Host.Log, line => line.Contains("Coroutine"));
        }
    }

    [Fact]
    public void TutorialStartsAfterTheCountdownAndStopsTimeOnContact()
    {
        Play.Scene(Scenes.Tutorial);
        LevelManager level = Play.Level;
        // The tutorial shows no level label and builds no Level_1 prefab, but still spawns a
        // three-animal herd.
        Assert.DoesNotContain(Lines, l => l.StartsWith("Level"));
        Assert.Null(Find("Level_1(Clone)"));
        Assert.Equal(3, level.CurrentPlayableCharacters.Count);
        Assert.Equal("Loading...", Play.Gui.loading.text);
        GameObject[] steps = TutorialManager.Instance.steps;
        Assert.Equal("Hold tap and tap again to make a double jump", steps[3].GetComponentsInChildren<Text>(true)[0].text);
        Host.Run(1);
        Tap();
        Host.Run(3.9f);
        // No tutorial step is shown until the countdown's four seconds have passed.
        Assert.DoesNotContain(steps, s => s.activeSelf);
        Host.Run(0.1f);
        Assert.True(steps[0].activeSelf);

        Collider leader = level.CurrentPlayableCharacters[0].GetComponent<Collider>();
        // Only the leader's collider advances a step; a follower touching Step_3 changes nothing.
        Find("Step_3").SendMessage("OnTriggerEnter", level.CurrentPlayableCharacters[1].GetComponent<Collider>());
        Assert.True(steps[0].activeSelf);
        Find("Step_3").SendMessage("OnTriggerEnter", leader);
        // The leader's contact shows only the fourth step and hides every other step.
        Assert.Equal(new[] { false, false, false, true, false, false }, steps.Select(s => s.activeSelf));

        Find("TutorialStop").SendMessage("OnCollisionEnter", new Collision(leader));
        // Contact with TutorialStop nearly freezes time rather than setting it to zero.
        Assert.Equal(0.001f, Time.timeScale);
        Host.Run(1);
        Assert.Equal(Vector3.one, Find("TapWindow").transform.localScale);
        // A press and release at this screen point resumes normal time and swaps the tap window
        // for the congratulations panel.
        Host.Press(new Vector3(540, 960, 0));
        Host.Run(0.1f);
        Host.Release();
        Assert.True(Time.timeScale >= 1);
        Host.Run(1);
        Assert.Equal(Vector3.one, Find("Congrats").transform.localScale);
        Assert.Equal(Vector3.zero, Find("TapWindow").transform.localScale);
    }
}
