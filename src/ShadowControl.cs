/*
 * Locks this object's world rotation to its start value, reapplied after all Update calls.
 */
using UnityEngine;

public class ShadowControl : MonoBehaviour
{
private Quaternion rotation;
    void Start()
    {
        rotation = transform.rotation;
    }

    void LateUpdate()
    {
        transform.rotation = rotation;
    }
}
