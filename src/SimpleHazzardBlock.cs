/*
 * Turns off this block's own collider once it is hit by an object tagged Invulnerability.
 */
using UnityEngine;

public class SimpleHazzardBlock : MonoBehaviour
{

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Invulnerability")
        {
           
                this.GetComponent<Collider>().enabled = false;
           
        }
    }
}
