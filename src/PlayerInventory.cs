using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's items as a whole: the action bar and the inventory. Sits on the player, whose
/// collider picks up the DroppedItems it touches.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    private static PlayerInventory _instance;

    /// <summary>
    /// Raised whenever an item lands in any action bar or inventory slot.
    /// </summary>
    public System.Action OnItemAdded = delegate { };

    public static PlayerInventory instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerInventory>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        foreach (Slot slot in AllSlots())
        {
            slot.OnItemAdded += () => OnItemAdded();
        }
    }

    // Inventory first, so taking items leaves the action bar as long as possible.
    IEnumerable<Slot> AllSlots()
    {
        return Inventory.instance.slots.Concat(ActionBarInventory.instance.slots);
    }

    /// <summary>
    /// Action bar first, then the inventory. When both are full the item is dropped at the player's
    /// feet if dropIfFull (and counts as given), otherwise false.
    /// </summary>
    public bool AddItemInstanceActionBar(ItemInstance itemInstance, bool dropIfFull = true)
    {
        if (ActionBarInventory.instance.AddItemInstance(itemInstance) || Inventory.instance.AddItemInstance(itemInstance))
            return true;

        if (dropIfFull)
        {
            DropAtPlayer(itemInstance);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Inventory first, then the action bar, else dropped at the player's feet.
    /// </summary>
    public void AddItemInstanceInventory(ItemInstance itemInstance)
    {
        if (!Inventory.instance.AddItemInstance(itemInstance) && !ActionBarInventory.instance.AddItemInstance(itemInstance))
            DropAtPlayer(itemInstance);
    }

    public bool HasItem(Item item)
    {
        return ItemCount(item) > 0;
    }

    public int ItemCount(Item item)
    {
        return AllSlots().Where(slot => slot.ContainsItem(item)).Sum(slot => slot.Stack);
    }

    /// <summary>
    /// Takes one of the item; false when the player has none.
    /// </summary>
    public bool RemoveItem(Item item)
    {
        foreach (Slot slot in AllSlots())
        {
            if (slot.ContainsItem(item))
                return slot.RemoveItem();
        }

        return false;
    }

    void DropAtPlayer(ItemInstance itemInstance)
    {
        DroppedItem.SpawnDroppedItem(transform.position, itemInstance, 1, Vector3.zero);
    }

    /// <summary>
    /// A DroppedItem (its root or its trigger, both named DroppedItem.droppedName) touching the
    /// player is picked up as far as there is room; the rest stays on the ground.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name != DroppedItem.droppedName)
            return;

        DroppedItem droppedItem = other.GetComponentInParent<DroppedItem>();
        // The root and the trigger can both touch the player in one step: the second finds it taken.
        if (droppedItem.amount <= 0)
            return;

        while (droppedItem.amount > 0 && AddItemInstanceActionBar(droppedItem.itemInstance, false))
        {
            droppedItem.amount--;
        }

        if (droppedItem.amount == 0)
            Destroy(droppedItem.gameObject);
    }
}
