/*
 * When the player touches this object, its motion is zeroed and the Jumper's position reset is
 * paused. A push is then applied along forceInfluenceDirection's forward axis, or world right when
 * there is none. Leaving contact resumes the reset.
 */
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;

public class Transporter : MonoBehaviour {
    public float trackForce;
    bool tracking;
    GameObject player;
    Rigidbody rb;

    void Start () {
		
	}

    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.tag == "Player") {
            player = collision.gameObject;
            rb = player.gameObject.GetComponent<Rigidbody>();

            // Clearing velocity first makes the push start from rest rather than add to the
            // incoming motion.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            player.GetComponent <Jumper>().stopResetPosition();
            if (this.GetComponent<MetadataObjectSpawned>() != null && this.GetComponent < MetadataObjectSpawned > ().forceInfluenceDirection != null) {
                rb.AddForce(this.GetComponent<MetadataObjectSpawned>().forceInfluenceDirection.forward * trackForce * 500);
            }
            else {
                rb.AddForce(Vector3.right * trackForce * 500);
            }
        }
    }

    private void OnCollisionExit(Collision collision) {
        if (collision.gameObject.tag == "Player") {
            player = collision.gameObject;
            rb = player.gameObject.GetComponent<Rigidbody>();

            player.GetComponent <Jumper>().restartResetPosition();
        }
    }
}
