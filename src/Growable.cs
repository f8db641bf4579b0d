/*
 * Advances a plant one sprite stage each time the bed's sleep event fires. At the last stage it
 * marks the plant grown and, if there are harvested items, adds a Harvestable carrying them.
 */
using TMPro;
using UnityEngine;

public class Growable: MonoBehaviour
{
	public Sprite[] sprites;

	public ItemAmount[] harvestedItems;

	public bool grown = false;

	private int currentGrowState = 0;
	
	public int CurrentGrowState
	{
		get => currentGrowState;
		set
		{
			currentGrowState = value;
			UpdateGrown();
		}
	}
	

	public void GrowPlant()
	{
		
		// Growth stops at the last sprite index. With three sprites, the states run 0, 1, 2.
		if (CurrentGrowState < sprites.Length - 1)
		{
			CurrentGrowState++;
		}


	}

	private void UpdateGrown()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        
		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = sprites[CurrentGrowState];
		}

		if (CurrentGrowState == (sprites.Length - 1))
		{
			grown = true;

			if (harvestedItems != null && harvestedItems.Length > 0)
			{
				Harvestable harv = gameObject.AddComponent<Harvestable>();
            
				harv.harvestedItems = harvestedItems;
			}
		}
	}
	
	private void OnEnable() => Bed.instance.OnPlayerSleep += GrowPlant;

	private void OnDisable()
	{
		// The bed may already be destroyed during teardown.
		if (Bed.instance != null)
		{
			Bed.instance.OnPlayerSleep -= GrowPlant;
		}
	}
}
