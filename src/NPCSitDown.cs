/*
 * NPC action that walks an NPC to its seat's entry position and, on arrival, sets its state to
 * Sitting before completing. Start success and failure of the inner NPCWalkTo are forwarded to
 * this action.
 */
using UnityEngine;

public class NPCSitDown : NPCAction
{
    NPCWalkTo walkTo;

    public NPCSitDown(NPC npc)
    {
        this.npc = npc;
    }

    public override void StartAction()
    {
        // npc.seat is read here, so it must be assigned before StartAction.
        WalkToEntry(npc.seat.entryPosition);
    }

    void WalkToEntry(Vector3 entry)
    {
        walkTo = new NPCWalkTo(npc, entry);
        walkTo.OnSuccessfulStart += SuccessfulStart;
        walkTo.OnFailStart += FailedStart;

        walkTo.StartAction();
    }

    public override bool PerformAction()
    {
        if (complete) return true;

        if (walkTo.PerformAction())
        {
            npc.CurrentState = NPCState.Sitting;
            CompleteAction();
            return true;
        }

        return false;
    }

    public override void CancelAction()
    {
        if (walkTo != null) walkTo.CancelAction();
        base.CancelAction();
    }
}
