using UnityEngine;

public class CustomerHeadingToSeatState : CustomerStateBase
{
	private NPCSitDown sitDown;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);

		sitDown = new NPCSitDown(npc);
		// Holding an item on arrival means the order was already filled, so the customer eats;
		// otherwise it goes to queue for the bar.
		sitDown.OnActionComplete += () =>
		{
			if (customer.currentItem != null && customer.currentItem.GetItem() != null)
			{
				// Has ordered item at spawn, and is at seat
				animator.SetTrigger("EatAtTable");
			}  
			else
			{
				// Hasn't ordered at spawn and is at seat
				animator.SetTrigger("WaitForBarSpot");
			}
		};
        
		sitDown.StartAction();
		customer.customerState = CustomerState.HeadingToSeat;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		sitDown.PerformAction();
	}

}
