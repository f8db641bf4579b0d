/*
 * Sends the customer to the bar, unless the tavern is closed or in last orders, in which case it
 * leaves at once. Reaching the bar moves it to waiting there, facing up. If the walk cannot start,
 * it heads to its seat, or straight to waiting for a bar spot when already sitting.
 */
using UnityEngine;

public class CustomerStateHeadingToBar : CustomerStateBase
{
	private NPCGoToBar goToBarAction;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);

		if (TavernManager.instance.LastOrders || !TavernManager.instance.Open)
		{
			goToBarAction = null;
			animator.SetTrigger("Leave");
			return;
		}

		goToBarAction = new NPCGoToBar(npc);
		goToBarAction.OnTavernEntered += customer.customerSpeech.CustomerEnterTavern;

		goToBarAction.OnActionComplete += () => 
		{
			animator.SetTrigger("WaitAtBar");
			customer.characterAnimation.Direction = Direction.Up;

		};

		goToBarAction.OnFailStart += () =>
		{
			// If already sitting don't animate
			if (npc.CurrentState != NPCState.Sitting)
				animator.SetTrigger("HeadToSeat");
			else
			{
				animator.SetTrigger("WaitForBarSpot");

			}
                
		};

		goToBarAction.StartAction();

		customer.customerState = CustomerState.HeadingToBar;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		if (goToBarAction != null)
		{
			goToBarAction.PerformAction();
		}
		else
		{
			// With no action, the leave trigger is set again each frame until the animator
			// transitions.
			animator.SetTrigger("Leave");
		}
	}
}
