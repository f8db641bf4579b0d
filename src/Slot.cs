/*
 * Holds one item kind and a count that can stack, and decides which items the slot will accept.
 * Changes go through the Stack setter or through AddItem and ReplaceItemInstance. These keep stack
 * and itemInstance in step, raise the added and removed callbacks, and set isDirty so that
 * OnDirtied fires for whatever draws the slot. AddItem and ReplaceItemInstance first pass
 * IsItemValid, which chains the type, ingredient-type, banned-tag and banned-item filters. The
 * static transfer, swap and copy helpers move counts through AddItems and read back how many were
 * refused, so the receiving slot's own limits decide what actually moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class Slot {

    

    public ItemInstance itemInstance;
    /// <summary>
    /// When true, the slot holds at most one item: the Stack setter ignores values above 1, and
    /// AddItem refuses once the count is 1.
    /// </summary>
    public bool singleItem = false;

    [SerializeField] private int stack;
    public int Stack { get
        {
            return stack;
        }
        set
        {
            // Negative values clamp to 0, so removing more than is held simply empties the slot.
            // For example, a stack of 3 minus 5 gives 0.
            int stackValue = Math.Max(0, value);

            // The whole assignment is dropped with no callbacks, so a single-item slot keeps its
            // old count.
            if (singleItem && stackValue > 1) {
                return;
            }
            if (stackValue != stack)
            {
                bool stackIncrease = stackValue > stack;
                bool stackDecrease = stackValue < stack;

                stack = stackValue;
                if (stack == 0) {
                    // The removed-with-item callback runs before itemInstance is cleared, so
                    // listeners still receive the item that left. Setting an already-zero stack to
                    // 0 never reaches this point, because the value did not change.
                    if (stackDecrease) {
                        OnItemRemovedWithItem(itemInstance);
                    }
                    itemInstance = null;
                }
                

                // Marking dirty runs before the added or removed callbacks, so views redraw first.
                isDirty = true;

                // The added-with-item callback gets the slot's own stored instance, unlike
                // AddItem's empty-slot path, which passes the caller's instance.
                if (stackIncrease) {
                    OnItemAdded();
                    OnItemAddedWithItem(itemInstance);
                } else if (stackDecrease) {
                    OnItemRemoved();
                }
            }
        }
    }
    /// <summary>
    /// Every callback starts as a no-op delegate, so it can be invoked without a null check.
    /// </summary>
    public Action OnItemRemoved = () => { };
    public Action<ItemInstance> OnItemRemovedWithItem = a=> { };

    public Action OnItemAdded = () => { };
    public Action<ItemInstance> OnItemAddedWithItem = (a) => { };

    public Action OnInvalidItem = () => { };

    public Action OnDirtied = () => { };

    private bool m_isDirty;
    public bool isDirty {
        get
        {
            return m_isDirty; 
        }
        set
        {
            m_isDirty = value;
            // Only setting the flag to true raises OnDirtied. Clearing it is silent, so a listener
            // can reset the flag without triggering itself again.
            if (m_isDirty) {
                OnDirtied();
            }
        }
    }

    public List<Tag> bannedTags;
    public List<Item> bannedItems;
    public List<string> allowedItems;
    public HashSet<IngredientType> allowedIngredientTypes;
    /// <summary>
    /// Built by Start from the allowedItems names. While it stays null or empty, IsTypeAllowed lets
    /// any item type through.
    /// </summary>
    private Type[] allowedItemsType;

    /// <summary>
    /// Slot is not a MonoBehaviour, so Awake and Start here run only when called. Awake makes the
    /// count agree with the item: an empty slot gets 0, and a held item with a non-positive count
    /// gets 1.
    /// </summary>
    public void Awake() {
        allowedItems = new List<string>();
        if (itemInstance == null) {
            stack = 0;
            return;
        }
        if (stack <= 0) {
            stack = 1;
        }
    }

    public void Start()
    {
        if (allowedItems != null && allowedItems.Count > 0)
        {

            allowedItemsType = new Type[allowedItems.Count];

            for (int i = 0; i < allowedItems.Count; i++)
            {
                // Each name is resolved with Type.GetType, so the entries must be type names that
                // this lookup can find.
                allowedItemsType[i] = Type.GetType(allowedItems[i]);
            }
        }
    }

    /// <summary>
    /// Adds one item and reports whether it was taken. An empty slot stores a copy made by the
    /// item's CopyItemInstance. An occupied slot only grows when ContainsItemInstance matches and
    /// the count is below 99.
    /// </summary>
    public bool AddItem(ItemInstance itemToAdd)
    {
        if (singleItem && Stack >= 1) {
            return false;
        }
        if (!IsItemValid(itemToAdd)) {
            return false;
        }
        if (IsSlotEmpty())  {
            itemInstance = itemToAdd.GetItem().CopyItemInstance(itemToAdd);
            // The stack field is written directly, so the setter's single-item guard and its
            // callbacks are bypassed. The callbacks and the dirty flag are raised by hand just
            // below.
            stack = 1;

            OnItemAdded();
            OnItemAddedWithItem(itemToAdd);

            isDirty = true;

            return true;
        } else if (ContainsItemInstance(itemToAdd) && Stack < 99) {
            Stack += 1;
            return true;
        } else 
            return false;
    }

    /// <summary>
    /// Overwrites whatever the slot held with a single copy of the given item and ignores the old
    /// count. No removed callback fires for the item that is replaced.
    /// </summary>
    public bool ReplaceItemInstance(ItemInstance itemToAdd)
    {
        if (!IsItemValid(itemToAdd)) {
            return false;
        }
        itemInstance = itemToAdd.GetItem().CopyItemInstance(itemToAdd);
        stack = 1;

        OnItemAdded();
        OnItemAddedWithItem(itemToAdd);

        isDirty = true;

        return true;
    }

    /// <summary>
    /// Returns how many items were refused, not how many were added. For example, 5 offered to a
    /// slot holding 97 of the same item adds 2 and returns 3.
    /// </summary>
    public int AddItems(ItemInstance itemToAdd, int stackSize)
    {
        int acceptedToAdd = 0;
        for (int i = 0; i < stackSize; i++)
        {
            if (AddItem(itemToAdd))
                acceptedToAdd++;
        } 

        return stackSize - acceptedToAdd;
    }

    public bool IsSlotEmpty()
    {
        // A slot also counts as empty when it has an instance whose GetItem is null.
        return itemInstance == null || itemInstance.GetItem() == null;
    }

    public bool ContainsItem(Item item) {

        return item != null && itemInstance != null && itemInstance.GetItem() != null && itemInstance.GetItem().id == item.id;
    }

    public bool ContainsItemInstance(ItemInstance other)
    {
        // Matching uses ItemInstance.Equals, so stacking depends on how that type defines
        // equality.
        return itemInstance != null && itemInstance.Equals(other);
    }

    /// <summary>
    /// Always reports success. Removing from an empty slot leaves the count at 0 through the
    /// setter's clamp and fires no callbacks.
    /// </summary>
    public bool RemoveItem()
    {
        Stack--;
        return true;
    }
    public bool RemoveItems(int stack) {
        Stack -= stack;
        return true;
    }

    /// <summary>
    /// Moves all of a into b. Whatever b refuses stays in a: if a holds 5 and b takes 3, a is left
    /// with 2.
    /// </summary>
    public static void TransferItems(Slot a, Slot b)
    {
        a.Stack = b.AddItems(a.itemInstance, a.Stack);
    }
    /// <summary>
    /// Subtracts only the accepted part from a. If a holds 10 and 4 are offered while b refuses 1,
    /// a ends at 10 − (4 − 1) = 7.
    /// </summary>
    public static void TransferItems(Slot a, Slot b, int stack) {
        a.Stack = a.Stack - (stack - b.AddItems(a.itemInstance, stack));
    }
    public static void SwapItems(Slot a, Slot b)
    {
        // IsItemAllowed treats a null or empty instance as allowed, so a swap with an empty slot
        // passes this check.
        if (a.IsItemAllowed(b.itemInstance) && b.IsItemAllowed(a.itemInstance)) {
            // A single-item target never receives a full exchange. It takes one item from a only
            // when b is empty and a is not; otherwise nothing changes.
            if (b.singleItem) {
                if (b.IsSlotEmpty() && !a.IsSlotEmpty()) {
                    b.AddItem(a.itemInstance);
                    a.Stack--;
                }
                return;
            }
            // The temporary slot has no filters, so it holds a's items up to the 99 cap while a is
            // emptied.
            Slot temp = new Slot();

            CopyItems(a, temp);
            // Emptying a fires its removed callbacks before b's items arrive.
            a.Stack = 0;

            TransferItems(b, a);
            // Whatever a rejects stays in b: the swap is undone so nothing is lost.
            if (!b.IsSlotEmpty()) { TransferItems(a, b); TransferItems(temp, a); return; }
            b.Stack = 0;

            TransferItems(temp, b);
        }
    }

    private static void CopyItems(Slot a, Slot b)
    {
        b.AddItems(a.itemInstance, a.Stack);
    }

    /// <summary>
    /// Unlike IsItemAllowed, this rejects null or empty instances, so AddItem never stores an empty
    /// item.
    /// </summary>
    private bool IsItemValid(ItemInstance itemToAdd)
    {
        return itemToAdd != null && itemToAdd.GetItem() != null && IsItemAllowed(itemToAdd);
    }

    private bool IsItemAllowed(ItemInstance itemToAdd)
    {
        return itemToAdd == null || itemToAdd.GetItem() == null || (
                IsTypeAllowed(itemToAdd) 
                && IsIngredientTypeAllowed(itemToAdd) 
                && !CheckBannedTags(itemToAdd.GetItem().tags) 
                && !CheckBannedItems(itemToAdd.GetItem()));
    }

    private bool CheckBannedTags(Tag[] tags)
    {
        if (tags == null || bannedTags == null) { return false; }

        for (int i = 0; i < tags.Length; i++)
        {
            if (bannedTags.Contains(tags[i]))
                return true;
        }

        return false;
    }

    private bool CheckBannedItems(Item item)
    {
        if (item == null || bannedItems == null) { return false; }

        return bannedItems.Contains(item);
    }

    private bool IsTypeAllowed(ItemInstance itemToAdd)
    {
        // IsAssignableFrom lets subclasses of an allowed type pass as well.
        return allowedItemsType == null || allowedItemsType.Length == 0 || CheckAllowedTypes(itemToAdd.GetItem().GetType());
    }

    private bool CheckAllowedTypes(Type type)
    {
        for (int i = 0; i < allowedItemsType.Length; i++)
        {
            if (allowedItemsType[i].IsAssignableFrom(type))
                return true;
        }

        return false;
    }

    private bool IsIngredientTypeAllowed(ItemInstance itemToAdd)
    {
        if (allowedIngredientTypes == null || allowedIngredientTypes.Count == 0)
        {
            return true;
        }

        // When an ingredient-type list is set, only Ingredient items whose type is in the set get
        // through. A mismatched ingredient is refused silently.
        if (itemToAdd.GetItem() is Ingredient i)
        {
            return allowedIngredientTypes.Contains(i.ingredientType);
        }

        // Items that are not ingredients raise OnInvalidItem before being refused.
        OnInvalidItem();
        return false;
    }


}
