/*
 * NPC action that asks the NPC for a path to a target, then moves it along the path's points at
 * speed units per second, advancing once per PerformAction call. The pathfinding answer arrives
 * through PathFound, which succeeds or fails the start, and PerformAction returns false until a
 * path exists. A travel zone on the path makes the NPC jump straight to the following point and
 * raises OnTravelZoneUsed. Reaching the end sets the NPC to Standing and completes.
 */
using UnityEngine;

public class NPCWalkTo : NPCAction
{
    Vector3[] path;

    int currentTarget;
    float nextMove;
    Vector3 currentTargetPos;
    Vector3 target;
    bool pathFound;

    public System.Action<TravelZone> OnTravelZoneUsed = (TravelZone a) => { };
    public float speed = 2f;

    public NPCWalkTo(NPC npc, Vector3 target)
    {
        this.npc = npc;
        this.target = target;
    }

    public override void StartAction()
    {
        npc.FindPath(target, PathFound);
    }

    void PathFound(Vector3[] path, bool success)
    {
        // A path result that arrives after the action was canceled is ignored.
        if (canceled) return;
        if (success)
        {
            this.path = path;
            currentTarget = 0;
            // The walk begins toward the first point of the path.
            currentTargetPos = this.path[currentTarget];
            npc.CurrentState = NPCState.Walking;
            pathFound = true;
            SuccessfulStart();
        }
        else FailedStart();
    }

    public override bool PerformAction()
    {
        if (complete) return true;

        if (!pathFound) return false;

        npc.transform.position = Vector3.MoveTowards(npc.transform.position, currentTargetPos, speed * Time.deltaTime);

        // Exact equality works because MoveTowards returns the target itself once it is within one
        // step's distance.
        if (npc.transform.position == currentTargetPos)
        {
            if (currentTarget < path.Length - 1 && currentTarget >= 0)
            {
                TravelZone travelZone = WorldGrid.GetTravelZone(path[currentTarget]);
                // A point inside a travel zone whose next point lies more than 1 unit away counts
                // as a zone crossing, not as a normal step.
                if (travelZone != null && Vector3.Distance(path[currentTarget + 1], npc.transform.position) > 1f)
                {
                    npc.transform.position = path[currentTarget + 1];
                    // With 6 points and currentTarget 4, the NPC lands on point 5 and
                    // currentTarget becomes 6, equal to path.Length, so the walk finishes below.
                    currentTarget += 2;
                    if (currentTarget < path.Length) currentTargetPos = path[currentTarget];
                    OnTravelZoneUsed(travelZone);
                }
                else
                {
                    currentTarget++;
                    currentTargetPos = path[currentTarget];
                }
            }
            else currentTarget++;
        }

        if (currentTarget == path.Length)
        {
            npc.CurrentState = NPCState.Standing;
            CompleteAction();
            return true;
        }

        return false;
    }
}
