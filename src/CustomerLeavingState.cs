/*
 * Sends the leaving customer toward a spawner picked at random from the whole scene. Its
 * accumulated reputation gain becomes a tavern reputation change, with floating text and a sound.
 * Once the walk starts, the table gains dirt and the customer is removed from the tavern; if it
 * cannot start, the seat is freed and the object destroyed.
 */
using UnityEngine;

public class CustomerLeavingState : CustomerStateBase
{

	private NPCDespawn despawn;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);


		NPCSpawner[] spawners = FindObjectsOfType<NPCSpawner>();

		NPCSpawner toSpawnAt = spawners[Random.Range(0, spawners.Length)];
        
		despawn = new NPCDespawn(npc, toSpawnAt);
		despawn.OnSuccessfulStart += () =>
		{
			if (npc.seat != null && npc.seat.table != null)
			{
				npc.seat.table.AddDirtiness(25f);
			}

			TavernManager.instance.RemoveCustomerFromTavern(customer);

		};

		// A zero gain or a rowdy mood skips the reputation change entirely.
		if (customer.ReputationGain != 0f && customer.CurrentMoodState != MoodState.Rowdy)
		{
			// Comfort adds a tenth of its level. For example, a gain of 3 with comfort 40 gives
			// round(3 + 4) = 7, before the trend and unique-item bonuses.
			int repToGain = Mathf.RoundToInt(customer.ReputationGain + TavernManager.instance.currentComfortLevel / 10f);
			if (TavernReputation.instance.Milestone >= RepUnlocksManager.instance.repUnlockTrends.repNumber)
			{ 
				repToGain += Trends.instance.current.trendScore * 5;
			}
			repToGain += Mathf.RoundToInt(Trends.instance.uniqueBarItems * 1.5f);
            



			if (customer.customerState != CustomerState.RentRoom)
				repToGain = TavernManager.instance.GetRepWithMulti(repToGain);

			TavernReputation.instance.ChangeReputation(repToGain);
			customer.SpawnRepText(repToGain);
			if (repToGain < 0)
			{
				if (Utils.IsTavernLocation(PlayerController.instance.Location))
					Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.unhappyCustomer));
			} else if (repToGain > 0)
			{
				if (Utils.IsTavernLocation(PlayerController.instance.Location))
					Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.happyCustomer));
			}
		}
		customer.CustomerLeave();

		despawn.OnFailStart += () =>
		{
			npc.seat?.GetUp();
			Destroy(customer.gameObject);
		};

		despawn.StartAction();
		customer.customerState = CustomerState.Leaving;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		despawn.PerformAction();
	}
}
