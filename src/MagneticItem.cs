/*
 * Pulls a pickup's parent toward a player collider that enters its trigger, at followSpeed units
 * per second. Enabling or disabling clears the target and snaps the parent back to the saved local
 * position.
 */
using UnityEngine;

public class MagneticItem : MonoBehaviour
{
    public float followSpeed = 20f;
    private GameObject player;
    [HideInInspector] public bool followPlayer;
    [HideInInspector] public Vector3 parentLocalPosition;
    public bool allowCaptureByMinions = true;

    private void Awake()
    {
        // The parent's starting spot, so the first enable leaves the pickup where it was placed.
        parentLocalPosition = transform.parent.localPosition;
    }

    private void OnEnable()
    {
        player = null;
        followPlayer = false;
        transform.parent.localPosition = parentLocalPosition;
    }

    private void OnDisable()
    {
        player = null;
        followPlayer = false;
        transform.parent.localPosition = parentLocalPosition;
    }
    void Update()
    {
        if (player != null && followPlayer == true)
        {
             transform.parent.position = Vector3.MoveTowards(transform.parent.position, player.transform.position, Time.deltaTime * followSpeed);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // With minion capture off, only the lead character (element 0 of the playable list) starts
        // the pull. The saved position is refreshed at capture, so a later reset returns the
        // parent to where it was caught.
        if (other.tag == "Player" && allowCaptureByMinions == false && other.transform == GameControll.instance._levelManager.CurrentPlayableCharacters[0].transform)
        {
            parentLocalPosition = transform.parent.localPosition;
            player = other.gameObject;
            followPlayer = true;
        }
        else if (other.tag == "Player" && allowCaptureByMinions == true)
        {
            parentLocalPosition = transform.parent.localPosition;
            player = other.gameObject;
            followPlayer = true;
        }

    }
}
