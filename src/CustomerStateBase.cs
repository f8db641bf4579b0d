/*
 * Caches the animator's NPC and Customer components and the animator itself, so derived states
 * must call this first.
 */
using UnityEngine;

public class CustomerStateBase : StateMachineBehaviour
{
	protected NPC npc;
    protected Customer customer;
    protected Animator animator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        npc = animator.GetComponent<NPC>();
        customer = animator.GetComponent<Customer>();

        this.animator = animator;
    }
}
