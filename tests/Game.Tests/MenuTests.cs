/*
 * Tests menus and services in the gameplay and start scenes: pause, sound and notification
 * settings, the animal shop, the stampede screen, reminder notifications and the rate dialog. Most
 * tests seed PlayerPrefs and then reload the scene with Relaunch, which skips Host.Reset, so the
 * startup code runs against the state the test has just written. Clicks go through Host.Click with
 * the handler to call, while shop taps use screen positions from the UI camera through Host.Press
 * and Host.Release. The expected values come from the assertions: costs, key names, time windows
 * and claim counts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using MoreMountains.InfiniteRunnerEngine;
using PaperPlaneTools;
using Xunit;

// E: menus and services (pause, settings, shop, StartScreen, notifications, rate us).
public class MenuTests
{
    /// <summary>
    /// Transform.Find also reaches inactive children, so closed windows and hidden marks can be
    /// checked; only GUIManager itself must be active.
    /// </summary>
    static GameObject Hud(string path) { return GameObject.Find("GUIManager").transform.Find("Canvas/" + path).gameObject; }
    static AudioSource Song { get { return GameObject.Find("Song").GetComponent<AudioSource>(); } }
    /// <summary>
    /// The leader is identified by its mesh's name, such as "Character_Zebra(Clone)", which is why
    /// the tests compare with StartsWith.
    /// </summary>
    static string Leader { get { return Play.Level.CurrentPlayableCharacters[0].GetComponent<PlayerMinion>().mesh3d.name; } }

    /// The game started again with the saved prefs.
    static void Relaunch(string scene = "SR_Gameplay")
    {
        // Unlike Play.Scene, this skips Host.Reset and Scenes.AddAll, so the load sees whatever
        // the test has set.
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>
    /// First throws if no card carries the name, so a missing animal fails the test at once.
    /// </summary>
    static CharacterCost Card(string animal) { return UnityEngine.Object.FindObjectsOfType<CharacterCost>().First(c => c.animalName == animal); }

    static Vector3 OnScreen(string animal)
    {
        // The card's world position is projected through the UI camera to the screen point that
        // Host.Press expects.
        return GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(Card(animal).transform.position);
    }

    /// <summary>
    /// Down and up fall on separate frames, as a real tap does, so per-frame input code sees both
    /// edges.
    /// </summary>
    static void Tap(string animal)
    {
        Host.Press(OnScreen(animal));
        Host.Frame();
        Host.Release();
        Host.Frame();
    }

    /// The gameplay scene's main screen with the shop's cards made.
    static void Shop(int coins, params string[] owned)
    {
        // Prefs are written after the first load and before Relaunch, so the shop builds its cards
        // from them; the extra second lets the cards finish building.
        Play.Scene("SR_Gameplay");
        PlayerPrefs.SetInt("coins", coins);
        foreach (string animal in owned) PlayerPrefs.SetInt(animal + "Item", 1);
        Relaunch();
        Host.Run(1);
    }

    // ---------------------------------------------------------------- pause

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        Play.StartRun();
        Assert.True(Song.isPlaying);

        Host.Click(GameObject.Find("PauseButton"), Play.Gui.OpenPauseWindow);
        Host.Run(0.5f);
        // Opening pause takes effect within half a second: the window shows, time stops, the song
        // pauses and the manager's flag is set.
        Assert.True(Hud("WindowPause").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Song.isPlaying);
        Assert.True(GameManager.Instance.isPause);

        Host.Click(Hud("WindowPause/Resume"), Play.Gui.ResumeGame);
        Assert.False(Hud("WindowPause").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Song.isPlaying);
        Assert.False(GameManager.Instance.isPause);
    }

    // ---------------------------------------------------------------- settings

    [Fact]
    public void SettingsMuteButtonsToggleVolumeFlagAndMark()
    {
        Shop(1000);
        Host.Click(GameObject.Find("SettingsButton"), Play.Gui.OpenWindowSeetings);
        Host.Frame();
        Assert.True(Hud("WindowSettings").activeSelf);
        // no animal is picked while the settings are open
        Tap("Elephant");
        Assert.False(Hud("BuyCharacterConfirmation").activeSelf);

        SFXControll sfx = GameControll.instance._sfxControll;
        GameObject music = Hud("WindowSettings/Music"), sound = Hud("WindowSettings/Sound"), notes = Hud("WindowSettings/Notifications");
        // Each click toggles the music: muted means volume 0, pref 1 and the Mute mark shown, and
        // unmuted restores volume 0.8 and pref 0.
        Host.Click(music, sfx.MuteMusic);
        Assert.Equal(0f, Song.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("muteSong"));
        Assert.True(music.transform.Find("Mute").gameObject.activeSelf);
        Host.Click(music, sfx.MuteMusic);
        Assert.Equal(0.8f, Song.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("muteSong"));
        Assert.False(music.transform.Find("Mute").gameObject.activeSelf);

        // Sound mutes through AudioListener.volume, so it covers every source and not only the
        // song.
        Host.Click(sound, sfx.MuteAll);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("muteAll"));
        Assert.True(sound.transform.Find("Mute").gameObject.activeSelf);
        Host.Click(sound, sfx.MuteAll);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("muteAll"));

        // The notification flag works the other way round: pref 0 means disabled, and it is shown
        // with the Mute mark.
        Host.Click(notes, Play.Gui.EnableNotification);
        Assert.Equal(0, PlayerPrefs.GetInt("notificationEnabled"));
        Assert.True(notes.transform.Find("Mute").gameObject.activeSelf);
        Host.Click(notes, Play.Gui.EnableNotification);
        Assert.Equal(1, PlayerPrefs.GetInt("notificationEnabled"));
        Assert.False(notes.transform.Find("Mute").gameObject.activeSelf);

        Host.Click(Hud("WindowSettings/Close"), Play.Gui.CloseWindowSettings);
        Assert.False(Hud("WindowSettings").activeSelf);
        Tap("Elephant");
        Assert.True(Hud("BuyCharacterConfirmation").activeSelf);
    }

    [Fact]
    public void OnOffSongCyclesMusicOffAllOffAllOn()
    {
        Play.Scene("SR_Gameplay");
        Text label = Hud("WindowSettings/OnOffSong/Text").GetComponent<Text>();
        // Each click calls OnOffSong with the label, which the handler rewrites.
        Action click = () => Host.Click(label.transform.parent.gameObject, () => GameControll.instance._sfxControll.OnOffSong(label));

        click();
        // The label names the next step: after the first click the music is off and the label
        // offers "Mute all", after the second everything is off and it offers "Sounds ON", and
        // after the third everything is on again and it offers "No music".
        Assert.Equal("Mute all", label.text);
        Assert.Equal(0f, Song.volume);
        Assert.Equal(1f, AudioListener.volume);
        click();
        Assert.Equal("Sounds ON", label.text);
        Assert.Equal(0f, AudioListener.volume);
        click();
        Assert.Equal("No music", label.text);
        Assert.Equal(0.8f, Song.volume);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void SavedMarksShowInSettingsAndPauseAndExitOnlyOnAndroid()
    {
        Play.Scene("SR_Gameplay");
        Host.Click(GameObject.Find("SettingsButton"), Play.Gui.OpenWindowSeetings);
        Host.Frame();
        foreach (string mark in new[] { "Music/Mute", "Sound/Mute", "Notifications/Mute" }) Assert.False(Hud("WindowSettings/" + mark).activeSelf);
        // Before the platform is set, the exit button stays hidden.
        Assert.False(Hud("WindowSettings/ExitGame").activeSelf);

        PlayerPrefs.SetInt("muteSong", 1);
        PlayerPrefs.SetInt("muteAll", 1);
        PlayerPrefs.SetInt("notificationEnabled", 0);
        // With the platform set to Android, the relaunch must show ExitGame, and the saved prefs
        // must apply the mute volumes at load, before any window opens.
        Application.platform = RuntimePlatform.Android;
        Relaunch();
        Assert.Equal(0f, Song.volume);
        Assert.Equal(0f, AudioListener.volume);
        Host.Click(GameObject.Find("SettingsButton"), Play.Gui.OpenWindowSeetings);
        Host.Frame();
        foreach (string mark in new[] { "Music/Mute", "Sound/Mute", "Notifications/Mute" }) Assert.True(Hud("WindowSettings/" + mark).activeSelf);
        GameObject exit = Hud("WindowSettings/ExitGame");
        Assert.True(exit.activeSelf);
        Host.Click(exit, Hud("WindowSettings").GetComponent<SettingsController>().ExitGame);
        Assert.True(Host.QuitRequested);

        Host.Click(GameObject.Find("TapToPlay"), Play.Gui.StartGame);
        Host.Click(GameObject.Find("PauseButton"), Play.Gui.OpenPauseWindow);
        Host.Frame();
        // The pause window shows the same saved marks as the settings.
        Assert.True(Hud("WindowPause/Music/Mute").activeSelf);
        Assert.True(Hud("WindowPause/Sound/Mute").activeSelf);
    }

    // ---------------------------------------------------------------- shop

    [Fact]
    public void BuyingAnAnimalTakesCoinsAndPutsItAtTheFront()
    {
        Shop(500);
        Tap("Zebra");
        Assert.True(Hud("BuyCharacterConfirmation").activeSelf);
        // With 500 coins, the Zebra costs 400 and leaves 100 after the purchase.
        Assert.Equal("400", Hud("BuyCharacterConfirmation/Cost").GetComponent<Text>().text);
        Assert.NotNull(Hud("BuyCharacterConfirmation").transform.Find("MainSceenCharacter(Clone)/Character_Zebra(Clone)"));
        // Closed and opened again, one preview stage stays.
        Host.Click(Hud("BuyCharacterConfirmation/Close"), Play.Gui.CloseConfirmation);
        Host.Frame();
        // Closing removes the preview stage, and the half-second wait spaces the next tap enough
        // to be accepted.
        Assert.Null(Hud("BuyCharacterConfirmation").transform.Find("MainSceenCharacter(Clone)"));
        Host.Run(0.5f);
        Tap("Zebra");
        // Reopening must not stack a second stage on the first.
        Assert.Single(Hud("BuyCharacterConfirmation").transform.Cast<Transform>(), t => t.name == "MainSceenCharacter(Clone)");

        Host.Click(Hud("BuyCharacterConfirmation/Buy"), Play.Gui.BuyCharacter);
        Host.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("ZebraItem"));
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        Assert.Equal("100", Play.Gui.coinCounter.text);
        Assert.False(Hud("BuyCharacterConfirmation").activeSelf);
        Assert.StartsWith("Character_Zebra", Leader);
        // The bought Zebra leads, and the count of playable characters stays at 3.
        Assert.Equal(3, Play.Level.CurrentPlayableCharacters.Count);
        Assert.True(Card("Zebra").transform.Find("Equip").gameObject.activeSelf);
        Assert.False(Card("Zebra").transform.Find("Buy").gameObject.activeSelf);
    }

    [Fact]
    public void CardsRunCheapestFirstWithBadgeAndBundle()
    {
        Shop(0);
        CharacterCost[] cards = UnityEngine.Object.FindObjectsOfType<CharacterCost>();
        // Cards are expected in this order, with Rhino owned by default.
        Assert.Equal(new[] { "Rhino", "Elephant", "Zebra", "Pug" }, cards.Select(c => c.animalName));
        Func<string, string, bool> shown = (animal, part) => Card(animal).transform.Find(part).gameObject.activeSelf;
        Func<string, string> cost = animal => Card(animal).transform.Find("Cost").GetComponent<Text>().text;

        Assert.True(shown("Rhino", "Equip"));
        Assert.False(shown("Rhino", "Buy"));
        Assert.Equal("300", cost("Elephant"));
        Assert.True(shown("Elephant", "Buy"));
        Assert.False(shown("Elephant", "Discount"));
        // Only Zebra shows a discount badge; Pug shows "BUY" instead of a price and no Equip or
        // Discount, the marks of the bundle.
        Assert.Equal("-20%", Card("Zebra").transform.Find("Discount/Text").GetComponent<Text>().text);
        Assert.True(shown("Zebra", "Discount"));
        Assert.Equal("BUY", cost("Pug"));
        Assert.False(shown("Pug", "Equip"));
        Assert.False(shown("Pug", "Discount"));
    }

    [Fact]
    public void BundleAndTooFewCoinsOpenTheStore()
    {
        Shop(100);
        // Tapping the bundle animal opens the store, not the confirmation.
        Tap("Pug");
        Assert.True(Hud("WindowStore").activeSelf);
        Assert.False(Hud("BuyCharacterConfirmation").activeSelf);
        // the store sells the bundle
        Play.Level.AddAnimalBundle("Pug");
        Assert.StartsWith("Character_Pug", Leader);
        Host.Click(Hud("WindowStore/Close"), Play.Gui.CloseStore);
        Assert.False(Hud("WindowStore").activeSelf);
        // This tap comes right after the last one and is ignored; after the half-second wait it is
        // accepted.
        Tap("Elephant");
        Assert.False(Hud("BuyCharacterConfirmation").activeSelf);

        Host.Run(0.5f);
        Tap("Elephant");
        // With 100 coins against the Elephant's 300, buying opens the store and changes no coins,
        // ownership or leader.
        Host.Click(Hud("BuyCharacterConfirmation/Buy"), Play.Gui.BuyCharacter);
        Assert.True(Hud("WindowStore").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("ElephantItem"));
        Assert.Equal(100, PlayerPrefs.GetInt("coins"));
        Assert.StartsWith("Character_Pug", Leader);
    }

    [Fact]
    public void ADragIsNoTapAndTapsAreSpaced()
    {
        Shop(0, "Zebra", "Elephant");
        Host.Press(OnScreen("Zebra"));
        Host.Frame();
        // The pointer moves 60 pixels between press and release, so this counts as a drag and the
        // leader stays Rhino.
        Host.Move(OnScreen("Zebra") + new Vector3(60, 0, 0));
        Host.Frame();
        Host.Release();
        Host.Frame();
        Assert.StartsWith("Character_Rhino", Leader);

        Tap("Zebra");
        Assert.StartsWith("Character_Zebra", Leader);
        // An immediate second tap is ignored, but one after 0.4 s is accepted, so the gap between
        // taps lies at or below 0.4 s.
        Tap("Elephant");
        Assert.StartsWith("Character_Zebra", Leader);
        Host.Run(0.4f);
        Tap("Elephant");
        Assert.StartsWith("Character_Elephant", Leader);
        Assert.Equal(3, Play.Level.CurrentPlayableCharacters.Count);
    }

    // ---------------------------------------------------------------- StartScreen

    /// The event system's part: a pointer event delivered at the start of the next frame, before the scripts' Update.
    class NextFrame : MonoBehaviour
    {
        public Action deliver;
        void Start() { deliver(); Destroy(this); }
    }

    /// <summary>
    /// The controls under test read only pointerEnter from the event.
    /// </summary>
    static PointerEventData Over(GameObject go) { return new PointerEventData(EventSystem.current) { pointerEnter = go }; }

    [Fact]
    public void StartScreenDragsAnAnimalOntoTheStampede()
    {
        Play.Scene("StartScreen");
        MainScreen main = UnityEngine.Object.FindObjectOfType<MainScreen>();
        Host.Click(GameObject.Find("MyStampede"), main.MyStampede);
        Func<int, bool> locked = id => GameObject.Find("Character_" + id).transform.Find("Buy").gameObject.activeSelf;
        // Only animals 4, 5, 7, 8 and 11 start unlocked, with their Buy marks hidden.
        Assert.Equal(new[] { 4, 5, 7, 8, 11 }, Enumerable.Range(1, 12).Where(id => !locked(id)));
        Assert.True(GameObject.Find("Character_8").transform.Find("Image").GetComponent<Image>().raycastTarget);

        GameObject button = GameObject.Find("Character_8");
        SelectCharacterControl control = button.GetComponent<SelectCharacterControl>();
        SelectCharacterControl slot = GameObject.Find("Character").GetComponent<SelectCharacterControl>();
        GameObject image = button.transform.Find("Image").gameObject, target = GameObject.Find("Character2");
        Host.Press(new Vector3(540, 700));
        Host.Click(button, () => control.OnPointerDown(Over(image)));
        Host.Frame();
        Host.Move(new Vector3(540, 1360));
        control.OnDrag(Over(image));
        Host.Frame();
        // While dragging, CurrentSelection follows the pointer to its screen position.
        Assert.Equal(new Vector3(540, 1360), GameObject.Find("CurrentSelection").transform.position);
        slot.OnPointerEnter(Over(target));
        Host.Release();
        // The pointer leaves the slot on the frame after release, before that frame's Update, as
        // the event system would order it; the drop must still land on Character2.
        new GameObject("PointerExit").AddComponent<NextFrame>().deliver = () => slot.OnPointerExit(Over(target));
        Host.Frame();
        Assert.Equal("Character_8", target.GetComponent<Image>().sprite.name);

        Host.Click(GameObject.Find("Close"), main.CloseStampede);
        // After the drop and close, the three saved slots are 4, 8 and 7, so only the middle slot
        // changed.
        Assert.Equal("4 8 7", string.Join(" ", PlayerPrefs.GetString("character1"), PlayerPrefs.GetString("character2"), PlayerPrefs.GetString("character3")));

        Host.Click(GameObject.Find("MyStampede"), main.MyStampede);
        GameObject three = GameObject.Find("Character_3");
        Host.Click(three.transform.Find("Buy").gameObject, three.GetComponent<SelectCharacterControl>().BuyAnimal);
        // Buying animal 3 stores 1 under key "3" and unlocks its button for dragging.
        Assert.Equal(1, PlayerPrefs.GetInt("3"));
        Assert.False(locked(3));
        Assert.True(three.transform.Find("Image").GetComponent<Image>().raycastTarget);

        Host.Click(GameObject.Find("Play"), () => main.Play("SR_Gameplay"));
        Assert.Equal("SR_Gameplay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResetDataClearsThePrefsButTheFreeAnimalsComeBack()
    {
        Play.Scene("StartScreen");
        MainScreen main = UnityEngine.Object.FindObjectOfType<MainScreen>();
        PlayerPrefs.SetInt("3", 1);
        PlayerPrefs.SetInt("coins", 50);
        Host.Click(GameObject.Find("ResetData"), main.ResetData);
        // ResetData deletes every key checked here, including the free animal's "4".
        Assert.False(PlayerPrefs.HasKey("3"));
        Assert.False(PlayerPrefs.HasKey("coins"));
        Assert.False(PlayerPrefs.HasKey("4"));
        Relaunch("StartScreen");
        // On the next launch, the free animal 4 is marked owned again, while the bought 3 stays
        // gone.
        Assert.Equal(1, PlayerPrefs.GetInt("4"));
        Assert.False(PlayerPrefs.HasKey("3"));
    }

    // ---------------------------------------------------------------- notifications

    static void LastNotifiedHoursAgo(double hours)
    {
        // The last-notified time is stored as a string of DateTime ticks, moved back by the given
        // number of hours.
        PlayerPrefs.SetString("timeNotif", DateTime.Now.AddHours(-hours).Ticks.ToString());
        Relaunch();
    }

    [Fact]
    public void ALaunchADayAfterTheFirstSendsAReminder()
    {
        LocalNotificationAndroid.Sent.Clear();
        Play.Scene("SR_Gameplay");
        // The first launch records the time but sends nothing.
        Assert.True(PlayerPrefs.HasKey("timeNotif"));
        Assert.Empty(LocalNotificationAndroid.Sent);

        LastNotifiedHoursAgo(24.5);
        // At 24.5 hours, exactly one reminder is sent, titled as the assertion below expects, with
        // one of the localized texts notif1 to notif8, and no exception is logged.
        LocalNotificationAndroid.Notification sent = Assert.Single(LocalNotificationAndroid.Sent);
        UIHashtableLang lang = GameControll.instance.HashTableLang;
        Assert.Contains(sent.message, Enumerable.Range(1, 8).Select(i => lang.GetUITextTutorial("notif" + i)));
        Assert.Equal("Stampede Rampage", sent.title);
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void RemindersOnlyInThe24And48HourWindowsAndWhenEnabled()
    {
        Play.Scene("SR_Gameplay");
        // Worked windows: 23.5 h sends 0, 24.5 h sends 1, 30 h sends 0, 48.5 h sends 1 and 49.5 h
        // sends 0, so only the hour after each 24 and 48 mark counts.
        foreach (var (hours, count) in new[] { (23.5, 0), (24.5, 1), (30.0, 0), (48.5, 1), (49.5, 0) })
        {
            LocalNotificationAndroid.Sent.Clear();
            LastNotifiedHoursAgo(hours);
            Assert.Equal(count, LocalNotificationAndroid.Sent.Count);
        }

        LocalNotificationAndroid.Sent.Clear();
        PlayerPrefs.SetInt("notificationEnabled", 0);
        // With notifications disabled, even the 24.5-hour case sends nothing.
        LastNotifiedHoursAgo(24.5);
        Assert.Empty(LocalNotificationAndroid.Sent);
        PlayerPrefs.DeleteKey("timeNotif");
        Relaunch();
        // With notifications still disabled, a launch without a stored time also writes none,
        // unlike the first launch above.
        Assert.False(PlayerPrefs.HasKey("timeNotif"));
    }

    // ---------------------------------------------------------------- rate us

    [Fact]
    public void RateDialogAtTheFifthClaimAndTheButtonOpensTheStoreOnceRated()
    {
        Play.Scene("SR_Gameplay");
        Assert.Equal(0, RateBox.Instance.Statistics.DialogShownCount);
        PlayerPrefs.SetInt("claims", 5);
        Relaunch();
        // Five claims at launch show the rate dialog once.
        Assert.Equal(1, RateBox.Instance.Statistics.DialogShownCount);

        RateUsSystem rate = UnityEngine.Object.FindObjectOfType<RateUsSystem>();
        Host.Click(Hud("WindowSettings/RateUs"), rate.clickBtnRate);
        // Before rating, the button shows the dialog again and opens no URL.
        Assert.Equal(2, RateBox.Instance.Statistics.DialogShownCount);
        Assert.Empty(Host.OpenedURLs);
        RateBox.Instance.Statistics.DialogIsRated = true;
        Host.Click(Hud("WindowSettings/RateUs"), rate.clickBtnRate);
        Assert.Equal(2, RateBox.Instance.Statistics.DialogShownCount);
        // Once rated, the button opens the store page a single time instead of the dialog.
        Assert.Equal("market://details?id=com.privodor.stampederampage", Assert.Single(Host.OpenedURLs));
    }

    [Fact]
    public void RateDialogOnlyAt5And15And30ClaimsUnlessRated()
    {
        Play.Scene("SR_Gameplay");
        // Worked counts: the dialog shows only at exactly 5, 15 or 30 claims, not at 4, 14, 29 or
        // 31.
        foreach (var (claims, shown) in new[] { (4, 0), (5, 1), (14, 0), (15, 1), (29, 0), (30, 1), (31, 0) })
        {
            int before = RateBox.Instance.Statistics.DialogShownCount;
            PlayerPrefs.SetInt("claims", claims);
            Relaunch();
            Assert.Equal(shown, RateBox.Instance.Statistics.DialogShownCount - before);
        }

        RateBox.Instance.Statistics.DialogIsRated = true;
        PlayerPrefs.SetInt("claims", 15);
        int count = RateBox.Instance.Statistics.DialogShownCount;
        Relaunch();
        // A rated dialog is not shown again, even at 15 claims.
        Assert.Equal(count, RateBox.Instance.Statistics.DialogShownCount);
    }
}
