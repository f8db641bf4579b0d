/*
 * Fuel is an item with a fuel amount; its factories create and copy FuelInstance objects.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Item/Fuel")]
public class Fuel : Item
{
    public int fuelAmount;

    public override ItemInstance CreateItemInstance()
    {
        return new FuelInstance(this);
    }

    public override ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new FuelInstance((FuelInstance)itemInstance);
    }
}
