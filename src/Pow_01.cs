/*
 * A multi-jump pickup that shows idle effect 0 as a child. When a Player-tagged collider enters,
 * it plays the extra-jump sound for durationSeconds and shows collect effect 0. It then grants
 * extraJumps extra jumps for durationSeconds through the level manager and deactivates itself.
 */
using UnityEngine;

public class Pow_01 : MonoBehaviour
{
    public int extraJumps=2;
    public float durationSeconds=4;



    public void Start()
    {
        if (GameControll.instance._vfxControll.idlePowerUp!=null)
        {
            Instantiate(GameControll.instance._vfxControll.idlePowerUp[0], transform.position, Quaternion.identity, transform);
        }
    }
    public void OnTriggerEnter(Collider other)
    {
        // Unlike match items, it is not collected by Invulnerability-tagged colliders.
        if (other.tag == "Player")
        {
            GameControll.instance._sfxControll.PlayExtraJump(durationSeconds);
            if (GameControll.instance._vfxControll.collectPowerUp!=null)
            {
                Instantiate(GameControll.instance._vfxControll.collectPowerUp[0], transform.position, Quaternion.identity);
            }
            GameControll.instance._levelManager.onPowerUpMultiJump(extraJumps,durationSeconds);
            destroyMatchObject();
        }
    }

    public void destroyMatchObject()
    {
        gameObject.SetActive(false);
    }
}
