/*
 * Keeps a waiting customer polling for a free bar space every 2 seconds, and triggers heading to
 * the bar when one is found. During last orders it triggers leaving, and after the maximum wait it
 * erodes reputation gain.
 */
using UnityEngine;

public class CustomerWaitingForBarSpotState : CustomerStateBase
{
    private float tooLongWaitingTime, nextTryBarTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);


        tooLongWaitingTime = Time.time + customer.maxWait;
		// Zero makes the first bar check happen on the first update.
		nextTryBarTime = 0f;

		customer.customerState = CustomerState.WaitingForBarSpot;

	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (Time.time > tooLongWaitingTime)
        {
            customer.ReputationGain -= Time.deltaTime * 2;
        }

		if (TavernManager.instance.LastOrders)
			animator.SetTrigger("Leave");

		// without this, there are concurrency problems! (i.e. this state trigger more than once)
		if (Time.time > nextTryBarTime)
        {
			// Customer waiting for a bar spot
			Vector3 barPosition;
            if (BarManager.instance.GetEmptyBarSpace(npc, out barPosition))
            {
				animator.SetTrigger("HeadToBar");
            }
			nextTryBarTime = Time.time + 2f;
		}
        
	}
}
