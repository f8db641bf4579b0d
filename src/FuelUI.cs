/*
 * Shows a crafter's fuel count and lets the player feed it from fuel slot buttons. Assigning
 * Crafter copies its fuel into the label, and hides both this panel and the fuel window when that
 * crafter needs no fuel. Fuel is added only after the inventory removal succeeds.
 */
using TMPro;
using UnityEngine;

public class FuelUI: MonoBehaviour
{
	Crafter crafter;
	
	int fuelAmount;
	
	[SerializeField]
	TMPro.TextMeshPro amountText;
	
	[SerializeField]
	FuelElementUI[] fuelSlotUIs;
	
	[SerializeField]
	GameObject fuelWindowUIGO;


	public Crafter Crafter
	{
		get => crafter;
		
		set
		{
			crafter = value;

			if (crafter.needsFuel)
				FuelAmount = crafter.Fuel;

			gameObject.SetActive(crafter.needsFuel);
			fuelWindowUIGO.SetActive(crafter.needsFuel);
		}
	}

	public int FuelAmount
	{
		get => fuelAmount;
		set
		{
			fuelAmount = value; 
			amountText.text = fuelAmount.ToString();
		}
	}

	bool setupDone = false;
	
	private void Start()
	{
		if (!setupDone)
		{
			setupDone = true;

			foreach (FuelElementUI fuelElementUI in fuelSlotUIs)
			{
				fuelElementUI.OnSlotLeftClick += AddFuel;
				fuelElementUI.OnSlotRightClick += AddFuelMultiple;
			}
		}
	}
	
	private void AddFuel(SlotUI slotUI)
	{
		
		if (PlayerInventory.instance.RemoveItem(slotUI.Slot.itemInstance.GetItem()))
		{
			// The slot's item is cast to Fuel, so every fuel slot must hold a Fuel item.
			crafter.Fuel += ((Fuel)slotUI.Slot.itemInstance.GetItem()).fuelAmount;

			Sound.instance.PlayOneShotRandomPitch(Sound.instance.addFuel.RandomArray());
		}
	}
	private void AddFuelMultiple(Slot slot)
	{
		const int fuelToAddPerClick = 5;

		// Each pass removes one item. Once the inventory runs out, the remaining passes add
		// nothing, so a right click adds the fuel of at most five items.
		for (int i = 0; i < fuelToAddPerClick; i++)
		{
			if (PlayerInventory.instance.RemoveItem(slot.itemInstance.GetItem()))
			{
				crafter.Fuel += ((Fuel)slot.itemInstance.GetItem()).fuelAmount;
			}
		}
	}


	public FuelElementUI GetLogFuelSlot()
	{
		foreach (FuelElementUI fuelElementUI in fuelSlotUIs)
		{
			// Returns the first slot whose item id is 1, or null if no slot holds one.
			if (!fuelElementUI.Slot.IsSlotEmpty() && fuelElementUI.Slot.itemInstance != null &&
			    fuelElementUI.Slot.itemInstance.GetItem().id == 1)
			{
				return fuelElementUI;
			}
		}

		return null;
	}
}
