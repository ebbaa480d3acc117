/*
 * Tests the level machinery by loading the gameplay scene through Play and stepping frames with
 * Host, then checking spawner timing, obstacle and ground helpers, the progress bar, the
 * transporter, the slow-motion zone, the slide gate and visual effects. Each test begins with
 * Play.Scene or Play.StartRun, and both reset Host before loading. The private helpers stand in
 * for physics: Touch delivers trigger messages to both objects by hand, Recycle waits out the
 * obstacle helper's one-second gap before toggling an object, and Until steps frames until the
 * level clock reaches a given second.
 */
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// G: the level machinery.
public class LevelTests
{
    /// <summary>
    /// Tests treat index 0 as the leader and index 1 as a follower, so the run must hold at least
    /// two playable characters.
    /// </summary>
    static GameObject Leader { get { return Play.Level.CurrentPlayableCharacters[0].gameObject; } }

    // A trigger contact: both sides get the message, as in Unity.
    static void Touch(GameObject who, GameObject what, string message = "OnTriggerEnter")
    {
        // Each side receives the other side's collider, so a script on either object can react to
        // the contact.
        who.SendMessage(message, what.GetComponent<Collider>());
        what.SendMessage(message, who.GetComponent<Collider>());
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so the named target must already be active.
    /// </summary>
    static void Touch(GameObject who, string what) { Touch(who, GameObject.Find(what)); }

    // Off and on again, as a recycled platform is; the helper spawns again only after a second.
    static void Recycle(GameObject go)
    {
        // Waiting 1.1 rather than exactly 1 second keeps the wait past the threshold even when
        // frame steps do not land on it.
        Host.Run(1.1f);
        go.SetActive(false);
        go.SetActive(true);
    }

    /// <summary>
    /// The loop stops on the first frame where time_ reaches the second, so the assertions that
    /// follow see the state just after that second's switch.
    /// </summary>
    static void Until(TimerControl timer, int second) { while (timer.time_ < second) Host.Frame(); }

    [Fact]
    public void TimerSwitchesTheSpawnersAsTheirSecondsCome()
    {
        Play.StartRun();
        TimerControl timer = Play.Level.timerControl;
        GameObject[] platforms = timer.platformSpawners, matchers = timer.matcherSpawners;
        // At the start, only the first platform spawner is on, and it continues from the timer's
        // lastManualPlatforn.
        Assert.True(platforms[0].activeSelf && platforms[0].GetComponent<Spawner>().Spawning);
        Assert.Same(timer.lastManualPlatforn, platforms[0].GetComponent<DistanceSpawner>().getLastSpawnedTransform());
        Assert.True(matchers[0].activeSelf && !matchers[1].activeSelf);
        Assert.Contains(platforms[0], GameControll.instance._actualPlatformSpawners.Cast<GameObject>());

        Until(timer, 10);   // second 10 of the clock: the second matcher spawner takes over
        Assert.True(!matchers[0].activeSelf && matchers[1].activeSelf);
        // Distinct lets the matcher list repeat an entry, but its only member must be matchers[1];
        // the platform list at the next handover is compared without Distinct, so it must hold
        // exactly one entry.
        Assert.Equal(new[] { matchers[1] }, GameControll.instance._actualMatchSpawners.Cast<GameObject>().Distinct());

        // A fresh transform on the first spawner makes the handover at second 20 observable: the
        // second spawner must receive this same instance.
        Transform laid = new GameObject("LaidPlatform").transform;
        platforms[0].GetComponent<DistanceSpawner>().setLastSpawnedTransform(laid);
        Until(timer, 21);   // second 20: the second platform spawner goes on from where the first stopped
        Assert.True(!platforms[0].activeSelf && !platforms[0].GetComponent<Spawner>().Spawning && platforms[1].activeSelf);
        Assert.Same(laid, platforms[1].GetComponent<DistanceSpawner>().getLastSpawnedTransform());
        Assert.Equal(new[] { platforms[1] }, GameControll.instance._actualPlatformSpawners.Cast<GameObject>());
        Assert.True(matchers[0].activeSelf && !matchers[1].activeSelf); // 20 is the matchers' last entry: second 21 is 1 again

        // The same check in reverse: the wrap back to the first spawner must copy the second
        // spawner's last transform.
        Transform later = new GameObject("LaterPlatform").transform;
        platforms[1].GetComponent<DistanceSpawner>().setLastSpawnedTransform(later);
        Until(timer, 40);   // second 40 wraps to 0: the first again, going on from the last real spawner
        Assert.True(platforms[0].activeSelf && !platforms[1].activeSelf);
        Assert.Same(later, platforms[0].GetComponent<DistanceSpawner>().getLastSpawnedTransform());
    }

    [Fact]
    public void TimerLeavesThePlatformsUntilTheGameStarts()
    {
        Play.Scene("SR_Gameplay");
        TimerControl timer = Play.Level.timerControl;
        // InitTimer is called without StartGame, so this checks that the clock alone switches
        // matchers but leaves every platform spawner off.
        timer.InitTimer();
        Host.Run(2);
        Assert.True(timer.matcherSpawners[0].activeSelf);
        Assert.DoesNotContain(timer.platformSpawners, s => s.activeSelf);
        Assert.Empty(GameControll.instance._actualPlatformSpawners);
    }

    [Fact]
    public void ObstacleHelperSpawnsOneObstacleOfItsWave()
    {
        Play.Scene("SR_Gameplay");
        Transform helper = GameObject.Find("ObstacleHelper").transform;
        Assert.Equal(1, helper.childCount);
        Transform obstacle = helper.GetChild(0);
        // The single child must be named after a PrefabsEnum value, carry the same tag and sit at
        // the helper's position.
        Assert.Contains(obstacle.name, System.Enum.GetNames(typeof(PrefabsEnum)));
        Assert.Equal(obstacle.name, obstacle.tag);
        Assert.Equal(helper.position, obstacle.position);
    }

    [Fact]
    public void ObstacleHelperPicksByWeightAndReusesByName()
    {
        Play.Scene("SR_Gameplay");
        // The fixed seed makes the weighted pick repeatable; with weight only on index 1, the test
        // expects that entry to be "Concrete".
        Random.InitState(3);
        GameObject helper = GameObject.Find("ObstacleHelper");
        helper.GetComponent<PlatformSpawnerHelper>().wavesSettings[0].priority = new[] { 0, 100, 0, 0, 0 };
        // Passing true includes inactive children, so a smashed obstacle can still be found and
        // reused.
        Transform[] Named(string name) { return helper.GetComponentsInChildren<Transform>(true).Where(t => t.name == name).ToArray(); }

        Recycle(helper);
        Transform concrete = Named("Concrete").Single();
        Assert.True(concrete.gameObject.activeSelf);

        concrete.gameObject.SetActive(false);   // smashed
        Recycle(helper);
        // Same instance and active again: the helper reactivates the existing child by name
        // instead of creating a second one.
        Assert.Same(concrete, Named("Concrete").Single());
        Assert.True(concrete.gameObject.activeSelf);

        helper.GetComponent<PlatformSpawnerHelper>().wavesSettings[0].priority = new[] { 0, 0, 0, 0, 100 };
        // No wait before the toggle, so the new weights produce nothing until Recycle lets the
        // second pass.
        helper.SetActive(false);                // within a second of the last spawn: nothing new
        helper.SetActive(true);
        Assert.Empty(Named("RedMetal"));
        Recycle(helper);
        Assert.Single(Named("RedMetal"));
    }

    [Fact]
    public void GroundHelpersArePickedAndTheirUsesResetOnDisable()
    {
        Play.Scene("SR_Gameplay");
        PlatformObjetsSpawner ground = GameObject.Find("Ground").GetComponent<PlatformObjetsSpawner>();
        // Sixty random draws are relied on to hit every ground helper at least once; the picked
        // set must equal the helper set, compared by name.
        var picked = Enumerable.Range(0, 60).Select(i => ground.GetRandHelper()).Distinct().ToList();
        Assert.Equal(ground.helpersForGround.Select(t => t.gameObject).OrderBy(g => g.name), picked.OrderBy(g => g.name));

        ground.usesForHelper[0] = 2;
        ground.usesForHelper[2] = 1;
        ground.gameObject.SetActive(false);
        // Disabling the object must reset every per-helper use count to zero; the expected array
        // also fixes the count of helpers at three.
        Assert.Equal(new[] { 0, 0, 0 }, ground.usesForHelper);
    }

    [Fact]
    public void ProgressBarAdvancesAStepPerCluster()
    {
        Play.StartRun();
        Slider bar = Play.Gui.progressLevel.GetComponent<Slider>();
        // With 4 clusters, each cluster start moves the bar 100 / 4 = 25, so one touch gives about
        // 25 and two give about 50; the second-long runs let the bar settle.
        Assert.Equal(4, Play.Gui.progressLevel.clustersCount);
        Touch(Leader, "Cluster_Start");
        Host.Run(1);
        Assert.InRange(bar.value, 25, 26);
        Touch(Leader, "Cluster_Start");
        Host.Run(1);
        Assert.InRange(bar.value, 50, 51);
    }

    [Fact]
    public void TransporterHoldsTheRunnerAndPushesItAlong()
    {
        Play.StartRun();
        GameObject runner = Leader;
        Transform belt = GameObject.Find("Transporter").transform;
        // A 90° yaw turns the Direction child's forward axis to +x.
        belt.Find("Direction").rotation = Quaternion.Euler(0, 90, 0);   // pushes along +x
        Rigidbody body = runner.GetComponent<Rigidbody>();
        body.velocity = new Vector3(0, 0, 3);
        // x records the runner's position after the 2-unit shift, the spot where the belt should
        // hold it.
        float x = runner.transform.position.x + 2;
        runner.transform.position += Vector3.right * 2;

        // The collision message is sent by hand, as Touch does for triggers.
        belt.gameObject.SendMessage("OnCollisionEnter", new Collision(runner.GetComponent<Collider>()));
        Assert.Equal(0, body.velocity.z, 3);
        Assert.True(body.velocity.x > 10);
        Host.Run(1);
        // With x velocity over 10, a free body would travel more than 10 units in this second, so
        // an unchanged x shows the belt holds the runner in place.
        Assert.Equal(x, runner.transform.position.x, 3);   // held on the belt

        belt.gameObject.SendMessage("OnCollisionExit", new Collision(runner.GetComponent<Collider>()));
        Host.Run(1);
        Assert.True(runner.transform.position.x < x - 1);   // walks back to its place
    }

    [Fact]
    public void SlowMotionZoneSlowsTimeWhileTheLeaderIsInside()
    {
        Play.StartRun();
        // Transform.Find reaches the zone even while it is inactive, which GameObject.Find could
        // not.
        GameObject zone = GameObject.Find("Cluster_Start").transform.Find("SlowMotionZone").gameObject;
        zone.SetActive(true);
        Touch(Play.Level.CurrentPlayableCharacters[1].gameObject, zone);
        Host.Run(1);
        Assert.Equal(1, Time.timeScale);   // a follower does nothing

        Touch(Leader, zone);
        Host.Run(1);
        // The leader's entry sets the time scale to roughly 0.29, allowing a small margin either
        // way.
        Assert.InRange(Time.timeScale, 0.28f, 0.3f);
        Touch(Leader, zone, "OnTriggerExit");
        Host.Run(1);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SlideGateDropsAndRaisesItsSwitchOnce()
    {
        Play.StartRun();
        Transform gate = GameObject.Find("SlideGate").transform, other = gate.Find("SwitchGate");
        float gateY = gate.position.y, otherY = other.localPosition.y;
        Touch(Leader, "SlideGate");
        Host.Run(0.9f);
        // After 0.9 s, the gate has dropped 0.3 while the switch has not moved yet.
        Assert.Equal(gateY - 0.3f, gate.position.y, 2);
        Assert.Equal(otherY, other.localPosition.y, 2);
        Host.Run(2);
        float risen = other.localPosition.y;
        // Two more seconds raise the switch by 9 to 10.5 units.
        Assert.InRange(risen - otherY, 9, 10.5f);

        Touch(Play.Level.CurrentPlayableCharacters[1].gameObject, "SlideGate");
        Host.Run(3);
        // A second contact, here from a follower, moves neither the gate nor the switch.
        Assert.Equal(gateY - 0.3f, gate.position.y, 2);
        Assert.Equal(risen, other.localPosition.y, 2);
    }

    [Fact]
    public void VfxPlaysTheObstacleAndCharacterEffects()
    {
        Play.StartRun();
        VFXControll vfx = GameControll.instance._vfxControll;
        Transform anchor = vfx.anchorVFX;
        int played = Host.Played.Count;
        // "Metal" must leave an explosionMetal clone under the anchor; "Glass" adds no later child
        // there, since the last child is still the metal burst.
        vfx.DestroyObstacle("Metal", new Vector3(5, 1, 0));
        vfx.DestroyObstacle("Glass", Vector3.zero);
        Transform burst = anchor.GetChild(anchor.childCount - 1);
        Assert.Equal("explosionMetal(Clone)", burst.name);
        Assert.True(Vector3.Distance(new Vector3(5, 1, 0), burst.position) < 0.01f);
        // Across both calls, exactly one clip named "destruction" is played.
        Assert.Single(Host.Played.Skip(played), c => c.name == "destruction");

        Transform leader = Leader.transform;
        vfx.PlayCharacterJump(false, leader.position, leader);
        Transform jump = leader.Cast<Transform>().Last();
        Assert.Equal("characterJump(Clone)", jump.name);
        // With false, the jump effect is parented to the character and placed at its feet, which
        // is the center y minus half the scale.
        Assert.Equal(leader.position.y - leader.localScale.y / 2, jump.position.y, 3);
        vfx.PlayCharacterAirJump(true, leader.position, leader);
        Assert.Equal("characterAirJump(Clone)", anchor.GetChild(anchor.childCount - 1).name);
        // A true first argument puts the effect under the shared anchor; false puts it under the
        // character.
        vfx.PlayCharacterGrows(true, leader.position, leader);
        Assert.Equal("characterGrows(Clone)", anchor.GetChild(anchor.childCount - 1).name);
        vfx.PlayCharacterGrows(false, leader.position, leader);
        Assert.Equal("characterGrows(Clone)", leader.Cast<Transform>().Last().name);

        vfx.PowerUpTrail(leader, 1, "Jump");
        GameObject trail = leader.Cast<Transform>().Last().gameObject;
        Assert.Equal(EffectVisualController.TypeofPowup.Jump, trail.GetComponent<EffectVisualController>().powupType);
        Host.Run(1.1f);
        // After 1.1 s, the trail is told to exit, and 1.5 s later it is destroyed; Unity's
        // overloaded == reports a destroyed object as null.
        Assert.Contains("Exit", trail.GetComponent<Animator>().triggers);
        Host.Run(1.5f);
        Assert.True(trail == null);
    }
}
