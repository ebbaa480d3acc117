/*
 * A collectible whose id selects its idle effect and the colour it gives. When a Player or
 * Invulnerability collider touches it, it plays the collect effect and hands itself to the lead
 * character's takeMatch, which hides it through destroyMatchObject. It then adds
 * collectMatcherValue to the global match counter shown on screen.
 */
using UnityEngine;

public class MatchObject : MonoBehaviour
{
    public int id;

    public void Start()
    {
        if (GameControll.instance._vfxControll.idleMatch != null)
        {
            Instantiate(GameControll.instance._vfxControll.idleMatch[id], transform.position, Quaternion.identity, transform);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Invulnerability")
        {
            if (GameControll.instance._vfxControll.collectMatch != null)
            {
                Instantiate(GameControll.instance._vfxControll.collectMatch, transform.position, Quaternion.identity);
            }
            // The lead character is credited whichever tagged collider touched the item.
            GameControll.instance._levelManager.CurrentPlayableCharacters[0].GetComponent<PlayerMinion>().takeMatch(this);
            GameControll.instance.matchCounter += GameControll.instance.collectMatcherValue;

            if (GameControll.instance._guiManager.matchScore != null)
            {
                GameControll.instance._guiManager.matchScore.text = GameControll.instance.matchCounter + " Matches";
            }

        }
    }

    public void destroyMatchObject()
    {
        gameObject.SetActive(false);
    }
}
