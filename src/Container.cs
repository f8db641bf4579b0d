using UnityEngine;

/// <summary>
/// A store of item slots (the bar's stock, chests, the delivery box). Unless createInstances is
/// turned off (a load fills the slots), it creates its starting contents on Start.
/// </summary>
public class Container : MonoBehaviour
{
    public Slot[] slots;
    public bool createInstances = true;

    [SerializeField] ItemAmount[] startingContents;

    void Awake()
    {
        foreach (var slot in slots)
            slot.Start();
    }

    void Start()
    {
        if (!createInstances || startingContents == null) return;

        foreach (var itemAmount in startingContents)
        {
            for (int i = 0; i < itemAmount.amount; i++)
                AddItemInstance(itemAmount.item.CreateItemInstance());
        }
    }

    public bool AddItemInstance(ItemInstance itemInstance)
    {
        return AddItemInstance(slots, itemInstance);
    }

    /// <summary>
    /// Stacks onto a slot holding an equal instance first, else takes the first empty slot that
    /// accepts it. False when no slot takes it. Also serves Inventory and ActionBarInventory.
    /// </summary>
    public static bool AddItemInstance(Slot[] slots, ItemInstance itemInstance)
    {
        foreach (var slot in slots)
        {
            if (slot.ContainsItemInstance(itemInstance) && slot.AddItem(itemInstance))
                return true;
        }

        foreach (var slot in slots)
        {
            if (slot.IsSlotEmpty() && slot.AddItem(itemInstance))
                return true;
        }

        return false;
    }
}
