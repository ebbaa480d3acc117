using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using MoreMountains.InfiniteRunnerEngine;

public class Scratch
{
    readonly ITestOutputHelper o;
    public Scratch(ITestOutputHelper o) { this.o = o; }
    static string Herd() { return string.Join(",", Play.Level.CurrentPlayableCharacters.Select(p => string.Join("/", p.GetComponentsInChildren<MeshRenderer>().Select(m => m.material.name)))); }

    [Fact]
    public void Shop()
    {
        Play.Scene("SR_Gameplay");
        Host.Run(1.5f);
        var cards = UnityEngine.Object.FindObjectsOfType<CharacterCost>();
        var cam = GameObject.Find("UICamera").GetComponent<Camera>();
        Action<string> tap = n => { Host.Press(cam.WorldToScreenPoint(cards.First(c => c.animalName == n).transform.position)); Host.Frame(); Host.Release(); Host.Frame(); Host.Run(0.5f); };
        tap("Zebra");
        o.WriteLine("conf " + GameObject.Find("BuyCharacterConfirmation")?.activeSelf);
        Host.Click(GameObject.Find("BuyCharacterConfirmation/Close"), Play.Gui.CloseConfirmation);
        tap("Rhino");
        o.WriteLine("herd " + Herd());
        tap("Pug");
        o.WriteLine("store " + Play.Gui.openedStore);
        Host.Click(GameObject.Find("WindowStore/Close"), Play.Gui.CloseStore);
        Host.Run(0.6f);
        PlayerPrefs.SetInt("coins", 500);
        tap("Elephant");
        Host.Click(GameObject.Find("BuyCharacterConfirmation/Buy"), Play.Gui.BuyCharacter);
        Host.Run(0.5f);
        o.WriteLine("herd " + Herd() + " coins " + PlayerPrefs.GetInt("coins") + " " + PlayerPrefs.GetInt("ElephantItem"));
        o.WriteLine(Host.Screen());
        o.WriteLine(string.Join("\n", Host.Log));
        Play.Level.AddAnimalBundle("Pug");
        o.WriteLine("herd " + Herd());
    }

    [Fact]
    public void Pause()
    {
        Play.StartRun();
        var gui = Play.Gui;
        Host.Click(GameObject.Find("PauseButton"), gui.OpenPauseWindow);
        Host.Run(0.5f);
        var song = GameObject.Find("Song").GetComponent<AudioSource>();
        o.WriteLine("ts " + Time.timeScale + " song " + song.isPlaying + " win " + GameObject.Find("WindowPause").activeSelf);
        o.WriteLine(Host.Screen());
        Host.Click(GameObject.Find("WindowPause/Resume"), gui.ResumeGame);
        o.WriteLine("ts " + Time.timeScale + " song " + song.isPlaying + " win " + GameObject.Find("WindowPause").activeSelf);
        o.WriteLine(string.Join("\n", Host.Log));
    }

    [Fact]
    public void Settings()
    {
        Play.Scene("SR_Gameplay");
        Host.Run(1);
        var gui = Play.Gui;
        var sfx = GameControll.instance._sfxControll;
        Host.Click(GameObject.Find("SettingsButton"), gui.OpenWindowSeetings);
        Host.Frame();
        o.WriteLine("can " + gui.canSelectCharacter + " " + GameObject.Find("WindowSettings").activeSelf);
        o.WriteLine(Host.Screen());
        var song = GameObject.Find("Song").GetComponent<AudioSource>();
        Host.Click(GameObject.Find("WindowSettings/Music"), sfx.MuteMusic);
        o.WriteLine("vol " + song.volume + " " + PlayerPrefs.GetInt("muteSong") + " " + GameObject.Find("WindowSettings/Music/Mute").activeSelf);
        Host.Click(GameObject.Find("WindowSettings/Sound"), sfx.MuteAll);
        o.WriteLine("lis " + AudioListener.volume + " " + PlayerPrefs.GetInt("muteAll") + " " + GameObject.Find("WindowSettings/Sound/Mute").activeSelf);
        var lab = GameObject.Find("WindowSettings/OnOffSong/Text").GetComponent<Text>();
        for (int i = 0; i < 3; i++) { Host.Click(GameObject.Find("WindowSettings/OnOffSong"), () => sfx.OnOffSong(lab)); o.WriteLine(lab.text + " " + song.volume + " " + AudioListener.volume); }
        Host.Click(GameObject.Find("WindowSettings/Notifications"), gui.EnableNotification);
        o.WriteLine("notif " + PlayerPrefs.GetInt("notificationEnabled") + GameObject.Find("WindowSettings/Notifications/Mute").activeSelf);
        Host.Click(GameObject.Find("WindowSettings/Close"), gui.CloseWindowSettings);
        o.WriteLine("can " + gui.canSelectCharacter + " " + GameObject.Find("WindowSettings").activeSelf);
        Application.platform = RuntimePlatform.Android;
        SceneManager.LoadScene("SR_Gameplay"); Host.Frame();
        o.WriteLine("marks " + GameObject.Find("WindowSettings/Music/Mute").activeSelf + GameObject.Find("WindowSettings/Sound/Mute").activeSelf + GameObject.Find("WindowSettings/Notifications/Mute").activeSelf + GameObject.Find("WindowSettings/ExitGame").activeSelf);
        o.WriteLine("pmarks " + GameObject.Find("WindowPause/Music/Mute").activeSelf + GameObject.Find("WindowPause/Sound/Mute").activeSelf);
        Host.Click(GameObject.Find("WindowSettings/ExitGame"), GameObject.Find("WindowSettings").GetComponent<SettingsController>().ExitGame);
        o.WriteLine("quit " + Host.QuitRequested);
        o.WriteLine(string.Join("\n", Host.Log));
    }

    [Fact]
    public void Notif()
    {
        LocalNotificationAndroid.Sent.Clear();
        Play.Scene("SR_Gameplay");
        PlayerPrefs.SetInt("notificationEnabled", 1);
        SceneManager.LoadScene("SR_Gameplay"); Host.Frame();
        o.WriteLine("t " + PlayerPrefs.GetString("timeNotif"));
        PlayerPrefs.SetString("timeNotif", (DateTime.Now.AddHours(-24.5)).Ticks.ToString());
        SceneManager.LoadScene("SR_Gameplay"); Host.Frame();
        o.WriteLine("sent " + LocalNotificationAndroid.Sent.Count + " " + LocalNotificationAndroid.Sent.LastOrDefault()?.message);
        o.WriteLine(string.Join("\n", Host.Log));
    }

    [Fact]
    public void Rate()
    {
        Play.Scene("SR_Gameplay");
        PlayerPrefs.SetInt("claims", 5);
        SceneManager.LoadScene("SR_Gameplay"); Host.Frame();
        o.WriteLine("shown " + PaperPlaneTools.RateBox.Instance.Statistics.DialogShownCount);
        var rate = UnityEngine.Object.FindObjectOfType<RateUsSystem>(); 
        o.WriteLine("rate " + rate);
        Host.Click(GameObject.Find("WindowSettings/RateUs"), rate.clickBtnRate);
        PaperPlaneTools.RateBox.Instance.Statistics.DialogIsRated = true;
        Host.Click(GameObject.Find("WindowSettings/RateUs"), rate.clickBtnRate);
        o.WriteLine("shown " + PaperPlaneTools.RateBox.Instance.Statistics.DialogShownCount + " " + string.Join(",", Host.OpenedURLs));
        o.WriteLine(string.Join("\n", Host.Log));
    }
}
