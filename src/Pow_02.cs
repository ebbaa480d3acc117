/*
 * Invulnerability pick-up. Start attaches idle effect 1 as a child. When a Player enters its
 * trigger, it starts the timed invulnerability sound, spawns collect effect 1 without a parent so
 * the effect outlives the pick-up, passes the duration to the level manager, and then deactivates
 * itself.
 */
using UnityEngine;

public class Pow_02 : MonoBehaviour
{
  public float durationSeconds = 4;

    public void Start()
    {
        if (GameControll.instance._vfxControll.idlePowerUp != null)
        {
            // The null check covers only the array, so the array needs at least two entries.
            Instantiate(GameControll.instance._vfxControll.idlePowerUp [1], transform.position, Quaternion.identity, transform);
        }
    }



    public void OnTriggerEnter(Collider other)
    {
 

        if (other.tag == "Player")
        { 
            GameControll.instance._sfxControll.PlayInvulnerability(durationSeconds);

            if (GameControll.instance._vfxControll.collectPowerUp != null)
            {
                Instantiate(GameControll.instance._vfxControll.collectPowerUp [1], transform.position, Quaternion.identity);
            }

            GameControll.instance._levelManager.onPowerUpInvulnerability(durationSeconds);
            destroyMatchObject();
        }
     
    }

    public void destroyMatchObject(){
        gameObject.SetActive(false);
    }


}
