/*
 * Spawns each harvested item at this object's position, scales its amount by the farming talent
 * multiplier and rounds up, then destroys the object.
 */
using TMPro;
using UnityEngine;

public class Harvestable: MonoBehaviour
{
	public ItemAmount[] harvestedItems;

	public bool isHarvestable = false;


	public void Harvest()
	{
		foreach (ItemAmount item in harvestedItems)
		{
			DroppedItem.SpawnDroppedItem(gameObject.transform.position, item.item, Mathf.CeilToInt(item.amount * TalentAdditions.instance.farmingMultiplier.mod), Vector3.zero);
		}

		Destroy(gameObject);
	}
}
