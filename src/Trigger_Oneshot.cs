/*
 * Acts as a mine: a player entering the trigger gets an explosion effect, sounds and, unless the
 * level is invulnerable, a blast force. The first such hit while armed kills the character and
 * hides the mine. Outside the tutorial, a coroutine re-arms it after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trigger_Oneshot : MonoBehaviour
{
    Rigidbody rb;
    /// <summary>
    /// 0 while armed, 1 after a kill until EnableMine resets it.
    /// </summary>
    int kia;
    [SerializeField] Transform[] childs;

    [SerializeField] bool forTutorial;

    void Start()
    {
        kia = 0;
        // GetComponentsInChildren includes this object's own Transform, which the loops treat as
        // index 0.
        childs = this.GetComponentsInChildren<Transform>();
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            Instantiate(GameControll.instance._vfxControll.explosion_fire_mine, other.transform.position, this.transform.rotation);
            if (!GameControll.instance._levelManager.invulnerability) {
                rb = other.gameObject.GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
                // Arguments are force, centre, radius and upward modifier; velocity is zeroed
                // first so the blast starts from rest.
                rb.AddExplosionForce(900, this.transform.position, 26, 5);
            }
            AudioClip sfx = GameControll.instance._sfxControll.GetCharacterHit();
            if (sfx != null) {
                AudioSource.PlayClipAtPoint(sfx, Camera.main.transform.position, 1);
            }
            sfx = GameControll.instance._sfxControll.GetExplosionMine();
            if (sfx != null) {
                AudioSource.PlayClipAtPoint(sfx, Camera.main.transform.position, 0.7f);
            }

            if (kia == 0 && other.gameObject.tag == "Player" && !GameControll.instance._levelManager.invulnerability) {
                GameControll.instance._levelManager.KillCharacter(other.gameObject.GetComponent<MoreMountains.InfiniteRunnerEngine.Jumper>(), false);
                for (int i = 0; i < childs.Length; i++) {
                    // Children are deactivated, but this object only has its renderer hidden:
                    // deactivating it would stop the re-arm coroutine started below.
                    if (i > 0) {
                        childs[i].gameObject.SetActive(false);
                    }
                    else {
                        if (childs[i].GetComponent<MeshRenderer>() != null) {
                            this.gameObject.GetComponent<MeshRenderer>().enabled = false;
                        }
                    }
                }
                // Disabling the collider stops further triggers while the mine is spent.
                this.GetComponent<Collider>().enabled = false;

                if (!forTutorial) {//no activar explosión de minas en el tutorial
                    StartCoroutine(EnableMine());

                }
                kia = 1;
                if (this.GetComponent<AudioSource>() != null) {
                    this.GetComponent<AudioSource>().enabled = false;
                }
            }
        }
    }

    IEnumerator EnableMine () {
        // Re-arming reverses the hiding in the same order, re-enables sound and collider, then
        // resets kia.
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < childs.Length; i++) {
            if (i > 0) {
                childs[i].gameObject.SetActive(true);
            }
            else {
                if (childs[i].GetComponent<MeshRenderer>() != null) {
                    this.gameObject.GetComponent<MeshRenderer>().enabled = true;
                }
            }
        }

        if (this.GetComponent<AudioSource>() != null) {
            this.GetComponent<AudioSource>().enabled = true;
        }
        this.GetComponent<Collider>().enabled = true;
        kia = 0;
    }
}
