/*
 * Wraps a Fuel item, and GetTypeName appends the fuel amount to the localised type name; for
 * example, fuelAmount 5 shows the localised type key followed by ", 5".
 */
using UnityEngine;

public class FuelInstance : ItemInstance
{
    public FuelInstance(Fuel fuel) : base(fuel)
    {
        item = fuel; 
    }

    public FuelInstance(FuelInstance fuelInstance) : base(fuelInstance)
    {
    }

    public Fuel GetItem()
    {
        return (Fuel)item;
    }

    protected override string GetTypeName()
    {
        return LocalisationSystem.instance.GetString(item.GetType().ToString()) + ", " + ((Fuel)item).fuelAmount;
    }
}
