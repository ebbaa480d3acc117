/*
 * At start, shows or hides indicator objects to match the stored notification, mute-all and
 * song-mute preferences, and shows the exit button only on Android; ExitGame quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsController : MonoBehaviour
{
    [SerializeField]
    private GameObject muteNotifications;

    [SerializeField]
    private GameObject muteSong;

    [SerializeField]
    private GameObject muteAll;

    [SerializeField]
    private GameObject exitGame;


    void Start()
    {
        if (PlayerPrefs.GetInt("notificationEnabled", 1) == 1)
        {
            muteNotifications.SetActive(false);
        }
        else
        {
            muteNotifications.SetActive(true);
        }
        // These two flags only switch their objects on, so with a stored 0 each object keeps its
        // scene state.
        if(PlayerPrefs.GetInt("muteAll", 0) == 1)
        {
            muteAll.SetActive(true);
        }
        if(PlayerPrefs.GetInt("muteSong", 0) == 1)
        {
            muteSong.SetActive(true);
        }
        if(Application.platform == RuntimePlatform.Android)
        {
            exitGame.SetActive(true);
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
