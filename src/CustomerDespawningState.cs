/*
 * Walks the customer off the road when it enters the despawn animator state, heading for a spawner
 * on the side opposite the one it came from, and advances that walk every frame.
 */
using UnityEngine;

public class CustomerDespawningState : CustomerStateBase
{

	private NPCDespawn despawnAction;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, animatorStateInfo, layerIndex);


		NPCSpawner spawnTo;
		if (npc.spawnedLeft)
		{
			spawnTo = NPCRoadManager.instance.spawnersRight[Random.Range(0, NPCRoadManager.instance.spawnersRight.Length)];
		}
		else
		{
			spawnTo = NPCRoadManager.instance.spawnersLeft[Random.Range(0, NPCRoadManager.instance.spawnersLeft.Length)];

		}


		despawnAction = new NPCDespawn(npc, spawnTo);

		// If the walk cannot start, the customer object is destroyed instead.
		despawnAction.OnFailStart += () =>
		{
			Destroy(customer.gameObject);
		};


		despawnAction.StartAction();
		customer.customerState = CustomerState.Despawning;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
	{
		despawnAction.PerformAction();
	}
}
