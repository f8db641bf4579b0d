/*
 * Decides, on entering the spawn state, whether a new customer comes in. If so, it asks a seat
 * finder for a seat and handles the answer in a callback. A found, unreserved seat is reserved,
 * and the customer heads to the bar with a room, drink or food preference; otherwise it despawns.
 */
using System.Linq;
using UnityEngine;

public class CustomerSpawningState : CustomerStateBase
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		float chanceOfEnter = 1f;
		if (TavernSeatingManager.instance.seats.Length > 0)
		{
			// Entry chance falls linearly with occupancy. With 10 seats and 5 customers it is
			// Lerp(1, 0.1, 0.5) = 0.55, and Lerp clamps it at 0.1 once full.
			chanceOfEnter = Mathf.Lerp(1f, 0.1f, (float)TavernManager.instance.customers.Count / TavernSeatingManager.instance.seats.Length);
		}
		else
		{
			chanceOfEnter = 0;
		}
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);


		// Important guests skip the chance, cooldown, opening, last-orders and queue checks.
		if (customer.customerType == CustomerType.ImportantGuest ||  
			(Time.time >= CommonReferences.instance.nextCustomerEnterTime
			&& Random.Range(0, 1f) <= chanceOfEnter
			&& TavernManager.instance.Open
			&& !TavernManager.instance.LastOrders
			&& !NPCRoadManager.instance.customersWaitingSeat.Any()))
		{
			SeatFinder seatFinder = new SeatFinder();
			seatFinder.FindSeat(npc, SeatFound);

			CommonReferences.instance.nextCustomerEnterTime = Time.time + 5f;

            
		}
		else
		{
			animator.SetTrigger("Despawn");
		}
		customer.customerState = CustomerState.Spawning;
	}

	private void SeatFound(NPC npc, Seat seat, bool success)
	{
		// An already reserved seat counts as a failure, so two customers never hold one seat.
		if (!success || seat.reserved)
		{
			customer.OnSeatNotFound();
			// Customer despawn
			animator.SetTrigger("Despawn");
		} else
		{
			npc.seat = seat;
			seat.reserved = true;
			animator.SetTrigger("HeadToBar");
			TavernManager.instance.CustomerEnterTavern(customer);


			BarManager.instance.GetAvailableItemInstances(false);


			if (RentingRoomsManager.instance.GetAllAvailableRooms().Any() && Random.Range(0, 100) <= 10)
				customer.preference = CustomerPreference.Room;
			else
			{
				if (BarManager.instance.GetAllDrinksInstances().Any())
				{
					// Random.Range with int bounds gives 0 to 99, so a drink is chosen about 76%
					// of the time at night and 26% by day.
					if (Random.Range(0, 100) <= 50 + (WorldTime.instance.isNight ? 25 : -25))
						customer.preference = CustomerPreference.Drink;
					else
						customer.preference = CustomerPreference.Food;
				}
				else
				{
					customer.preference = CustomerPreference.Food;
				}
					
			}
            
			customer.OnSeatFound();
		}
	}
}
