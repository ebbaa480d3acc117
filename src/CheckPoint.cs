/*
 * Checkpoint trigger. It reacts only to the first playable character, plays a sound chosen by the
 * current character count, spawns an effect and multiplies the match counter by that count.
 */
using UnityEngine;
using UnityEngine.UI;
public class CheckPoint : MonoBehaviour
{


    public void OnTriggerEnter(Collider other)
    {
        // Both the tag and the exact transform must match, so other Player-tagged characters pass
        // through without effect.
        if (other.tag == "Player" && other.transform == GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform)
        {
            // The clip can be null for some counts, in which case no sound plays.
            AudioClip _checkPointSound = GameControll.instance._sfxControll.GetCheckPoint(GameControll.instance._levelManager.CurrentPlayableCharacters.Count);
            if (_checkPointSound != null)
                AudioSource.PlayClipAtPoint(_checkPointSound, Camera.main.transform.position, 0.5f);

            Instantiate(GameControll.instance._vfxControll.checkPoint, transform.position, Quaternion.Euler(-90, 0, 0), transform);

            check(GameControll.instance._levelManager.CurrentPlayableCharacters.Count);
        }
    }
    //Calcula os pontos ganhos
    public void check(int minions)
    {
        // Example: a counter of 3 with 4 characters becomes 12. With 0 characters the counter
        // becomes 0.
        GameControll.instance.matchCounter *= minions;

        if (GameControll.instance._guiManager.matchScore != null)
        {
            GameControll.instance._guiManager.matchScore.text = GameControll.instance.matchCounter + " Matches";
        }
    }
}
