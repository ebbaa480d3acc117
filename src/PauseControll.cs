/*
 * Reads saved mute flags from PlayerPrefs when the object starts, and activates the matching
 * objects where a flag equals 1.
 */
using UnityEngine;

public class PauseControll : MonoBehaviour
{

    [SerializeField] GameObject muteSong;
    [SerializeField] GameObject muteAll;

    // Start is called before the first frame update
    void Start()
    {
        // A missing key reads as 0, and the object then keeps whatever active state it already
        // had.
        if (PlayerPrefs.GetInt("muteAll",0) ==1)
        {
            muteAll.SetActive(true);
        }

        if (PlayerPrefs.GetInt("muteSong", 0) == 1)
        {
            muteSong.SetActive(true);
        }
    }

}
