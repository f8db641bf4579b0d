/*
 * Walks the cat to the spawn point at speed 1.5, and teleports it there if the walk fails to
 * start. Once there, it waits for both an OnPet event and ten seconds, then fires the Walk
 * trigger.
 */
using UnityEngine;

public class CatStateSpawning : CatStateBase
{
    NPCWalkTo walkTo;
    bool catPet;
    bool tele;
    float walkTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        catPet = false;
        walkTime = 0;
        catNpc.OnPet += CatPet;
        walkTo = new NPCWalkTo(catNpc, CommonReferences.instance.catSpawn.transform.position);
        walkTo.speed = 1.5f;
        walkTo.OnFailStart += TeleToSpawn;
        walkTo.StartAction();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, animatorStateInfo, layerIndex);
        if (walkTo.PerformAction())
        {
            // walkTime is reset on entry, so the ten second wait starts from this arrival.
            if (walkTime == 0) 
                walkTime = Time.time + 10f;
            // Both conditions must hold: a pet three seconds after arrival still waits until the
            // ten seconds end, and with no pet at all the cat stays in this state.
            if (catPet && Time.time > walkTime) 
                animator.SetTrigger("Walk");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateExit(animator, animatorStateInfo, layerIndex);
        catNpc.OnPet -= CatPet;
    }

    void CatPet()
    {
        catPet = true;
        // Unsubscribing here makes only the first pet count; the removal on exit then finds
        // nothing to remove, which C# treats as a no-op.
        catNpc.OnPet -= CatPet;
    }

    void TeleToSpawn()
    {
        catNpc.transform.position = CommonReferences.instance.catSpawn.transform.position;
    }
}
