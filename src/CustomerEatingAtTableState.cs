/*
 * Runs the seated eating phase. On entering, a finish time is set; each frame the table gets
 * dirtier, dirty tables cost reputation gain, and a drink animation plays at random intervals.
 * When time runs out, the customer either reorders by waiting for a bar spot again or leaves.
 */
using UnityEngine;

public class CustomerEatingAtTableState : CustomerStateBase
{
	private int reorders = 0;
	private float nextEat;
	private bool finishedEating;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);

		// Last orders shorten the meal to 15–25 seconds, from the usual 60–120.
		if (TavernManager.instance.LastOrders)
			customer.finishEatTime = Time.time + Random.Range(15f, 25f);
		else
			customer.finishEatTime = Time.time + Random.Range(60f, 120f);

		customer.customerState = CustomerState.EatingAtTable;
		nextEat = 0f;
		finishedEating = false;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		if (finishedEating) return;


		if (npc.seat != null && npc.seat.table != null)
		{
			npc.seat.table.AddDirtiness(Time.deltaTime * 4f);

			// Reputation loss depends on how dirty the table is
			if (npc.seat.table.TableDirtLevel == TableDirtLevel.Dirty)
				customer.ReputationGain -= Time.deltaTime;
			else if (npc.seat.table.TableDirtLevel == TableDirtLevel.VeryDirty)
				customer.ReputationGain -= Time.deltaTime * 2;
		}

		// nextEat starts at zero, so the first drink animation plays on the first update.
		if (Time.time > nextEat)
		{
			nextEat = Time.time + Random.Range(1f, 3f);
			npc.characterAnimation.Drink();
		}


		if (Time.time > customer.finishEatTime)
		{
			customer.RemoveHeldItem();
			if (customer.customerType == CustomerType.ImportantGuest)
				Debug.Log("important");

			// Tries to reorder
			if (!TavernManager.instance.LastOrders &&
				((reorders < 2 && Random.Range(0f, 1f) > 0.5f) &&
				(customer.customerType != CustomerType.ImportantGuest) || (reorders < 3) && customer.customerType == CustomerType.ImportantGuest))
			{
				// stay seated
				reorders++;
				// Setting finishedEating stops later updates from firing a trigger again. Nobody
				// reorders during last orders. An ordinary guest reorders while under two reorders
				// and only on a coin flip, and an important guest always does while under three.
				finishedEating = true;
				animator.SetTrigger("WaitForBarSpot");
			} 
			else
			{
				finishedEating = true;
				animator.SetTrigger("Leave");
				customer.LeaveWillingly();
			}
		}
		
        
		customer.customerSpeech.CustomerSittingDown();
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		customer.RemoveHeldItem();
	}
}
