/*
 * Pairs an item, or a specific item instance, with a count.
 */
using System;

/// <summary>
/// Only ItemAmount is marked Serializable, so Unity can store it in serialized fields and
/// ItemInstanceAmount cannot be stored that way.
/// </summary>
[Serializable]
public struct ItemAmount {
    public Item item;
    public int amount;

    public ItemAmount(Item item, int amount) {
        this.item = item;
        this.amount = amount;
    }
}

public struct ItemInstanceAmount {
    public ItemInstance itemInstance;
    public int amount;

    public ItemInstanceAmount(ItemInstance itemInstance, int amount) {
        this.itemInstance = itemInstance;
        this.amount = amount;
    }
}
