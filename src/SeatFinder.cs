using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Picks a free tavern seat the NPC can walk to. While it searches, the customer is listed in
/// NPCRoadManager.customersWaitingSeat so no one else enters; the callback's receiver
/// (Customer.OnSeatFound / OnSeatNotFound) takes it off the list.
/// </summary>
public class SeatFinder
{
    public void FindSeat(NPC npc, Action<NPC, Seat, bool> callback)
    {
        NPCRoadManager.instance.customersWaitingSeat.Add(npc.GetComponent<Customer>());

        TavernSeatingManager.instance.GetAllTavernSeats();
        List<Seat> candidates = TavernSeatingManager.instance.FindAvailableSeats().ToList();

        // Random order, so customers spread over the tavern; the first reachable seat wins.
        while (candidates.Count > 0)
        {
            Seat seat = candidates[Random.Range(0, candidates.Count)];
            candidates.Remove(seat);

            bool reachable = false;
            npc.FindPath(seat.entryPosition, (path, success) => reachable = success);
            if (reachable)
            {
                callback(npc, seat, true);
                return;
            }
        }

        callback(npc, null, false);
    }
}
