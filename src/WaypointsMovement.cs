/*
 * Moves the object around a closed loop of waypoints, given as offsets from its start world
 * position, and works out its place on the loop each frame from the shared obstacle clock. Start
 * turns the offsets into world points and stores each leg's length, with the last leg running back
 * to the first point. Each Update first shifts the object and the path by any parent movement,
 * then finds the current leg and eased progress and moves the object to that point.
 */
using UnityEngine;

public class WaypointsMovement : MonoBehaviour
{
    private bool hasParent { get { return transform.parent != null; } }
    private Transform parentTransform { get { return transform.parent.transform; } }

    public float speed;
    public float pause;
    public Vector3[] localWaypoints;
    private Vector3[] globalWaypoints;
    private float[] waypointsDistance;
    private float distanceSum;
    public AnimationCurve movementCurve;
    private int fromWaypointIndex;
    private float fromWaypointLeaveTime;
    private float percentBetweenWaypoints;
    private float nextMoveTime;

    private Vector3 prevParentPosition;

    void Start()
    {
        globalWaypoints = new Vector3[localWaypoints.Length];
        waypointsDistance = new float[globalWaypoints.Length];

        for (int i = 0; i < localWaypoints.Length; i++)
        {
            globalWaypoints[i] = localWaypoints[i] + transform.position;
        }

        for (int i = 0; i < waypointsDistance.Length; i++)
        {
            int toWaypointIndex = (i != waypointsDistance.Length - 1) ? i + 1 : 0;
            waypointsDistance[i] = Vector3.Distance(globalWaypoints[i], globalWaypoints[toWaypointIndex]);
            distanceSum += waypointsDistance[i];
        }

        if (hasParent)
        {
            prevParentPosition = parentTransform.position;
        }
    }

    void Update()
    {
        if (HasParentPositionChanged())
        {
            PositionCorrection();
        }
        Vector3 distanceToMove = CalculateMovement();
        // The move is in world space, as the waypoints are, whatever the object's rotation.
        transform.position += distanceToMove;
    }

    /// <summary>
    /// Walks the legs, each taking its travel time plus pause, and keeps the first one whose end
    /// lies past elapsedTime. Example: legs of 4 and 2, speed 2 and pause 1 make leg 0 span 0 to 3
    /// and leg 1 span 3 to 5, so elapsed 3.5 picks leg 1, left at 3.
    /// </summary>
    private void CalculateFromWaypointIndex(float elapsedTime)
    {
        float nextLeaveTime = 0;
        float leaveTime = 0;

        for (int i = 0; i < globalWaypoints.Length; i++)
        {
            leaveTime = nextLeaveTime;
            nextLeaveTime += 1.0f / speed * waypointsDistance[i] + pause;
            if (elapsedTime < nextLeaveTime)
            {
                fromWaypointLeaveTime = leaveTime;
                fromWaypointIndex = i;
                return;
            }
        }
    }

    private void CalculatePhase()
    {
        // The loop length reduces to distanceSum / speed plus one pause per waypoint, which is 5
        // in that example.
        float elapsedTime = ObstaclesTime.time % (globalWaypoints.Length * (1.0f / speed * (distanceSum / globalWaypoints.Length) + pause));
        CalculateFromWaypointIndex(elapsedTime);
        // Progress is the time since leaving divided by the travel time; during the pause it
        // passes 1, and the clamp holds the object on the next waypoint. Elapsed 3.5 gives 0.5,
        // while 4.5 gives 1.5, clamped to 1.
        percentBetweenWaypoints = (elapsedTime - fromWaypointLeaveTime) / (1.0f / speed * waypointsDistance[fromWaypointIndex]);
        percentBetweenWaypoints = Mathf.Clamp01(percentBetweenWaypoints);
    }

    private Vector3 CalculateMovement()
    {
        CalculatePhase();
        float easedPercentBetweenWaypoints = movementCurve.Evaluate(percentBetweenWaypoints);
        int toWaypointIndex = (fromWaypointIndex + 1) % globalWaypoints.Length;
        Vector3 move = Vector3.Lerp(globalWaypoints[fromWaypointIndex], globalWaypoints[toWaypointIndex], easedPercentBetweenWaypoints);
        // Returns the step from the current spot, so the addition in Update lands exactly on the
        // computed point.
        return move - transform.position;
    }

    //--------------------- Correction For Moving Parent Feature --------------------------------

    // The reason this correction is necessary is because of inconsistent framerate rendering and update frame rates vs physics fixed update frame rates,
    // as this correction moves the waypoint path according to the movement that we determine has been done to the parent transform over the last
    // frame.

    private bool HasParentPositionChanged()
    {
        return hasParent && prevParentPosition != parentTransform.position;
    }

    private void PositionCorrection()
    {
        Vector3 parentDistanceMoved;
        Vector3 pos = parentTransform.position;
        parentDistanceMoved = new Vector3(pos.x - prevParentPosition.x, parentTransform.position.y - prevParentPosition.y, parentTransform.position.z - prevParentPosition.z);
        prevParentPosition = parentTransform.position;
        // Shifting both the object and every waypoint by the parent's move keeps the object's spot
        // on the path fixed relative to the parent.
        transform.position += parentDistanceMoved;
        for (int i = 0; i < globalWaypoints.Length; i++)
            globalWaypoints[i] += parentDistanceMoved;
    }
    //--------------------- Correction For Moving Parent Feature ^ --------------------------------

    void OnDrawGizmos()
    {
    }

}
