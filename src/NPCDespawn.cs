/*
 * NPC action that walks an NPC back to its spawner's position and destroys the NPC's GameObject
 * when it arrives. Start success and failure are forwarded from the inner NPCWalkTo, and each
 * PerformAction call advances that walk.
 */
using UnityEngine;

public class NPCDespawn : NPCAction
{
    NPCWalkTo walkTo;
    NPCSpawner spawner;

    public NPCDespawn(NPC npc, NPCSpawner spawner)
    {
        this.npc = npc;
        this.spawner = spawner;
    }

    public override void StartAction()
    {
        walkTo = new NPCWalkTo(npc, spawner.transform.position);
        walkTo.OnSuccessfulStart += SuccessfulStart;
        walkTo.OnFailStart += FailedStart;

        walkTo.StartAction();
    }

    public override bool PerformAction()
    {
        if (complete) return true;

        if (walkTo.PerformAction())
        {
            // Once the NPC is destroyed, later calls return through the complete check and never
            // touch walkTo again.
            GameObject.Destroy(npc.gameObject);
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
