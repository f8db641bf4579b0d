/*
 * Base for the cat's animator states; every state entry caches the CatNPC, CatAnimation and
 * Animator on the animator's object for subclasses.
 */
using UnityEngine;

public class CatStateBase : StateMachineBehaviour
{
    protected CatNPC catNpc;
    protected CatAnimation catAnimation;
    protected Animator animator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        catNpc = animator.GetComponent<CatNPC>();
        catAnimation = animator.GetComponent<CatAnimation>();
        this.animator = animator;
    }
}
