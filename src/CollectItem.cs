/*
 * Pickup that reacts to any trigger contact. Coins raise the level's coin count, play a sound and
 * effect and refresh the coin label. Power items only disappear.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectItem : MonoBehaviour
{
    public int id;
    public ItemType itemType;
    private int currentCoins;

    public enum ItemType
    {
        coin,
        power,
    }
    /// <summary>
    /// No tag check is made, so any collider entering the trigger collects the item and deactivates
    /// it.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        collect();

        destroyMatchObject();
    }

    public void collect()
    {
        switch (itemType)
        {
            case ItemType.coin:
                // This changes only the level's running count. Nothing here writes PlayerPrefs.
                GameControll.instance._levelManager.currentCoins++;
                GameControll.instance._sfxControll.PlayCoins();
                if (GameControll.instance._vfxControll.collectCoin != null)
                {
                    Instantiate(GameControll.instance._vfxControll.collectCoin, transform.position, Quaternion.identity);
                }
                if (GameControll.instance._guiManager.coinCounter != null)
                {
                    GameControll.instance._guiManager.coinCounter.text = GameControll.instance._levelManager.currentCoins.ToString();
                }

                break;
            // The power type has no effect here beyond the deactivation in OnTriggerEnter.
            case ItemType.power:
                break;
        }

    }

    public void destroyMatchObject()
    {
        gameObject.SetActive(false);
    }
}
