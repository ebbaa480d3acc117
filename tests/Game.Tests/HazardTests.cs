/*
 * Checks how hazards hurt the herd: the mine that kills, hides and rearms, the pusher that sends
 * an animal tumbling, obstacles an invulnerable herd breaks, the death zone and its bounds, and
 * the burst effect placed on the canvas when an animal is lost. Touch and Enter deliver
 * OnTriggerEnter in opposite directions (the hazard gets the player's collider, or the player gets
 * the hazard's), and Bump delivers OnCollisionEnter, so the handlers run without physics. Each
 * kill makes the herd blink invulnerable for 3 s, so tests needing another kill wait 3.1 s first.
 * KnockOut holds the checks shared by both flight directions.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using Xunit;

// C: hazards and deaths.
public class HazardTests
{
    /// <summary>
    /// The live list; index 0 is the leader and each death removes an entry.
    /// </summary>
    static List<PlayableCharacter> Herd { get { return Play.Level.CurrentPlayableCharacters; } }
    static VFXControll Vfx { get { return GameControll.instance._vfxControll; } }

    static void Touch(string name, Component by)
    {
        GameObject.Find(name).SendMessage("OnTriggerEnter", by.GetComponent<Collider>());
    }

    static void Enter(Component player, string name)
    {
        player.SendMessage("OnTriggerEnter", GameObject.Find(name).GetComponent<Collider>());
    }

    static void Bump(GameObject go, Component by)
    {
        go.SendMessage("OnCollisionEnter", new Collision(by.GetComponent<Collider>()));
    }

    static float Blinking(PlayableCharacter p)
    {
        // Per the tests, the material reads 15 while the herd blinks and 0 otherwise.
        return p.GetComponent<PlayerMinion>().mesh3d.GetComponent<Renderer>().material.GetFloat("_BlinkingFrequency");
    }

    static bool Played(string clip)
    {
        // Matches on a prefix, so clip names that add a suffix still count.
        return Host.Played.Exists(c => c.name.StartsWith(clip));
    }

    static void AssertArmed(GameObject mine, bool armed)
    {
        // Armed means renderer, collider and Fuse all on; checking all three catches a partial
        // rearm.
        Assert.Equal(armed, mine.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(armed, mine.GetComponent<Collider>().enabled);
        Assert.Equal(armed, mine.transform.Find("Fuse").gameObject.activeSelf);
    }

    [Fact]
    public void MineKillsTheRunnerHidesAndRearmsAfterTwoSeconds()
    {
        Play.StartRun();
        GameObject mine = GameObject.Find("Mine");
        Host.Played.Clear();
        // A touch by something other than a herd member plays no sound.
        Touch("Mine", GameObject.Find("Watermelon").transform);
        Assert.Empty(Host.Played);

        PlayableCharacter victim = Herd[2];
        Touch("Mine", victim);
        Host.Frame();
        Assert.True(Played("characterGetHit") && Played("ExplosionMine"));
        Assert.NotNull(GameObject.Find("explosion_fire_mine(Clone)"));
        // Unity's overloaded == reports a destroyed object as null, which is how destruction is
        // checked here.
        Assert.True(victim == null);
        Assert.Equal(2, Herd.Count);
        AssertArmed(mine, false);
        // Still off at 1.8 s and back on by 2.1 s: the mine rearms at about 2 s.
        Host.Run(1.8f);
        AssertArmed(mine, false);
        Host.Run(0.3f);
        AssertArmed(mine, true);
    }

    [Fact]
    public void MineSparesAnInvulnerableHerdAndTutorialMinesStayOff()
    {
        Play.StartRun();
        // Pow_02 makes the herd invulnerable; the mine then explodes but kills no one and stays
        // armed.
        Touch("Pow_02", Herd[0]);
        Host.Played.Clear();
        Touch("Mine", Herd[1]);
        Host.Frame();
        Assert.True(Played("ExplosionMine"));
        Assert.NotNull(GameObject.Find("explosion_fire_mine(Clone)"));
        Assert.Equal(3, Herd.Count);
        AssertArmed(GameObject.Find("Mine"), true);

        // In the tutorial the mine still kills, but it stays off even after 3 s.
        Play.StartRun(Scenes.Tutorial);
        GameObject mine = GameObject.Find("Mine");
        Touch("Mine", Herd[1]);
        Host.Run(3);
        Assert.Equal(2, Herd.Count);
        AssertArmed(mine, false);
    }

    [Fact]
    public void KillCharacterRemovesItAndTheHerdBlinksInvulnerable()
    {
        Play.StartRun();
        PlayableCharacter victim = Herd[2];
        Play.Level.KillCharacter(victim, false);
        Host.Frame();
        Assert.True(victim == null);
        Assert.Equal(2, Herd.Count);
        // The warning and the new herd count of two are both shown.
        Assert.Contains("WATCH OUT!", Host.Screen());
        Assert.Contains("x2", Host.Screen());
        Assert.True(Play.Level.invulnerability);
        Assert.All(Herd, p => Assert.Equal(15, Blinking(p)));

        Host.Run(3.1f);
        Assert.False(Play.Level.invulnerability);
        Assert.All(Herd, p => Assert.Equal(0, Blinking(p)));
    }

    [Fact]
    public void SecondHitDuringTheCooldownOnlyPutsItBackInFormation()
    {
        Play.StartRun();
        Play.Level.KillCharacter(Herd[2], false);
        PlayableCharacter follower = Herd[1];
        // Moved far away so the effect can be seen: a hit during the cooldown puts the follower
        // back at x 0, 2 above the leader, instead of killing it.
        follower.transform.position = new Vector3(-30, 7, 9);
        Play.Level.KillCharacter(follower, false);
        Assert.Equal(2, Herd.Count);
        Assert.Equal(0, follower.transform.position.x);
        Assert.Equal(Herd[0].transform.position.y + 2, follower.transform.position.y);
        Herd[0].transform.position = new Vector3(-5, 3, 4);
        Play.Level.KillCharacter(Herd[0], false);
        // A leader hit during the cooldown returns to (0, 1, 0).
        Assert.Equal(new Vector3(0, 1, 0), Herd[0].transform.position);

        // Cooldown and blinking over: a hit kills again; the death zone's brings no blinking.
        Host.Run(3.1f);
        // The true argument marks a death-zone kill, which leaves the herd without blinking.
        Play.Level.KillCharacter(follower, true);
        Host.Frame();
        Assert.Single(Herd);
        Assert.False(Play.Level.invulnerability);
    }

    [Fact]
    public void DeadLeadersSuccessorTakesTheLeadAndTheHerdIsReshaped()
    {
        Play.StartRun();
        PlayableCharacter next = Herd[1], last = Herd[2];
        // The last animal stands at z -1 while third in line and moves to z 0 once the herd is
        // reshaped.
        Assert.Equal(-1, last.transform.position.z);
        Play.Level.KillCharacter(Herd[0], false);
        Host.Frame();
        Assert.Same(next, Herd[0]);
        // The new leader takes a scale of 1.5 and reaches x 0 within a second.
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), next.transform.localScale);
        Assert.Equal(0, last.transform.position.z);
        Host.Run(1);
        Assert.Equal(0, next.transform.position.x);
    }

    [Fact]
    public void PushedPlayerTumblesBackAndDiesASecondLater()
    {
        Play.StartRun();
        GameObject pusher = GameObject.Find("Pusher");
        PlayableCharacter pushed = Herd[2];
        Rigidbody rb = pushed.GetComponent<Rigidbody>();
        Bump(pusher, pushed);
        Assert.Equal(RigidbodyConstraints.None, rb.constraints);
        // The push frees rotation and throws the animal up and backward (negative z).
        Assert.True(rb.velocity.y > 0 && rb.velocity.z < 0);
        // Alive at 0.9 s and dead by 1.1 s.
        Host.Run(0.9f);
        Assert.Equal(3, Herd.Count);
        Host.Run(0.2f);
        Assert.Equal(2, Herd.Count);
        Assert.True(pushed == null);

        // The herd blinks invulnerable after that death: the next push does nothing.
        rb = Herd[1].GetComponent<Rigidbody>();
        Bump(pusher, Herd[1]);
        // While the herd blinks, the push leaves the constraints and velocity untouched.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, rb.constraints);
        Assert.Equal(Vector3.zero, rb.velocity);
        Host.Run(1.1f);
        Assert.Equal(2, Herd.Count);
    }

    [Fact]
    public void InvulnerableHerdBreaksObstaclesButNotGroundOrClusters()
    {
        Play.StartRun();
        GameObject block = GameObject.Find("Block");
        // Without invulnerability the block keeps its collider; after the mine hit the same bump
        // disables it.
        Bump(block, Herd[1]);
        Assert.True(block.GetComponent<Collider>().enabled);
        Touch("Mine", Herd[2]);
        Host.Frame();
        Bump(block, Herd[1]);
        Assert.False(block.GetComponent<Collider>().enabled);
        Host.Run(3.1f);

        // Once the cooldown has ended, entering the block leaves it standing. After Pow_02, the
        // same entry removes it.
        Enter(Herd[0], "Block");
        Assert.True(block.activeSelf);
        Touch("Pow_02", Herd[0]);
        Host.Played.Clear();
        // Only the block breaks: one VFX child is spawned, and ground and cluster remain.
        foreach (string name in new[] { "Block", "Ground", "Cluster_Start" }) Enter(Herd[0], name);
        Assert.False(block.activeSelf);
        Assert.NotNull(GameObject.Find("Ground"));
        Assert.NotNull(GameObject.Find("Cluster_Start"));
        Assert.Equal("explosionConcrete(Clone)", Vfx.anchorVFX.GetChild(0).name);
        Assert.Equal(1, Vfx.anchorVFX.childCount);
        Assert.True(Played("destruction"));
    }

    [Fact]
    public void LeaderEnteringAClusterMovesTheDeathZone()
    {
        Play.StartRun();
        // Below the death bounds (y -5 to 75) until the zone follows the cluster (bottom -5) down.
        Bounds low = new Bounds(new Vector3(0, -8, 0), Vector3.one * 2);
        // A box at y -9 to -7 lies below the bottom at -5 and counts as a death; the leader does
        // not.
        Assert.True(Play.Level.CheckDeathCondition(low));
        Assert.False(Play.Level.CheckDeathCondition(Herd[0].GetComponent<Collider>().bounds));
        // A follower leaves the centre at 35, the midpoint of -5 to 75. Only the leader moves it,
        // to 30, after which the low box no longer counts as a death.
        Enter(Herd[1], "Cluster_Start");
        Assert.Equal(new Vector3(0, 35, 0), Play.Level.DeathBounds.center);
        Enter(Herd[0], "Cluster_Start");
        Assert.Equal(new Vector3(0, 30, 0), Play.Level.DeathBounds.center);
        Assert.False(Play.Level.CheckDeathCondition(low));
    }

    [Fact]
    public void RecycleConditionGrowsTheBoundsByTheDistance()
    {
        Play.Scene("SR_Gameplay");
        // 1 unit beyond the recycle bounds' right side (x 100).
        Bounds beyond = new Bounds(new Vector3(102, 0, 0), Vector3.one * 2);
        // With 0.5 the box, 101 to 103, stays outside the bounds; growing them by 2 takes it in.
        Assert.True(Play.Level.CheckRecycleCondition(beyond, 0.5f));
        Assert.False(Play.Level.CheckRecycleCondition(beyond, 2));
    }

    /// <summary>Knocks a herd member out by a hazard dx ahead; returns where it burst on the canvas.</summary>
    static Vector3 KnockOut(PlayableCharacter p, float dx)
    {
        // The mesh is read before the kill, because it is detached from the animal and must be
        // followed on its own.
        GameObject mesh = p.GetComponent<PlayerMinion>().mesh3d;
        Vector3 from = mesh.transform.position;
        p.GetComponent<PlayerMinion>().DieByHazard(from + new Vector3(dx, 0, 0));
        Host.Frame();
        Assert.Null(mesh.transform.parent);
        // Only x changes, so the mesh flies straight away from the hazard.
        Assert.Equal(from.y, mesh.transform.position.y, 3);   // straight away from the hazard
        Assert.Equal(from.z, mesh.transform.position.z, 3);
        Assert.NotEqual(Quaternion.identity, mesh.transform.rotation);
        Assert.NotEqual(Vector3.zero, Vfx.tempPoint.GetComponent<RectTransform>().localPosition);
        // Waits up to 120 frames for the flying mesh to be destroyed, then checks the burst.
        for (int i = 0; i < 120 && mesh != null; i++) Host.Frame();
        Assert.True(mesh == null);
        Assert.True(Played("smash"));
        Assert.Equal("eplosionPlayer(Clone)", Vfx.tempPoint.transform.GetChild(0).name);
        return Vfx.tempPoint.GetComponent<RectTransform>().localPosition;
    }

    [Fact]
    public void KnockedOutAnimalFliesOffAndBurstsAtTheCanvasEdge()
    {
        Play.StartRun();
        // Away from a hazard ahead it leaves by the left edge (x -540), from one behind by the right.
        Vector3 burst = KnockOut(Herd[2], 3);
        // With the hazard 3 ahead the animal flies left, so the burst sits at the left edge of a
        // canvas 1080 wide and 1920 tall.
        Assert.Equal(-540, burst.x, 1);
        Assert.InRange(burst.y, -960, 960);
        Host.Run(1.1f);
        // A little over a second later the point is back at zero and its effect is gone.
        Assert.Equal(Vector3.zero, Vfx.tempPoint.GetComponent<RectTransform>().localPosition);
        Assert.Equal(0, Vfx.tempPoint.transform.childCount);
        burst = KnockOut(Herd[1], -3);
        Assert.Equal(540, burst.x, 1);
    }

    [Fact]
    public void AnimalOutOfTheDeathBoundsBurstsAtTheEdgeAndDies()
    {
        Play.StartRun();
        Host.Run(2);
        Assert.Equal(3, Herd.Count);
        RectTransform point = Vfx.tempPoint.GetComponent<RectTransform>();
        PlayableCharacter fallen = Herd[1];
        fallen.transform.position = new Vector3(0, -20, 0);
        Host.Frame();
        Assert.True(fallen == null);
        Assert.Contains("x2", Host.Screen());
        // A fall bursts at the bottom edge (-960) under the leader's canvas x.
        Assert.Equal(new Vector2(Vfx.leadPoint.GetComponent<RectTransform>().anchoredPosition.x, -960), point.anchoredPosition);
        Assert.Equal(1, point.childCount);
        // Leaving the bounds brings no invulnerability or blinking.
        Assert.False(Play.Level.invulnerability);
        Assert.All(Herd, p => Assert.Equal(0, Blinking(p)));

        // Past the cooldown, one more than 10 behind the start bursts at the left edge.
        Host.Run(3.1f);
        Herd[1].transform.position = new Vector3(-11, -20, 0);
        Host.Frame();
        Assert.Single(Herd);
        // x -11 is more than 10 behind the start, so the burst goes to the left edge, turned to
        // 270 degrees.
        Assert.Equal(new Vector2(-540, 0), point.anchoredPosition);
        Assert.Equal(270, point.eulerAngles.z, 3);
    }
}
