/*
 * Slows game time while the leading player, the first entry in CurrentPlayableCharacters, is
 * inside this trigger, and restores it after that player leaves. The trigger callbacks only flip
 * the scaling flag; Update makes the gradual change.
 */
using UnityEngine;

public class SlowMotionZone : MonoBehaviour
{
    private bool scaling = false;
    [SerializeField] public float minSpeed=0.3f;

    [SerializeField] public float amountPerFrameForReduceSpeed=1;
    [SerializeField] public float amountPerFrameForIncreaseSpeed=1;
    
    public void OnTriggerEnter(Collider other) {
       if(other.tag == "Player"){
            if (other.transform == GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform) {
                scaling = true;
            }
        }
        
        }

    void Update() {
        // Slows step by step down to minSpeed while the leader is inside.
        if (scaling && Time.timeScale <= 1f && Time.timeScale > minSpeed)
        {
            // Unscaled delta keeps the rate in real seconds: at 1 per second, going from 1 to 0.3
            // takes about 0.7 s. The last step can land slightly below minSpeed.
            Time.timeScale -= (amountPerFrameForReduceSpeed) * Time.unscaledDeltaTime;
        }
        else if (!scaling && Time.timeScale < 1f)
        {
            Time.timeScale += (amountPerFrameForIncreaseSpeed) * Time.unscaledDeltaTime;
        }
        else if (Time.timeScale > 1f) {
            // Clamps the overshoot of the recovery step back to exactly 1.
            Time.timeScale = 1;
        }
    }

    public void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            if (other.transform == GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform) {
                scaling = false;
            }
        }
    }


}
