/*
 * Checks HUD widgets, decorative animations, visual effects, small helper behaviours, the sound
 * selection rules and MultiKeyDictionary, each by running a scene through Host and inspecting
 * transforms, components or played clips. Find here returns a transform so that tests can walk
 * child objects by name. Sources returns every AudioSource on the Song object; the tests treat the
 * first as the main song and the second as the power-up loop. Set writes private fields by
 * reflection for behaviours that expose no other way to wire them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// H: widgets, effects, sound rules, data.
public class WidgetTests
{
    static Transform Find(string name) { return GameObject.Find(name).transform; }

    static AudioSource[] Sources { get { return GameObject.Find("Song").GetComponents<AudioSource>(); } }

    [Fact]
    public void CornerWidgetsShowTheComboTheHerdAndThePower()
    {
        Play.StartRun();
        CornerFruit fruit = Find("CornerFruit").GetComponent<CornerFruit>();
        Image[] slots = Find("Fruits").GetComponentsInChildren<Image>(true);
        // A combo of 2 turns on four fruit slots, two per combo step, and colours the first bar
        // blue.
        fruit.Activate("Blueberry", 2);
        Assert.Equal("x2", Find("CornerFruit").Find("Number").GetComponent<Text>().text);
        Assert.Equal(Color.blue, Find("CornerFruit").Find("Bar_0").GetComponent<Image>().color);
        Assert.All(slots.Take(4), s => Assert.Equal("Blueberry", s.sprite.name));
        Assert.Equal(new[] { true, true, true, true, false, false }, slots.Select(s => s.enabled));
        // A combo of 3 fills all six slots with the new fruit, replacing the previous sprites.
        fruit.Activate("Orange", 3);
        Assert.True(slots.All(s => s.enabled && s.sprite.name == "Orange"));
        // Only the last three animator triggers are compared; the third activation also fires
        // IsLast.
        Assert.Equal(new[] { "Activate", "Activate", "IsLast" }, fruit.GetComponent<Animator>().triggers.Skip(fruit.GetComponent<Animator>().triggers.Count - 3));
        fruit.ResetMatch();
        // ResetMatch leaves the first two slots enabled.
        Assert.Equal(new[] { true, true, false, false, false, false }, slots.Select(s => s.enabled));

        Transform counter = Find("StampedeCounter");
        Vector2 icon = counter.Find("Icon").GetComponent<RectTransform>().anchoredPosition;
        Play.Gui.UpdateStampedeCounter(5);
        Assert.Contains("x5", Host.Screen().Split('\n'));
        Host.Frame();
        Host.Frame();
        // Two frames after an update the counter icon has moved away from its rest position.
        Assert.NotEqual(icon, counter.Find("Icon").GetComponent<RectTransform>().anchoredPosition);
        Host.Run(0.5f);
        // Half a second later the icon is back at its rest position.
        Assert.Equal(icon, counter.Find("Icon").GetComponent<RectTransform>().anchoredPosition);

        Play.Gui.PowTimeLeft(2, "Invulnerability");
        Image pow = Find("PowTime").GetComponent<Image>();
        Assert.Equal("PowInvulnerability", pow.sprite.name);
        Host.Run(1);
        // A two-second power timer is about half full after one second.
        Assert.InRange(pow.fillAmount, 0.45f, 0.55f);
        Host.Run(1.1f);
        // The timer hides itself once its duration has passed.
        Assert.False(pow.gameObject.activeSelf);
    }

    [Fact]
    public void RibbonSlidesInAndOutAndIgnoresCallsWhileBusy()
    {
        Play.StartRun();
        Host.Run(1);
        MoveCorner ribbon = Find("CornerMessage").GetComponent<MoveCorner>();
        Text message = ribbon.transform.Find("Message").GetComponent<Text>();
        ribbon.Display("COMBO!", 2);
        // A second call during the slide is ignored, so the first message stays.
        ribbon.Display("FLY!", 1);
        Assert.Equal("COMBO!", message.text);
        // The COMBO! ribbon box is coloured orange (1, 0.5, 0).
        Assert.Equal(new Color(1, 0.5f, 0), ribbon.transform.Find("TextBox").GetComponent<Image>().color);
        Host.Run(0.3f);
        Assert.True(Vector3.Distance(ribbon.finish.position, ribbon.transform.position) < 1);
        Host.Run(0.4f);
        // Where the ribbon ends up: past the finish by 1.1 times the start-to-finish distance, on
        // the side away from the start.
        Vector3 gone = ribbon.finish.position - (ribbon.start.position - ribbon.finish.position) * 1.1f;
        Assert.True(Vector3.Distance(gone, ribbon.transform.position) < 1);

        Host.Run(0.3f);
        // One second after the first call the ribbon accepts a new message.
        ribbon.Display("FLY!", 1);
        Assert.Equal("FLY!", message.text);
    }

    [Fact]
    public void DecorationsMoveTurnAndPulseThenSettleBack()
    {
        Play.Scene("SR_Gameplay");
        Transform coin = Find("FloatingCoin"), car = Find("Car"), mill = Find("Windmill"), sign = Find("Sign"), pusher = Find("Pusher");
        float coinY = coin.localPosition.y, carX = car.parent.position.x, pusherZ = pusher.position.z;
        Quaternion coinTurn = coin.rotation;
        var seen = new Dictionary<string, List<float>> { { "coin", new List<float>() }, { "car", new List<float>() }, { "mill", new List<float>() }, { "sign", new List<float>() }, { "pusher", new List<float>() } };
        for (int i = 0; i < 300; i++)
        {
            Host.Frame();
            seen["coin"].Add(coin.localPosition.y - coinY);
            seen["car"].Add(car.position.x - carX);
            // Euler angles come back in 0–360, so a small negative tilt such as -10 reads as 350
            // and is mapped back to -10.
            seen["mill"].Add(mill.eulerAngles.z > 180 ? mill.eulerAngles.z - 360 : mill.eulerAngles.z);
            seen["sign"].Add(sign.localScale.x);
            seen["pusher"].Add(pusher.position.z - pusherZ);
        }
        Assert.InRange(seen["coin"].Max(), 0.29f, 0.31f);   // bobs up by its height and back
        // Skipping the first half checks that the coin returns to rest later, not just at the
        // first frame.
        Assert.InRange(seen["coin"].Skip(150).Min(), -0.01f, 0.01f);
        Assert.NotEqual(coinTurn, coin.rotation);           // and spins
        Assert.InRange(seen["car"].Skip(180).Min(), -2.5f, -1.9f);   // swings either side of its street, again and again
        Assert.InRange(seen["car"].Max(), 1.9f, 2.5f);
        Assert.InRange(seen["mill"].Max(), 29.9f, 30.1f);  // turns to its end angle and back
        // The windmill comes back close to zero after turning to 30 degrees.
        Assert.InRange(seen["mill"].Skip(200).Min(), -0.1f, 1);
        Assert.InRange(seen["sign"].Max(), 1.09f, 1.11f);  // pulses around its scale
        Assert.InRange(seen["sign"].Min(), 0.89f, 0.91f);
        Assert.InRange(seen["pusher"].Max(), 2.9f, 3.1f);  // pushes out and pulls back
        Assert.InRange(seen["pusher"].Min(), -0.1f, 0.1f);

        // Switched off and on mid-bob, it bobs once again, not twice over.
        LevitationController bob = coin.GetComponent<LevitationController>();
        Host.Run(0.3f);
        bob.enabled = false;
        bob.enabled = true;
        var bobbed = new List<float>();
        // After being re-enabled, the coin's peak stays at 0.3 rather than stacking two bobs.
        for (int i = 0; i < 300; i++) { Host.Frame(); bobbed.Add(coin.localPosition.y - coinY); }
        Assert.InRange(bobbed.Max(), 0.29f, 0.31f);
        Assert.InRange(bobbed.Min(), -0.01f, 0.01f);

        coin.gameObject.SetActive(false);
        // Deactivating the coin puts it back at its start height.
        Assert.Equal(coinY, coin.localPosition.y, 2);
        pusher.position += Vector3.forward;
        pusher.gameObject.SetActive(false);
        pusher.gameObject.SetActive(true);
        // Moving the pusher and toggling it restores its original z position.
        Assert.Equal(pusherZ, pusher.position.z, 3);
    }

    [Fact]
    public void FacingShadowTrailPlaneAndEyesFollowTheirRules()
    {
        Play.StartRun();
        Transform cam = Camera.main.transform, board = Find("Billboard");
        cam.rotation = Quaternion.Euler(0, 30, 0);
        Host.Frame();
        // The billboard faces the opposite way to the camera's forward vector after one frame.
        Assert.True(Vector3.Distance(-cam.forward, board.forward) < 0.001f);

        GameObject leader = Play.Level.CurrentPlayableCharacters[0].gameObject;
        Transform shadow = leader.transform.Find("Shadow");
        Quaternion turn = shadow.rotation;
        leader.transform.rotation = Quaternion.Euler(0, 0, 45);
        Host.Frame();
        // The shadow keeps its own rotation when the leader tilts.
        Assert.Equal(turn, shadow.rotation);

        GameControll.instance._vfxControll.PlaySmokeTrailPlayer(leader.transform);
        LineRenderer trail = leader.GetComponentInChildren<TrailControllerB>().GetComponent<LineRenderer>();
        Host.Frame();
        Vector3 before = trail.GetPosition(5);
        leader.transform.position += Vector3.up * 3;
        Host.Frame();
        // The first trail point follows the leader at once.
        Assert.Equal(leader.transform.position, trail.GetPosition(0));
        // The fifth point lags, rising only partway after the leader's jump.
        Assert.True(trail.GetPosition(5).y < trail.GetPosition(1).y && trail.GetPosition(5).y > before.y);

        GameObject look = Object.Instantiate(Resources.Load<GameObject>("example/Effects/powerUpTrail"));
        look.GetComponent<EffectVisualController>().powupType = EffectVisualController.TypeofPowup.Invulnerability;
        Host.Frame();
        // An Invulnerability power-up turns the sparks red.
        Assert.Equal(Color.red, look.transform.Find("Sparks").GetComponent<ParticleSystem>().startColor);

        Transform plane = Find("PlaneInSky");
        Host.Run(6);
        // After six seconds exactly one of Plane or Balloon is active under PlaneInSky.
        Transform flying = plane.Cast<Transform>().Single(t => t.gameObject.activeSelf && (t.name == "Plane" || t.name == "Balloon"));
        Vector3 at = flying.position;
        Host.Run(1);
        Assert.True(flying.position.x > at.x);

        Material eyes = leader.GetComponentInChildren<BlinkEyes>().GetComponent<Renderer>().material;
        var blinks = new List<float>();
        for (int i = 0; i < 600; i++) { Host.Frame(); blinks.Add(eyes.GetFloat("_Blink")); }
        Assert.Contains(1f, blinks);
        // The eyes close fully at some point in 600 frames and are open at the end.
        Assert.Equal(0, blinks.Last());
    }

    [Fact]
    public void TestBehavioursSlowTimeGrowAndCount()
    {
        Play.Scene("SR_Gameplay");
        GameObject test = new GameObject("Test");
        GameObject pivot = new GameObject("Pivot");
        test.AddComponent<VFX_DoTweens>().pivotBottom = pivot;
        Host.Frame();
        Host.Frame();
        // VFX_DoTweens halves the time scale within two frames and grows its pivot back to unit
        // scale.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.InRange(pivot.transform.localScale.x, 0.01f, 2);
        Host.Run(5);
        Assert.Equal(Vector3.one, pivot.transform.localScale);

        testsandra sandra = test.AddComponent<testsandra>();
        Host.Run(3.9f);
        Assert.Equal(0.5f, Time.timeScale);
        Host.Run(0.2f);
        // testsandra holds the time scale at 0.5 for about four seconds, then drops it to 0.2.
        Assert.Equal(0.2f, Time.timeScale);
        sandra.testTweener();
        Host.Run(0.5f);
        // testTweener shrinks the object first and returns it to unit scale later.
        Assert.True(test.transform.localScale.x < 1);
        Host.Run(10);
        Assert.Equal(Vector3.one, test.transform.localScale);

        // Restores normal time so that the counter below ticks in real seconds.
        Time.timeScale = 1;
        Text label = new GameObject("Tick").AddComponent<Text>();
        Set(label.gameObject.AddComponent<tickTack>(), "_tickTack", label);
        Host.Run(3.05f);
        // The counter shows the whole seconds elapsed: after 3.05 s it reads "3".
        Assert.Equal("3", label.text);

        GameObject late = new GameObject("Late");
        late.AddComponent<setActiceDelayed>().delay = 1;
        Host.Frame();
        Assert.False(late.activeSelf);   // hidden until its delay has passed
        Host.Run(1.05f);
        Assert.True(late.activeSelf);
    }

    static void Set(object target, string field, object value)
    {
        // Writes a non-public instance field; GetField returns null when no such field exists, so
        // a wrong name ends in a NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void SoundRulesPickClips()
    {
        Play.Scene("SR_Gameplay");
        SFXControll sfx = GameControll.instance._sfxControll;
        // The checkpoint clip is picked by range: 3 gives clip 0, 4 and 6 give clip 1, and 7 gives
        // clip 2.
        Assert.Equal(new[] { "checkPoint_0", "checkPoint_1", "checkPoint_1", "checkPoint_2" }, new[] { 3, 4, 6, 7 }.Select(n => sfx.GetCheckPoint(n).name));
        // Forty random draws are expected to produce both jump clips and no others.
        Assert.Equal(new[] { "characterJump_0", "characterJump_1" }, Enumerable.Range(0, 40).Select(i => sfx.GetCharacterJump().name).Distinct().OrderBy(n => n));
        Assert.Equal(new[] { "characterDies_0", "characterDies_1" }, Enumerable.Range(0, 40).Select(i => sfx.GetCharacterDies().name).Distinct().OrderBy(n => n));

        PlayerPrefs.SetInt("muteSong", 1);
        AudioSource song = Sources[0];
        sfx.StartMatch();
        Host.Run(4);
        // With music muted, the match falls back to normalSong on the main source.
        Assert.Equal("normalSong", song.clip.name);
        PlayerPrefs.SetInt("muteSong", 0);
        sfx.StartMatch();
        // Unmuted, the match starts the song at 0.7 volume, then raises it to 1 after the "start"
        // clip.
        Assert.Equal(0.7f, song.volume);
        Host.Run(2.8f);
        Assert.Equal("start", Host.Played.Last().name);
        Assert.Equal(1, song.volume);
        Host.Run(1);
        Assert.Equal("gamePlaySong", song.clip.name);
        Assert.True(song.isPlaying);

        song.time = 12.5f;
        sfx.ChangeGamePlaySong();
        Assert.Equal("highScoreSong", song.clip.name);
        // Switching to the high-score song keeps the playback position.
        Assert.Equal(12.5f, song.time);
    }

    [Fact]
    public void PowerUpLoopFadesOutAndTheVideoGivesBackTheVolume()
    {
        Play.Scene("SR_Gameplay");
        SFXControll sfx = GameControll.instance._sfxControll;
        AudioSource song = Sources[0], loop = Sources[1];
        song.time = 4;
        sfx.PlayExtraJump(2);
        // The power-up loop starts at the main song's current time.
        Assert.True(loop.isPlaying && loop.clip.name == "powerUpLoop" && loop.time == 4);
        Host.Run(1.9f);
        Assert.Equal(1, loop.volume);
        Host.Run(1.5f);
        // The loop stays at full volume for its duration, then fades to silence but keeps playing.
        Assert.Equal(0, loop.volume);
        Assert.True(loop.isPlaying);
        Host.Run(50);
        Assert.False(loop.isPlaying);
        // Volume is reset after the loop stops.
        Assert.Equal(1, loop.volume);   // heard again at the next pickup

        AudioListener.volume = 0.6f;
        sfx.AudioAfterVideo(true);
        // AudioAfterVideo(true) mutes the listener, and false restores the earlier 0.6.
        Assert.Equal(0, AudioListener.volume);
        sfx.AudioAfterVideo(false);
        Assert.Equal(0.6f, AudioListener.volume);
    }

    [Fact]
    public void MultiKeyDictionaryLooksUpByTwoKeys()
    {
        var table = new MultiKeyDictionary<string, int, string>();
        // Writing through the first indexer creates the inner dictionary for "fruit".
        table["fruit"][3] = "apple";

        Assert.Equal("apple", table["fruit"][3]);
        Assert.True(table.ContainsKey("fruit", 3));
        Assert.False(table.ContainsKey("fruit", 4));
        Assert.False(table.ContainsKey("coin", 3));
        // The two-key ContainsKey did not add "coin", so the one-key check is still false.
        Assert.False(table.ContainsKey("coin"));

        Dictionary<int, string> empty = table["coin"];
        Assert.Empty(empty);
        // Reading table["coin"] created an empty inner dictionary, so the key now exists.
        Assert.True(table.ContainsKey("coin"));
    }
}
