/*
 * Behaviour of one running character. The character at index 0 of the level manager's playable
 * list is the leader: only it collects matches, moves the death zone on Cluster triggers and shows
 * the match glow. Followers measure their jump delay as their distance to it. A streak of one
 * colour reaching the combo threshold adds a new character of that colour and returns the leader
 * to neutral.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerMinion : MonoBehaviour
{
    public GameObject model;
    [HideInInspector]
    public int _id;
    public int id
    {
        get { return _id; }

        // Setting id also swaps the model's material. A value of 0 or more indexes
        // materialsCharacter; any negative value, such as the -1 used after a combo, gives the
        // neutral material.
        set
        {
            if (value >= 0)
            {
                model.GetComponent<Renderer>().material = GameControll.instance._prefabControll.materialsCharacter[value];
            }
            else
            {
                model.GetComponent<Renderer>().material = GameControll.instance._prefabControll.neutralCharacter;
            }
            _id = value;
        }
    }

    [HideInInspector]
    public int currentMatchCounter;
    [HideInInspector]
    public int lastMatchColor = -1;
    [HideInInspector]
    public float jumpDelay;

    [SerializeField] private Projector shadow;

    Vector2 leadPos;
    Vector2 minePos;

    public GameObject mesh3d;
    public Renderer meshMaterial;
    private IEnumerator blinkCoroutine;
    private float matchCount;

    private void Awake()
    {
        // The renderer lookup on mesh3d runs 0.1 s later through Invoke, so meshMaterial is unset
        // until then.
        Invoke("Init", 0.1f);
    }

    private void Init()
    {
        meshMaterial = mesh3d.GetComponent<Renderer>();
    }

    public void OnTriggerEnter(Collider other)
    {
        //Destroy invulnerability obstacles
        if (GameControll.instance._levelManager.invulnerability && other.gameObject.layer != LayerMask.NameToLayer("Ground") && other.gameObject.CompareTag("Cluster") == false)
        {

            // Anything hit while invulnerable, apart from objects on the ground layer and Cluster
            // triggers, gets the destroy effect for its tag and is deactivated rather than
            // destroyed.
            GameControll.instance._vfxControll.DestroyObstacle(other.tag, other.transform.position);
            other.gameObject.SetActive(false);
        }

        if (GameControll.instance._levelManager.CurrentPlayableCharacters.Count > 0)
        {
            if (other.CompareTag("Cluster") && gameObject == GameControll.instance._levelManager.CurrentPlayableCharacters[0].gameObject)
            {
                GameControll.instance._guiManager.lastCluster = other.name;
                if (GameControll.instance._guiManager.progressLevel.gameObject.activeInHierarchy)
                    GameControll.instance._guiManager.progressLevel.AddProgress();
                Vector3 pos = GameControll.instance._levelManager.DeathBounds.center;
                Vector3 size = GameControll.instance._levelManager.DeathBounds.size;

                // The new death zone centre sits 40 units above the bottom of the cluster's box,
                // minus deathZoneOffset. A cluster centred at y 10 and 4 units tall has a bottom
                // of 8, and an offset of 5 then puts the centre at 43.
                float origin = other.transform.position.y - (other.GetComponent<BoxCollider>().bounds.size.y / 2);

                float newOrigin = 40 + origin - GameControll.instance._levelManager.deathZoneOffset;
                GameControll.instance._levelManager.DeathBounds.center = new Vector3(pos.x, newOrigin, pos.z);


            }
        }
    }

    public float getJumpDelay()
    {
        // The leader returns 0. A follower returns its distance to the leader using x and z only,
        // so a follower at x 3, z 4 from a leader at the origin gets 5.
        if (GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform == transform)
        {
            return 0;
        }
        else
        {
            leadPos.x = GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform.position.x;
            leadPos.y = GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform.position.z;
            minePos.x = transform.position.x;
            minePos.y = transform.position.z;

            return Vector2.Distance(leadPos, minePos);
        }
    }

    public void ActivateCharactersGlow(string matchObj)
    {
        Color glowColor = new Color(0, 0, 0);
        // An unknown tag leaves the colour black. The glow is set on the leader's mesh, which need
        // not be this character's.
        switch (matchObj)
        {
            case "Banana":
                glowColor = GameControll.instance._levelManager.yellowGlowCh;
                break;
            case "Watermelon":
                glowColor = GameControll.instance._levelManager.greenGlowCh;
                break;
            case "Blueberry":
                glowColor = GameControll.instance._levelManager.blueGlowCh;
                break;
            case "Orange":
                glowColor = GameControll.instance._levelManager.orangeGlowCh;
                break;
        }
        PlayerMinion meshCh = GameControll.instance._levelManager.CurrentPlayableCharacters[0].gameObject.GetComponent<PlayerMinion>();
        if (meshCh.mesh3d != null)
        {
            meshCh.mesh3d.GetComponent<Renderer>().material.SetFloat("_GlowFade", 1);
            meshCh.mesh3d.GetComponent<Renderer>().material.SetColor("_GlowColor", glowColor);
        }
    }
    private IEnumerator BlinkMatchColor()
    {
        while (true)
        {
            // PingPong sweeps the fade between 0 and 1 at a rate of 3 times matchCount. With
            // matchCount 5, each sweep takes 1/15 s; with matchCount 0, the fade stays at 0.
            float value = Mathf.PingPong(Time.time * (3f*matchCount), 1.0f);
            PlayerMinion meshCh = GameControll.instance._levelManager.CurrentPlayableCharacters[0].gameObject.GetComponent<PlayerMinion>();
            meshCh.mesh3d.GetComponent<Renderer>().material.SetFloat("_GlowFade", value);
            yield return new WaitForEndOfFrame();
        }
    }
    
    public void DesactivateCharactersGlow()
    {
        matchCount = 0;
        PlayerMinion meshCh = GameControll.instance._levelManager.CurrentPlayableCharacters[0].gameObject.GetComponent<PlayerMinion>();
        meshCh.mesh3d.GetComponent<Renderer>().material.SetFloat("_GlowFade", 0);
    }

    public void takeMatch(MatchObject matchObj)
    {
        // Only the leader processes a match. On a follower the call does nothing and the item
        // stays visible.
        if (GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform == transform)
        {
            id = matchObj.id;

            

            // A match of the same colour as the last one extends the streak, and a new colour
            // restarts it at 1. Either way the shadow projector widens by 0.2.
            if (lastMatchColor == matchObj.id)
            {
                currentMatchCounter += 1;
                shadow.orthographicSize = shadow.orthographicSize + 0.2f;
                Instantiate(GameControll.instance._vfxControll.characterGrows, transform.position, Quaternion.identity, transform);
            }
            else
            {
                lastMatchColor = matchObj.id;
                currentMatchCounter = 1;
                shadow.orthographicSize = shadow.orthographicSize + 0.2f;
                Instantiate(GameControll.instance._vfxControll.characterShrinks, transform.position, Quaternion.identity, transform);
            }

            // With minMatchForCombo 3, three matches of one colour count 1, 2, 3, and the third
            // adds a character of that colour. id still holds the colour when addCharacter runs
            // and is reset to -1 only afterwards. lastMatchColor is kept, so the next match of the
            // same colour counts 1 again.
            if (currentMatchCounter >= GameControll.instance.minMatchForCombo)
            {
                shadow.orthographicSize = 1;
                Instantiate(GameControll.instance._vfxControll.characterShrinks, transform.position, Quaternion.identity, transform);
                currentMatchCounter = 0;
                GameControll.instance._levelManager.addCharacter(id, null);
                id = -1;
            }

            matchObj.destroyMatchObject();
            GameControll.instance._guiManager.UpdateMatches(matchObj.tag);

            // A count of 0 means a combo just finished, so the glow goes off. A count of 1 starts
            // the glow in the new colour, and longer streaks only raise matchCount.
            if (currentMatchCounter < 1)
            {
                DesactivateCharactersGlow();
            }
            else if (currentMatchCounter == 1)
            {
                matchCount = 1;
                ActivateCharactersGlow(matchObj.tag);
            }
            else
            {
                matchCount = 5f;
            }
        }
    }

    public void toScale(float newScale)
    {
        gameObject.transform.DOScale(newScale, 0.5f).SetEase(Ease.OutBounce);
    }

    public void deathDelayed()
    {
        StartCoroutine(deathDelayedCoroutine());
    }

    private IEnumerator deathDelayedCoroutine()
    {
        yield return new WaitForSeconds(1);
        GameControll.instance._levelManager.KillCharacter(gameObject.GetComponent<MoreMountains.InfiniteRunnerEngine.Jumper>(), false);
    }

    public void DieByHazard(Vector3 hazzardPosition)
    {
        mesh3d.AddComponent<SmashEffect>();
        mesh3d.GetComponent<SmashEffect>().ActivateSmash(hazzardPosition);
    }
}
