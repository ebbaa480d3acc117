/*
 * Gives the scene's other scripts one shared access point to its managers and match settings.
 * Awake stores the component in the static instance and loads the saved level. Start then creates
 * the two spawner lists, so they exist only from then on. Each GA_ method sends one Unity
 * Analytics custom event built only from its own arguments, with fixed parameter names, and reads
 * no field of the class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using MoreMountains.InfiniteRunnerEngine;

/// <summary>
/// Holds the gameplay scene's managers for the other scripts, the match score values, the level
/// and the spawners that are on, and reports the game's analytics events.
/// </summary>
public class GameControll : MonoBehaviour
{
    /// <summary>
    /// Holds the last GameControll whose Awake ran; a second one in the scene would replace the
    /// first here.
    /// </summary>
    public static GameControll instance;

    public LevelManager _levelManager;
    public GUIManager _guiManager;
    public SFXControll _sfxControll;
    public VFXControll _vfxControll;
    public PrefabControll _prefabControll;
    public UIHashtableLang HashTableLang;

    public int matchCounter;
    public int collectMatcherValue;
    public int minMatchForCombo;
    public int doMatcValue;
    public int maxLevel;
    [HideInInspector]
    public int currentLevel;

    // Made in Start, so they are null while LevelManager builds the first herd.
    public ArrayList _actualMatchSpawners;
    public ArrayList _actualPlatformSpawners;

    void Awake()
    {
        instance = this;
        // Gives 1 when no "Level" value has been saved, as on a first run.
        currentLevel = PlayerPrefs.GetInt("Level", 1);
    }

    void Start()
    {
        _actualMatchSpawners = new ArrayList();
        _actualPlatformSpawners = new ArrayList();
    }

    /// <summary>
    /// In this method and the ones below, the parameter maxLevel hides the field of the same name,
    /// so the event reports what the caller passes, not the field.
    /// </summary>
    public void GA_startLevel(int level, int maxLevel, bool isTutorial)
    {
        Analytics.CustomEvent("startLevel", new Dictionary<string, object> { { "level", level }, { "maxLevel", maxLevel }, { "isTutorial", isTutorial } });
    }

    public void GA_finishLevel(int level, int maxLevel, int stampede, int score, int time, bool completed, bool isBestScore, string lastCluster, int maxSwarm, int continues, int coins)
    {
        Analytics.CustomEvent("finishLevel", new Dictionary<string, object> { { "level", level }, { "maxLevel", maxLevel }, { "stampede", stampede }, { "score", score }, { "time", time }, { "completed", completed }, { "isBestScore", isBestScore }, { "lastCluster", lastCluster }, { "maxSwarm", maxSwarm }, { "continues", continues }, { "coins", coins } });
    }

    public void GA_charSelected(int level, int maxLevel, string animalName)
    {
        Analytics.CustomEvent("charSelected", new Dictionary<string, object> { { "level", level }, { "maxLevel", maxLevel }, { "animal", animalName } });
    }

    public void GA_extraCharOpen(int level, int maxLevel, int cost, string animalName)
    {
        // The event is named "CharacterAcquired", not after the method as the others are, so its
        // data shows under that name.
        Analytics.CustomEvent("CharacterAcquired", new Dictionary<string, object> { { "level", level }, { "maxLevel", maxLevel }, { "cost", cost }, { "animal", animalName } });
    }

    public void GA_continue(int level, int maxLevel, int cost)
    {
        Analytics.CustomEvent("continue", new Dictionary<string, object> { { "level", level }, { "maxLevel", maxLevel }, { "cost", cost } });
    }

    public void GA_extraContinue(int level, int maxLevel, int cost)
    {
        Analytics.CustomEvent("extraContinue", new Dictionary<string, object> { { "level", level }, { "maxLevel", maxLevel }, { "cost", cost } });
    }

    /// <summary>
    /// Unlike the other events, this one carries no current level, only maxLevel and the ad type
    /// string.
    /// </summary>
    public void GA_viewAd(int maxLevel, string type)
    {
        Analytics.CustomEvent("viewAd", new Dictionary<string, object> { { "maxLevel", maxLevel }, { "type", type } });
    }
}
