/*
 * Marks a fuel slot Available while the player's inventory holds its item, rechecking on start, on
 * enable, on each inventory item-added event, and after a click or a successful selection.
 */
using UnityEngine;

public class FuelElementUI:SlotUIRecipe
{
	
	public  TextMesh fuelText;
	
	// Start is called before the first frame update
	void Start()
	{
		if(Application.isPlaying == false)
			return;
	
		UpdateElement();
		
	}
	
	private void OnEnable()
	{
		if(Application.isPlaying == false)
			return;
	
		UpdateElement();
		PlayerInventory.instance.OnItemAdded += UpdateElement;
	}
	
	private void OnDisable()
	{
		if(Application.isPlaying == false)
			return;
	
		if(PlayerInventory.instance == null)
			return;
	
		PlayerInventory.instance.OnItemAdded -= UpdateElement;
	}
	
	
	public	void UpdateElement()
	{
		
		
		Available = PlayerInventory.instance.HasItem(Slot.itemInstance.GetItem());
		
	}
	
	public override bool MouseUp()
	{
		
		// Click listeners may take the item from the inventory, so availability is rechecked after
		// they run.
		CallOnSlotLeftClick();
		UpdateElement();
		return true;
	}
	
	public override bool Select()
	{
		if(base.Select())
		{
			UpdateElement();
			return true;
		}
	return false;
	}
	
}
