/*
 * Holds inspector-set flags and a direction Transform for a spawned object; it has no behaviour of
 * its own.
 */
using UnityEngine;

public class MetadataObjectSpawned : MonoBehaviour
{
    public bool forceGroundedOnY;
    public bool forceGroundedOnX;
    public bool freezeScale;
    public bool canShareAnchorHelper;
    public Transform forceInfluenceDirection;
    public bool takeRotationIfGroundedX = true;
}
