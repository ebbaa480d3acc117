/*
 * Cake pickup that shows an idle effect while waiting. When a collider tagged Player or
 * Invulnerability touches it, it plays a sound and effect, asks the level manager to apply CakePow
 * with its character amount and delay, then deactivates itself.
 */
using UnityEngine;

public class CakePow : MonoBehaviour
{

    [SerializeField]
    private int amountCharacters;

    [SerializeField]
    private float delay;

    public void Start()
    {
        if (GameControll.instance._vfxControll.idlePowerUp != null)
        {
            // Parented to the pickup, so the idle effect moves and hides along with it.
            Instantiate(GameControll.instance._vfxControll.idlePowerUp[0], transform.position, Quaternion.identity, transform);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Invulnerability")
        {
            GameControll.instance._sfxControll.PlayCake();
            if (GameControll.instance._vfxControll.collectPowerUp != null)
            {
                // Not parented, so this effect keeps playing after the pickup is deactivated
                // below.
                Instantiate(GameControll.instance._vfxControll.collectPowerUp[0], transform.position, Quaternion.identity);
            }

            GameControll.instance._levelManager.CakePow(amountCharacters, delay);
            destroyMatchObject();
        }
    }

    /// <summary>
    /// Deactivates rather than destroys the object.
    /// </summary>
    public void destroyMatchObject()
    {
        gameObject.SetActive(false);
    }
}
