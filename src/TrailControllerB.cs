/*
 * Draws a trailing line through a LineRenderer. Start lays the points in a row along a chosen
 * local axis. Each frame, the first point is pinned to the object and every later point
 * smooth-damps toward its predecessor offset along that axis. The result is a chain that bends and
 * lags as the object moves.
 */
using UnityEngine;

public class TrailControllerB : MonoBehaviour
{


    /// <summary>
    /// Sets both the vertex count and the array lengths, and is read only in Start.
    /// </summary>
    public int trailResolution;
    private LineRenderer lineRenderer;
    private Vector3[] lineSegmentPositions;
    private Vector3[] lineSegmentVelocities;
    public float offset;

    private Vector3 facingDirection;

    public LocalDirections localDirectionToUse;

    public enum LocalDirections
    {
        XAxis,
        YAxis,
        ZAxis,

    }

    public float lagTime;
    public int offsetLagPosition;

    /// <summary>
    /// Re-read every frame so the chain follows the object's rotation.
    /// </summary>
    private Vector3 GetDirection()
    {
        switch (localDirectionToUse)
        {
            case LocalDirections.XAxis:
                return transform.right;
            case LocalDirections.YAxis:
                return transform.up;
            case LocalDirections.ZAxis:
                return transform.forward;
        }

        // Reached only for a value outside the three enum members. The zero vector then collapses
        // every target onto its predecessor.
        Debug.LogError("The variable 'localDirectionToUse' on the 'ManualTrail' script, located on object " + name +
            ", was somehow invalid. Please investigate!");

        return Vector3.zero;
    }

    // Start is called before the first frame update
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetVertexCount(trailResolution);
        lineSegmentPositions = new Vector3[trailResolution];
        lineSegmentVelocities = new Vector3[trailResolution];
        facingDirection = GetDirection();

        // Example: offset 0.5 with the Z axis places point 3 at 1.5 units ahead along
        // transform.forward.
        for (int i = 0; i < lineSegmentPositions.Length; i++)
        {
            lineSegmentPositions[i] = new Vector3();
            lineSegmentVelocities[i] = new Vector3();

            if (i == 0)
                lineSegmentPositions[i] = transform.position;
            else
                lineSegmentPositions[i] = transform.position + facingDirection * (offset * i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        facingDirection = GetDirection();

        for (int i = 0; i < lineSegmentPositions.Length; i++)
        {
            // Points with an index above offsetLagPosition damp with lagTime. Earlier points get a
            // smooth time of zero and track with no visible lag. With offsetLagPosition 2, points
            // 3 onward lag.
            float animationDelay = i > offsetLagPosition ? lagTime : 0;
            // Each point chases the previous point's already-updated position, so motion ripples
            // from the head down the chain within one frame.
            if (i == 0)
                lineSegmentPositions[i] = transform.position;
            else
                lineSegmentPositions[i] = Vector3.SmoothDamp(lineSegmentPositions[i], lineSegmentPositions[i - 1] +
                    facingDirection * offset, ref lineSegmentVelocities[i], animationDelay);

            // Indices stay below trailResolution, which matches the vertex count set in Start.
            lineRenderer.SetPosition(i, lineSegmentPositions[i]);
        }
    }
}
