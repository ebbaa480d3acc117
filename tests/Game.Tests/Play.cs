using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the scenes that example/ builds, as the player would.
static class Play
{
    public static void Scene(string name)
    {
        Host.Reset();
        Scenes.AddAll();
        SceneManager.LoadScene(name);
        Host.Frame();
    }

    public static GUIManager Gui { get { return GameControll.instance._guiManager; } }
    public static LevelManager Level { get { return GameControll.instance._levelManager; } }

    // Loads the gameplay scene, taps to play and runs until the countdown is over.
    public static void StartRun(string scene = "SR_Gameplay")
    {
        Scene(scene);
        Host.Run(1);
        Host.Click(GameObject.Find("TapToPlay"), Gui.StartGame);
        Host.Run(4);
    }
}
