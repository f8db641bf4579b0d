using UnityEngine;

/// <summary>
/// One concrete copy of an item (what a slot holds). Equality covers the base item only;
/// subclasses add their own state on top. There is deliberately no operator ==, so `this == other`
/// in the subclasses stays a reference check.
/// </summary>
public class ItemInstance
{
    protected Item item;
    public Quality quality;

    public ItemInstance(Item item)
    {
        this.item = item;
    }

    public ItemInstance(ItemInstance itemInstance)
    {
        item = itemInstance.item;
        quality = itemInstance.quality;
    }

    // Not virtual: the subclasses hide it with a GetItem() returning their own item type.
    public Item GetItem()
    {
        return item;
    }

    /// <summary>
    /// Title is the item name; the body is the type line (with the quality when it has one) and the
    /// description.
    /// </summary>
    public virtual TooltipInfo GetTooltipInfo()
    {
        string typeLine = GetTypeName();
        if (quality != Quality.None)
        {
            typeLine += ", " + LocalisationSystem.instance.GetString(quality.ToString());
        }

        return new TooltipInfo
        {
            toolTipTitle = item.GetName(),
            mainBody = typeLine + "\n" + item.GetDescription()
        };
    }

    /// <summary>
    /// The localised name of the item's class, e.g. "Food"; the class name when it has no entry.
    /// </summary>
    protected virtual string GetTypeName()
    {
        string typeName = LocalisationSystem.instance.GetString(item.GetType().ToString());
        return string.IsNullOrEmpty(typeName) ? item.GetType().Name : typeName;
    }

    /// <summary>
    /// Two instances are equal when they hold the same item (Item compares by id).
    /// </summary>
    public override bool Equals(object other)
    {
        return other is ItemInstance itemInstance && item == itemInstance.item;
    }

    public override int GetHashCode()
    {
        return item == null ? 0 : item.GetHashCode();
    }
}
