/*
 * Checks the pickups a herd collects in the start cluster: fruits, whose streak of three of one
 * colour adds a follower; coins, with a rising sound pitch; checkpoints, which multiply matches by
 * the herd size; timed power-ups; the cake; and magnetic coins. Pickup gives the scene's item or a
 * copy for tests that need more than one. Fruit always copies the first fruit with an id. Touch
 * sends OnTriggerEnter and runs one frame so the effects are visible to the asserts. Sfx reads the
 * AudioSources on the Song object by index.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// B: the herd and its pickups.
public class HerdTests
{
    static List<PlayableCharacter> Herd { get { return Play.Level.CurrentPlayableCharacters; } }
    static Collider Leader { get { return Herd[0].GetComponent<Collider>(); } }
    static PlayerMinion Lead { get { return Herd[0].GetComponent<PlayerMinion>(); } }

    /// <summary>The start cluster's pickup of that name, or a fresh copy of it (as a spawner would give).</summary>
    static GameObject Pickup(string name, bool copy = false)
    {
        GameObject go = GameObject.Find("Cluster_Start").transform.Find(name).gameObject;
        // The copy is named with "(Clone)", so Find(name) keeps returning the original on later
        // calls.
        return copy ? Object.Instantiate(go, go.transform.parent) : go;
    }

    static GameObject Touch(GameObject pickup, Collider by)
    {
        pickup.SendMessage("OnTriggerEnter", by);
        Host.Frame();
        return pickup;
    }

    static GameObject Fruit(int id)
    {
        // Searches inactive children too; with no fruit of that id it returns null, and Touch then
        // throws.
        foreach (MatchObject fruit in GameObject.Find("Cluster_Start").GetComponentsInChildren<MatchObject>(true))
        {
            if (fruit.id == id) return Object.Instantiate(fruit.gameObject, fruit.transform.parent);
        }
        return null;
    }

    /// <summary>The sources SFXControll adds beside the song: 1 power-up loop, 2 coins, 3 matches.</summary>
    static AudioSource Sfx(int i) { return GameObject.Find("Song").GetComponents<AudioSource>()[i]; }

    /// <summary>
    /// The streak icon for fruit colour i.
    /// </summary>
    static bool IconOn(int i) { return GameObject.Find("GameplayElements").transform.Find("Match_" + i).gameObject.activeSelf; }
    static string CornerNumber { get { return GameObject.Find("CornerFruit").transform.Find("Number").GetComponent<Text>().text; } }

    [Fact]
    public void ThreeFruitsOfAColourBringAFollower()
    {
        Play.StartRun();
        Host.Run(1);
        int herd = Herd.Count;

        Touch(Fruit(0), Leader);
        // One fruit counts one match and makes the leader glow (fade 1).
        Assert.Equal("1 Matches", Play.Gui.matchScore.text);
        Assert.Equal(1, Lead.mesh3d.GetComponent<Renderer>().material.GetFloat("_GlowFade"));
        Assert.True(IconOn(0));
        Assert.Equal("x1", CornerNumber);
        float pitch = Sfx(3).pitch;

        Touch(Fruit(0), Leader);
        // The match sound rises in pitch along a streak.
        Assert.True(Sfx(3).pitch > pitch);
        Assert.Equal("x2", CornerNumber);
        Touch(Fruit(0), Leader);

        // The third fruit adds a follower with the fruit's id 0, green. The leader goes back to id
        // -1 without glow, and matches become 3 + a bonus of 5 = 8.
        Assert.Equal(herd + 1, Herd.Count);
        Assert.Equal(0, Herd[herd].GetComponent<PlayerMinion>().id);
        Assert.Equal("Green", Herd[herd].GetComponent<PlayerMinion>().model.GetComponent<Renderer>().material.name);
        Assert.Equal(-1, Lead.id);
        Assert.Equal(0, Lead.mesh3d.GetComponent<Renderer>().material.GetFloat("_GlowFade"));
        Assert.Equal(3 + 5, GameControll.instance.matchCounter);
        Assert.Equal("8 Matches", Play.Gui.matchScore.text);
        Assert.Equal("x" + (herd + 1), GameObject.Find("StampedeCounter").GetComponent<Shake>().number.text);
        Assert.Equal("x3", CornerNumber);
        Assert.Contains("COMBO!", Host.Screen());
    }

    [Fact]
    public void AnotherFruitRestartsTheStreak()
    {
        Play.StartRun();
        int herd = Herd.Count;
        Touch(Fruit(0), Leader);
        Touch(Fruit(0), Leader);

        // A follower's touch is credited to the leader.
        Touch(Fruit(1), Herd[1].GetComponent<Collider>());
        // The streak restarts at 1 with the new colour, and the icon of the first colour stays on.
        Assert.Equal(1, Lead.currentMatchCounter);
        Assert.Equal(1, Lead.lastMatchColor);
        Assert.Equal("Blue", Lead.model.GetComponent<Renderer>().material.name);
        Assert.True(IconOn(0));
        Assert.False(IconOn(1));
        Assert.Equal("x1", CornerNumber);

        Touch(Fruit(1), Leader);
        Touch(Fruit(1), Leader);
        Assert.Equal(herd + 1, Herd.Count);
        Assert.Equal(1, Herd[herd].GetComponent<PlayerMinion>().id);
        // 2 matches of colour 0 + 3 of colour 1 + the bonus of 5 = 10.
        Assert.Equal(5 + 5, GameControll.instance.matchCounter);
    }

    [Fact]
    public void CoinsCountAndPowerItemsOnlyHide()
    {
        Play.StartRun();
        Touch(Pickup("Coin"), Leader);
        Touch(Pickup("FloatingCoin"), Herd[2].GetComponent<Collider>());

        // Coins count whether the leader or a follower takes them.
        Assert.Equal(2, Play.Level.currentCoins);
        Assert.Equal("2", Play.Gui.coinCounter.text);
        Assert.False(Pickup("Coin").activeSelf);
        GameObject power = Touch(Pickup("PowerItem"), Leader);
        // The power item only hides; the coin count stays at 2.
        Assert.False(power.activeSelf);
        Assert.Equal(2, Play.Level.currentCoins);
    }

    [Fact]
    public void CoinPitchRisesToAtMost13AndFallsBackAfterASecond()
    {
        Play.StartRun();
        List<float> pitches = new List<float>();
        // Nine fresh copies, so each touch hits an untouched coin.
        for (int i = 0; i < 9; i++)
        {
            Touch(Pickup("Coin", true), Leader);
            pitches.Add(Sfx(2).pitch);
        }
        // The first coin plays at 1, then the pitch rises; it reaches the 1.3 cap by the ninth
        // coin and never goes past it.
        Assert.Equal(1, pitches[0]);
        Assert.True(pitches[1] > 1);
        Assert.All(pitches, p => Assert.True(p <= 1.3f, "pitch " + p));
        Assert.Equal(1.3f, pitches[8]);

        // After more than a second without coins the pitch falls back to 1.
        Host.Run(1.1f);
        Touch(Pickup("Coin", true), Leader);
        Assert.Equal(1, Sfx(2).pitch);
    }

    [Fact]
    public void CheckpointMultipliesTheMatchesByTheHerd()
    {
        Play.StartRun();
        GameControll.instance.matchCounter = 4;
        GameObject checkPoint = Pickup("CheckPoint");

        // A follower at the checkpoint changes nothing.
        Touch(checkPoint, Herd[1].GetComponent<Collider>());
        Assert.Equal(4, GameControll.instance.matchCounter);

        Host.Played.Clear();
        Touch(checkPoint, Leader);
        // Only the leader triggers it: 4 × 3 animals = 12.
        Assert.Equal(4 * Herd.Count, GameControll.instance.matchCounter);
        Assert.Equal(4 * Herd.Count + " Matches", Play.Gui.matchScore.text);
        Assert.Equal("checkPoint_0", Host.Played[0].name);
    }

    [Fact]
    public void CheckpointSoundFollowsTheHerdSize()
    {
        Play.StartRun();
        GameObject checkPoint = Pickup("CheckPoint");
        // herd size -> clip: up to 3, 4 to 6, over 6
        var expected = new Dictionary<int, string> { { 3, "checkPoint_0" }, { 4, "checkPoint_1" }, { 6, "checkPoint_1" }, { 7, "checkPoint_2" } };
        foreach (var pair in expected)
        {
            while (Herd.Count < pair.Key) Play.Level.addCharacter(0, null);
            Host.Played.Clear();
            Touch(checkPoint, Leader);
            Assert.Equal(pair.Value, Host.Played[0].name);
        }
    }

    [Fact]
    public void PowerUpsGiveJumpsInvulnerabilityAndSpacingForTheirTime()
    {
        Play.StartRun();
        Host.Run(1);
        LevelManager level = Play.Level;
        // Extra jumps set beforehand are cleared when the flight power ends.
        level.extraJumps = 2;

        Touch(Pickup("Pow_01"), Leader);
        Assert.True(level.jumpPOW);
        Assert.Contains("FLY!", Host.Screen());
        Assert.True(GameObject.Find("PowTime").activeSelf);
        Assert.NotNull(Herd[0].GetComponentInChildren<EffectVisualController>());
        Host.Run(2);
        // Pow_01 lasts about 4 s: half the time bar is left at 2 s and the power is gone by 4.1 s.
        Assert.InRange(GameObject.Find("PowTime").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Host.Run(2.1f);
        Assert.False(level.jumpPOW);
        Assert.Equal(0, level.extraJumps);
        // GameObject.Find returns null for an inactive object, so this shows the bar is hidden.
        Assert.Null(GameObject.Find("PowTime"));

        Touch(Pickup("Pow_02"), Leader);
        Assert.True(level.invulnerability);
        Assert.Contains("RAMPAGE!", Host.Screen());
        Host.Run(4.1f);
        Assert.False(level.invulnerability);

        float spacing = level.DistanceBetweenCharacters;
        Touch(Pickup("Pow_03"), Leader);
        // Spacing is halved for about 4 s.
        Assert.Equal(spacing * 0.5f, level.DistanceBetweenCharacters);
        Host.Run(4.1f);
        Assert.Equal(spacing, level.DistanceBetweenCharacters);
    }

    [Fact]
    public void TwoSpacingPickupsEachUndoTheirOwnHalving()
    {
        Play.StartRun();
        LevelManager level = Play.Level;
        float spacing = level.DistanceBetweenCharacters;
        GameObject second = Pickup("Pow_03", true);
        Touch(Pickup("Pow_03"), Leader);
        Assert.Equal(spacing * 0.5f, level.DistanceBetweenCharacters);
        Host.Run(1);
        Touch(second, Leader);
        // Halved twice, to a quarter. At 4.1 s the first pickup's halving is undone (half), and at
        // 5.1 s the second's (full).
        Assert.Equal(spacing * 0.25f, level.DistanceBetweenCharacters);
        Host.Run(3.1f);
        Assert.Equal(spacing * 0.5f, level.DistanceBetweenCharacters);
        Host.Run(1);
        Assert.Equal(spacing, level.DistanceBetweenCharacters);
    }

    [Fact]
    public void NewInvulnerabilityIsNotEndedByAnOlderOne()
    {
        Play.StartRun();
        GameObject second = Pickup("Pow_02", true), third = Pickup("Pow_02", true);
        Touch(Pickup("Pow_02"), Leader);
        // Pickups at 0 s and 3 s: still invulnerable at 4.5 s, when the first would be over, and
        // off by 7.1 s.
        Host.Run(3);
        Touch(second, Herd[1].GetComponent<Collider>());

        Host.Run(1.5f);
        Assert.True(Play.Level.invulnerability);
        Host.Run(2.6f);
        Assert.False(Play.Level.invulnerability);

        // Nor by the blinking of a hit before it: the first hit's 3 s are over, the second's not.
        Play.Level.KillCharacter(Herd[2], false);
        Host.Run(1);
        Play.Level.KillCharacter(Herd[1], false);
        Host.Run(2.1f);
        Touch(third, Leader);
        Host.Run(1);
        Assert.True(Play.Level.invulnerability);
    }

    [Fact]
    public void CakeBringsAnimalsWithHalvingDelays()
    {
        Play.StartRun();
        int herd = Herd.Count;
        Touch(Pickup("Cake"), Leader);
        // 3 animals, delay 1: after 0.3 s, then 0.5 s, then 0.25 s
        Host.Run(0.3f);
        Assert.Equal(herd + 1, Herd.Count);
        Host.Run(0.45f);
        Assert.Equal(herd + 1, Herd.Count);
        Host.Run(0.1f);
        Assert.Equal(herd + 2, Herd.Count);
        Host.Run(0.25f);
        Assert.Equal(herd + 3, Herd.Count);
        Host.Run(1);
        Assert.Equal(herd + 3, Herd.Count);
    }

    [Fact]
    public void PowerUpsTakePlayersOnlyAndFruitAndCakeAlsoInvulnerability()
    {
        Play.StartRun();
        // A collider on no herd member leaves every pickup untouched.
        Collider stranger = new GameObject("Stranger").AddComponent<BoxCollider>();
        foreach (string name in new[] { "Pow_01", "Pow_02", "Pow_03", "Cake", "Watermelon" })
        {
            Assert.True(Touch(Pickup(name), stranger).activeSelf);
        }

        // For the 3 s after a hit the herd is tagged "Invulnerability".
        Touch(Pickup("Mine"), Herd[2].GetComponent<Collider>());
        int herd = Herd.Count;
        foreach (string name in new[] { "Pow_01", "Pow_02", "Pow_03" })
        {
            // During the tag every power-up is refused, while fruit and cake are still taken.
            Assert.True(Touch(Pickup(name), Leader).activeSelf);
        }
        Assert.False(Play.Level.jumpPOW);
        Assert.False(Touch(Pickup("Watermelon"), Leader).activeSelf);
        Assert.Equal(1, GameControll.instance.matchCounter);
        Assert.False(Touch(Pickup("Cake"), Leader).activeSelf);
        Host.Run(1.2f);
        // The cake's last animal, arriving within the tag, is tagged and coloured red too; 2 s
        // later every animal is back to "Player".
        Assert.Equal(herd + 3, Herd.Count);
        Assert.Equal("Invulnerability", Herd[herd + 2].tag);
        Assert.Equal(Color.red, Herd[herd + 2].GetComponent<PlayerMinion>().model.GetComponent<Renderer>().material.color);
        Host.Run(2);
        Assert.All(Herd, p => Assert.Equal("Player", p.tag));
    }

    [Fact]
    public void MagnetPullsItsCoinToThePlayerAndPutsItBackWhenReused()
    {
        Play.StartRun();
        GameObject coin = Pickup("MagneticCoinHolder").transform.Find("MagneticCoin").gameObject;
        Assert.Equal(Vector3.up, coin.transform.localPosition);   // where the scene put it
        Vector3 start = coin.transform.position;
        Transform player = Herd[1].transform;

        Touch(coin.transform.Find("Magnet").gameObject, Herd[1].GetComponent<Collider>());
        // At 20 units a second, 0.5 s moves the coin about 10 units toward the follower.
        Host.Run(0.5f);
        // followSpeed 20 a second, toward the player
        Assert.InRange(Vector3.Distance(start, coin.transform.position), 9.5f, 10.5f);
        Assert.True(Vector3.Distance(coin.transform.position, player.position) < Vector3.Distance(start, player.position) - 9);

        coin.SetActive(false);
        coin.SetActive(true);
        // Re-enabling the coin puts it back where it started.
        Assert.Equal(start, coin.transform.position);
    }

    [Fact]
    public void MagnetWithoutMinionCaptureFollowsOnlyTheLeader()
    {
        Play.StartRun();
        GameObject coin = Pickup("MagneticCoinHolder").transform.Find("MagneticCoin").gameObject;
        GameObject magnet = coin.transform.Find("Magnet").gameObject;
        // With this off, only the leader can set the coin moving.
        magnet.GetComponent<MagneticItem>().allowCaptureByMinions = false;
        Vector3 start = coin.transform.position;

        Touch(magnet, Herd[1].GetComponent<Collider>());
        Host.Run(0.5f);
        Assert.Equal(start, coin.transform.position);

        Touch(magnet, Leader);
        Host.Run(0.5f);
        Assert.True(Vector3.Distance(coin.transform.position, Herd[0].transform.position) < Vector3.Distance(start, Herd[0].transform.position) - 5);
    }
}
