using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A walking character. Its NPCActions move it along paths found over the movement nodes of the
/// world grid (GameTileMaps.pathNodes); the state drives the walk, sit and stand animations.
/// </summary>
public class NPC : MonoBehaviour
{
    public CharacterAnimation characterAnimation;
    public Seat seat;
    public bool spawnedLeft;

    public System.Action OnSit = delegate { };
    public System.Action OnStand = delegate { };

    CharacterAnimBase anim;
    Vector3 lastPosition;

    NPCState currentState = NPCState.Standing;
    public NPCState CurrentState
    {
        get => currentState;
        set
        {
            if (value == currentState) return;

            if (currentState == NPCState.Sitting)
            {
                if (characterAnimation != null) characterAnimation.Stand();
                OnStand();
            }

            currentState = value;
            if (anim != null) anim.Moving = currentState == NPCState.Walking;

            if (currentState == NPCState.Sitting && seat != null)
            {
                // The seat may have been tucked into a table placed after it.
                seat.TuckIntoTable();
                transform.position = seat.transform.position;
                if (characterAnimation != null)
                {
                    characterAnimation.Direction = seat.seatDirection;
                    characterAnimation.Sit(seat.seatDirection);
                }
                OnSit();
            }
        }
    }

    protected virtual void Awake()
    {
        characterAnimation = GetComponent<CharacterAnimation>();
        anim = GetComponent<CharacterAnimBase>();
        lastPosition = transform.position;
    }

    protected virtual void LateUpdate()
    {
        // Faces the way it moved this frame while walking.
        Vector3 moved = transform.position - lastPosition;
        lastPosition = transform.position;
        if (currentState == NPCState.Walking && anim != null && moved != Vector3.zero)
            anim.Direction = Utils.VectorToDirection(moved);
    }

    /// <summary>
    /// Searches the movement nodes from the node nearest this NPC to the node nearest the target,
    /// crossing travel zones; the path ends on the exact target. The goal node may be occupied
    /// (a chair), every other node must be free. Calls back at once.
    /// </summary>
    public void FindPath(Vector3 target, Action<Vector3[], bool> callback)
    {
        Dictionary<Vector3, bool> nodes = GameTileMaps.instance.pathNodes;
        Vector3 start = NearestNode(transform.position, nodes);
        Vector3 goal = WorldGrid.GetNearestMovementNodePosition(target);

        if (!nodes.ContainsKey(goal) || !nodes.ContainsKey(start))
        {
            callback(null, false);
            return;
        }

        // Cheapest-first search (Dijkstra): travel zones make straight-line estimates wrong.
        var cost = new Dictionary<Vector3, float> { { start, 0f } };
        var cameFrom = new Dictionary<Vector3, Vector3>();
        var closed = new HashSet<Vector3>();
        var open = new SortedSet<(float, int)>();
        var openNodes = new List<Vector3> { start };
        open.Add((0f, 0));

        int movesCount = WorldGrid.allMovementNeighbours.Length;
        Neighbour[] neighbours = new Neighbour[movesCount + 1];
        bool found = false;

        while (open.Count > 0)
        {
            var first = open.Min;
            open.Remove(first);
            Vector3 current = openNodes[first.Item2];
            if (!closed.Add(current)) continue;
            if (current == goal) { found = true; break; }

            WorldGrid.GetUnOccupiedMovementNeighbours(current, ref neighbours);
            for (int i = 0; i <= movesCount; i++)
            {
                Vector3 next;
                float step;
                if (i < movesCount)
                {
                    next = current + WorldGrid.allMovementNeighbours[i].position;
                    // The goal may be entered even when it is taken, e.g. a seat on a chair.
                    if (!neighbours[i].free && next != goal) continue;
                    step = WorldGrid.allMovementNeighbours[i].isDiagonal ? 0.3536f : 0.5f;
                }
                else
                {
                    if (!neighbours[i].free) continue;
                    next = neighbours[i].position;
                    step = 0.5f;
                }

                if (closed.Contains(next)) continue;
                float newCost = first.Item1 + step;
                if (cost.TryGetValue(next, out float oldCost) && oldCost <= newCost) continue;

                cost[next] = newCost;
                cameFrom[next] = current;
                openNodes.Add(next);
                open.Add((newCost, openNodes.Count - 1));
            }
        }

        if (!found)
        {
            callback(null, false);
            return;
        }

        List<Vector3> path = new List<Vector3>();
        for (Vector3 node = goal; ; node = cameFrom[node])
        {
            path.Add(node);
            if (node == start) break;
        }
        path.Reverse();
        if (path[path.Count - 1] != target) path.Add(target);

        callback(path.ToArray(), true);
    }

    /// <summary>
    /// The movement node nearest a position; off the node grid (a seat, behind the bar) it is the
    /// closest node that exists and is free.
    /// </summary>
    static Vector3 NearestNode(Vector3 position, Dictionary<Vector3, bool> nodes)
    {
        Vector3 nearest = WorldGrid.GetNearestMovementNodePosition(position);
        if (nodes.ContainsKey(nearest)) return nearest;

        float best = float.MaxValue;
        foreach (var node in nodes)
        {
            float distance = Vector3.Distance(node.Key, position);
            if (node.Value && distance < best)
            {
                best = distance;
                nearest = node.Key;
            }
        }
        return nearest;
    }
}
