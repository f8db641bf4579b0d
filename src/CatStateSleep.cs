/*
 * Sleep state for the cat: it plays the sleep animation, links the bed to the cat while asleep,
 * and fires the Walk trigger once a random wake-up time has passed.
 */
using UnityEngine;

public class CatStateSleep : CatStateBase
{
    float wakeUpTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        // Integer Random.Range excludes the maximum, so the cat sleeps 30 to 119 seconds.
        wakeUpTime = Time.time + Random.Range(30, 120);
        catAnimation.Sleep();
        if (catNpc.catBed != null)
            catNpc.catBed.catNPC = catNpc;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (Time.time > wakeUpTime)
            animator.SetTrigger("Walk");
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (catNpc.catBed != null)
            catNpc.catBed.catNPC = null;
    }
}
