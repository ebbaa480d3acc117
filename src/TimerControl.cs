/*
 * Switches groups of scene objects on and off on a one-second clock, so each category uses
 * whichever of its objects is scheduled for the current second. Each category pairs an object
 * array with a parallel array of trigger seconds. Its check method turns on the entry whose second
 * matches, turns the rest off, and toggles any Spawner's Spawning flag with them. The matcher and
 * platform checks also keep GameControll.instance's active-spawner lists in step, and the platform
 * check hands each new spawner the previous one's last spawned transform.
 */
using MoreMountains.InfiniteRunnerEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerControl : MonoBehaviour {

    [Header("Items:")]
    [HideInInspector] public float time_;
    /// <summary>
    /// Indexed in step with secondsForItemSpawner, so it needs at least as many elements as that
    /// array.
    /// </summary>
    public GameObject[] itemSpawners;
    /// <summary>
    /// In loop mode the last value is the cycle length, so that entry itself never fires; an empty
    /// array then throws on the Length - 1 index.
    /// </summary>
    public int[] secondsForItemSpawner;
    /// <summary>
    /// When true, time_ is taken modulo the last trigger second and the schedule repeats; when
    /// false each entry fires only once, at its exact second.
    /// </summary>
    public bool loopItems;

    [Header("Hazards:")]
    [Space(10)]
    public GameObject[] hazardSpawners;
    public int[] secondsForHazardSpawner;
    public bool loopHazards;

    [Header("Decoratives:")]
    [Space(10)]
    public GameObject[] decoSpawners;
    public int[] secondsForDecoSpawner;
    public bool loopDecoratives;

    [Header("Platforms:")]
    [Space(10)]
    public GameObject[] platformSpawners;
    public int[] secondsForPlatformSpawner;
    public bool loopPlatforms;

    [Header("Matchers:")]
    [Space(10)]
    public GameObject[] matcherSpawners;
    public int[] secondsForMatcherSpawner;
    public bool loopMatchers;

    [Header("Ambient:")]
    [Space(10)]
    public GameObject[] ambientParticles;
    public int[] secondsForAmbientParticles;
    public bool loopAmbient;

    /// <summary>
    /// Transform the first platform spawner continues from when it is switched on, unless loop mode
    /// replaces it.
    /// </summary>
    public Transform lastManualPlatforn;

	void Start () {
    }
	
	/// <summary>
	/// Each call starts its own coroutine chain, so calling twice would advance time_ twice per
	/// second.
	/// </summary>
	public void InitTimer () {
        StartCoroutine(TimerCo());
    }

  
    /// <summary>
    /// Platforms are checked before the wait. After the wait time_ goes up and the other categories
    /// are checked, then the restarted coroutine checks platforms at once with the same value.
    /// Example: InitTimer checks platforms at 0; a second later the others are checked at 1, then
    /// platforms at 1.
    /// </summary>
    IEnumerator TimerCo () {
        ChkStatusPlatforms();

        yield return new WaitForSeconds(1);

        time_++;
        ChkStatus();
        ChkStatusHazards();
        ChkStatusDeco();
        ChkStatusMatchers();
        ChkStatusAmbient();
        // Starts a fresh coroutine instead of looping; this one ends after the call.
        StartCoroutine(TimerCo());
    }

    void ChkStatus () {
        float loopVariable;
        if (loopItems) {
            // Example with {0, 10, 20} and loop on: time_ 25 gives 5 (no match), 30 gives 10
            // (entry 1), 40 gives 0 (entry 0). A last value of 0 makes the float remainder NaN,
            // which matches nothing.
            loopVariable = (time_) % (secondsForItemSpawner[secondsForItemSpawner.Length-1]); 
        }
        else {
            loopVariable = time_; ;
        }

        for (int i = 0; i < secondsForItemSpawner.Length; i++) {
                if (loopVariable == secondsForItemSpawner[i]) {
                    for (int j = 0; j < secondsForItemSpawner.Length; j++) {
                        // Entries sharing the current second stay on, so several objects can be
                        // active together.
                        if (j != i && loopVariable != secondsForItemSpawner[j]) {
                            // Spawning is cleared before deactivation; objects without a Spawner
                            // are only deactivated.
                            if(itemSpawners[j].GetComponent <Spawner>() != null) {
                              itemSpawners[j].GetComponent <Spawner>().Spawning = false;
                            }

                            itemSpawners[j].SetActive(false);
                        }
                    }
                    itemSpawners[i].SetActive(true);

                    if (itemSpawners[i].GetComponent <Spawner>() != null) {
                        itemSpawners[i].GetComponent <Spawner>().Spawning = true;
                    }
                }
        }
    }


    void ChkStatusHazards () {
        float loopVariable;
        if (loopHazards) {
            loopVariable = (time_) % (secondsForHazardSpawner[secondsForHazardSpawner.Length - 1]);
        }
        else {
            loopVariable = time_; ;
        }
        for (int i = 0; i < secondsForHazardSpawner.Length; i++) {
            if (loopVariable == secondsForHazardSpawner[i]) {
                for (int j = 0; j < secondsForHazardSpawner.Length; j++) {
                    if (j != i && loopVariable != secondsForHazardSpawner[j]) {
                        if (hazardSpawners[j].GetComponent <Spawner>() != null) {
                            hazardSpawners[j].GetComponent <Spawner>().Spawning = false;
                        }

                        hazardSpawners[j].SetActive(false);
                    }
                }
                hazardSpawners[i].SetActive(true);

                if (hazardSpawners[i].GetComponent <Spawner>() != null) {
                    hazardSpawners[i].GetComponent <Spawner>().Spawning = true;
                }
            }
        }
    }


    void ChkStatusDeco () {
        float loopVariable;
        if (loopDecoratives) {
            loopVariable = (time_) % (secondsForDecoSpawner[secondsForDecoSpawner.Length - 1]);
        }
        else {
            loopVariable = time_; ;
        }
        for (int i = 0; i < secondsForDecoSpawner.Length; i++) {
            if (loopVariable == secondsForDecoSpawner[i]) {
                for (int j = 0; j < secondsForDecoSpawner.Length; j++) {
                    if (j != i && loopVariable != secondsForDecoSpawner[j]) {
                        if(decoSpawners[j].GetComponent<Spawner>() != null) {
                            decoSpawners[j].GetComponent<Spawner>().Spawning = false;
                        }

                        decoSpawners[j].SetActive(false);
                    }
                }
                decoSpawners[i].SetActive(true);
                if( decoSpawners[i].GetComponent <Spawner>() != null) {
                    decoSpawners[i].GetComponent <Spawner>().Spawning = true;
                }
            }
        }
    }

    void ChkStatusMatchers() {
        float loopVariable;
        if (loopMatchers) {
            loopVariable = (time_) % (secondsForMatcherSpawner[secondsForMatcherSpawner.Length - 1]);
        }
        else {
            loopVariable = time_; ;
        }
        for (int i = 0; i < secondsForMatcherSpawner.Length; i++) {
            if (loopVariable == secondsForMatcherSpawner[i]) {
                for (int j = 0; j < secondsForMatcherSpawner.Length; j++) {
                    if (j != i && loopVariable != secondsForMatcherSpawner[j]) {
                        if (matcherSpawners[j].GetComponent <Spawner>() != null) {
                            matcherSpawners[j].GetComponent <Spawner>().Spawning = false;
                        }
                        matcherSpawners[j].SetActive(false);
                        // The active-matcher list mirrors activation: removed here when switched
                        // off, added below when switched on.
                        GameControll.instance._actualMatchSpawners.Remove(matcherSpawners[j]);
                    }
                }
                matcherSpawners[i].SetActive(true);
                if (matcherSpawners[i].GetComponent <Spawner>() != null) {
                    matcherSpawners[i].GetComponent <Spawner>().Spawning = true;
                }

                GameControll.instance._actualMatchSpawners.Add(matcherSpawners[i]);
            }
        }
    }

    void ChkStatusPlatforms () {

        float loopVariable;
        if (loopPlatforms) {
            loopVariable = (time_) % (secondsForPlatformSpawner[secondsForPlatformSpawner.Length - 1]);
        }
        else {
            loopVariable = time_; ;
        }
        for (int i = 0; i < secondsForPlatformSpawner.Length; i++) {
            // Platform switching waits for the level manager's StartGame flag; seconds that pass
            // before it is set are skipped, not queued.
            if (loopVariable == secondsForPlatformSpawner[i] && GameControll.instance._levelManager.StartGame) {
                for (int j = 0; j < secondsForPlatformSpawner.Length; j++) {
                    if (j != i && loopVariable != secondsForPlatformSpawner[j]) {
                        if (platformSpawners[j].GetComponent <Spawner>() != null) {
                            platformSpawners[j].GetComponent <Spawner>().Spawning = false;
                        }
                        platformSpawners[j].SetActive(false);
                        GameControll.instance._actualPlatformSpawners.Remove(platformSpawners[j]);
                    }
                }

                // The first spawner picks up from the hand-placed platform, so its first
                // distance-based spawn follows it.
                if (i == 0 && lastManualPlatforn != null) {
                    platformSpawners[i].GetComponent<DistanceSpawner>().setLastSpawnedTransform(lastManualPlatforn);
                }

                // Later spawners continue from the transform last spawned by the spawner before
                // them, so both need a DistanceSpawner.
                if (i > 0) {
                    platformSpawners[i].GetComponent<DistanceSpawner>().setLastSpawnedTransform(platformSpawners[i - 1].GetComponent<DistanceSpawner>().getLastSpawnedTransform());
                }
                else if (loopPlatforms && platformSpawners.Length >= 2 && time_ > 0) {
                    if(platformSpawners[platformSpawners.Length - 1].GetComponent<DistanceSpawner>() != null) {
                        platformSpawners[i].GetComponent<DistanceSpawner>().setLastSpawnedTransform(platformSpawners[platformSpawners.Length - 1].GetComponent<DistanceSpawner>().getLastSpawnedTransform());
                    }
                    else {
                        // Falls back to the second-to-last spawner when the last object has no
                        // DistanceSpawner.
                        platformSpawners[i].GetComponent<DistanceSpawner>().setLastSpawnedTransform(platformSpawners[platformSpawners.Length - 2].GetComponent<DistanceSpawner>().getLastSpawnedTransform());
                    }
                }

                platformSpawners[i].SetActive(true);
                if (platformSpawners[i].GetComponent <Spawner>() != null) {
                    platformSpawners[i].GetComponent <Spawner>().Spawning = true;
                }
                // Added after activation, matching the removals above.
                GameControll.instance._actualPlatformSpawners.Add(platformSpawners[i]);    
            }
        }

    }

    void ChkStatusAmbient () {
        float loopVariable;
        if (loopAmbient) {
            loopVariable = (time_) % (secondsForAmbientParticles[secondsForAmbientParticles.Length - 1]);
        }
        else {
            loopVariable = time_; ;
        }
        for (int i = 0; i < secondsForAmbientParticles.Length; i++) {
            if (loopVariable == secondsForAmbientParticles[i]) {
                // Every other entry's effect is switched off, unless it shares this second.
                for (int j = 0; j < secondsForAmbientParticles.Length; j++) {
                    if (j != i && loopVariable != secondsForAmbientParticles[j]) {
                        ambientParticles[j].SetActive(false);
                    }
                }
                ambientParticles[i].SetActive(true);
            }
        }
    }

}
