/*
 * Each frame after updates, this object faces away from the assigned camera's view direction.
 */
using UnityEngine;

public class BillboardLookAt : MonoBehaviour
{
    [SerializeField]
    private Camera playerCam;

    void LateUpdate()
    {
        transform.forward = -playerCam.transform.forward;
    }
}
