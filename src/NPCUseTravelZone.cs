/*
 * NPC action that walks an NPC to a travel zone, then moves it at once to the zone's destination
 * and turns it to face away from the zone it left. Start success and failure come from the inner
 * NPCWalkTo.
 */
using UnityEngine;

public class NPCUseTravelZone : NPCAction
{
    TravelZone travelZone;
    NPCWalkTo walkTo;

    public NPCUseTravelZone(NPC npc, TravelZone travelZone)
    {
        this.npc = npc;
        this.travelZone = travelZone;
    }

    public override void StartAction()
    {
        walkTo = new NPCWalkTo(npc, travelZone.transform.position);
        walkTo.OnSuccessfulStart += SuccessfulStart;
        walkTo.OnFailStart += FailedStart;

        walkTo.StartAction();
    }

    public override bool PerformAction()
    {
        if (complete) return true;

        if (walkTo.PerformAction())
        {
            // The NPC is placed at the destination zone's position without walking there.
            npc.transform.position = travelZone.zoneTo.transform.position;
            CharacterAnimation anim = npc.GetComponent<CharacterAnimation>();
            // The facing vector points from the source zone to the new position; turning is
            // skipped when the NPC has no CharacterAnimation.
            if (anim != null) anim.LookDirection(npc.transform.position - travelZone.transform.position);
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
