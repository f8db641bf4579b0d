/*
 * NPC action that reserves a free bar spot from BarManager and walks the NPC there, completing
 * when the walk ends. If the walk passes through a travel zone leading to the tavern entrance, it
 * raises its own OnTavernEntered and the shared customer-entered event. A failed start releases
 * the NPC's bar space and its waiting entry before the base failure handling runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCGoToBar : NPCAction
{
    Vector3 barSpot;
    NPCWalkTo walkTo;

    /// <summary>
    /// Starts as an empty delegate, so Invoke works with no subscribers.
    /// </summary>
    public System.Action OnTavernEntered = () => { };

    public NPCGoToBar(NPC npc)
    {
        this.npc = npc;
    }

    public override void StartAction()
    {
        if (BarManager.instance.GetEmptyBarSpace(npc, out barSpot))
        {
            walkTo = new NPCWalkTo(npc, barSpot);
            walkTo.OnTravelZoneUsed += CallOnTavernEntered;
            walkTo.OnSuccessfulStart += SuccessfulStart;
            walkTo.OnFailStart += FailedStart;

            walkTo.StartAction();
        }
        else FailedStart();
    }

    public override bool PerformAction()
    {
        if (complete) return true;

        // The null check covers a start that failed for lack of a bar spot; PerformAction then
        // keeps returning false.
        if (walkTo != null && walkTo.PerformAction())
        {
            CompleteAction();

            return true;
        }

        return false;
    }

    protected override void FailedStart()
    {
        // Runs both when no spot was free and when the walk's pathfinding fails through
        // OnFailStart.
        BarManager.instance.LeaveBar(npc);
        BarManager.instance.waitingAtBar.Remove(npc);

        base.FailedStart();
    }

    void CallOnTavernEntered(TravelZone travelZone)
    {
        if (travelZone.zoneTo == CommonReferences.instance.tavernEntrance)
        {
            OnTavernEntered.Invoke();
            CommonReferences.instance.OnAnyCustomerTavernEntered.Invoke();
        }
    }

    public override void CancelAction()
    {
        if (walkTo != null) walkTo.CancelAction();
        base.CancelAction();
    }
}
