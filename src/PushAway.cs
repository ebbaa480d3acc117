/*
 * Knocks a Player off on contact unless invulnerability is on. It clears all Rigidbody
 * constraints, adds an upward and a backward force of force times 100 each (force 5 gives 500),
 * then starts the minion's delayed death.
 */
using UnityEngine;

public class PushAway : MonoBehaviour
{

public int force;
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player" && !GameControll.instance._levelManager.invulnerability)
        {
            Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();
            rb.constraints=RigidbodyConstraints.None;

            rb.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * force*100);

            rb.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.back * force*100);
            rb.gameObject.GetComponent<PlayerMinion>().deathDelayed();
        }
    }


}
