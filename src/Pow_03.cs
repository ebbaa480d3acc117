/*
 * Swarm-reshape pick-up that uses effect slot 2. When a Player enters its trigger, it plays the
 * first PowerUps clip at the camera, spawns the collect effect, passes swarmShapeModifier and
 * durationSeconds to the level manager's reshape call, and deactivates itself.
 */
using UnityEngine;

public class Pow_03 : MonoBehaviour
{
  public float swarmShapeModifier = 0.5f;

  public float durationSeconds = 4;

    public void Start()
    {
        if (GameControll.instance._vfxControll.idlePowerUp != null)
        {
            Instantiate(GameControll.instance._vfxControll.idlePowerUp [2], transform.position, Quaternion.identity, transform);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
 

        if (other.tag == "Player")
        {
             
            // Only the clip is null-checked, so PowerUps needs at least one entry and both effect
            // arrays need at least three.
            AudioClip PowerUps = GameControll.instance._sfxControll.PowerUps[0];
            if (PowerUps != null)
            {
                AudioSource.PlayClipAtPoint(PowerUps, Camera.main.transform.position, 1);
            }

            if (GameControll.instance._vfxControll.collectPowerUp != null)
            {
          Instantiate(GameControll.instance._vfxControll.collectPowerUp [2], transform.position, Quaternion.identity);
            }

         GameControll.instance._levelManager.onPowerUpReshapeSwarm(swarmShapeModifier,durationSeconds);
         destroyMatchObject();
        }
     
   
    }

    public void destroyMatchObject(){
        gameObject.SetActive(false);
    }
}
