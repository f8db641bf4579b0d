/*
 * Stores a currency amount as copper, silver and gold, where 100 copper make a silver and 100
 * silver a gold. The copper and silver setters, and every arithmetic method built on them,
 * recompute the full copper total and redistribute it across the three fields through UpdateMoney.
 * Listeners subscribe to OnMoneyChanged to react to edits.
 */
using UnityEngine;

[System.Serializable]
public class MoneyCalc
{
    [SerializeField, Range(0, 99)] private int copper;
    [SerializeField, Range(0, 99)] private int silver;
    [SerializeField] private int gold;

    public int Copper
    {
        get => copper; set
        {
            copper = value;
            // Works as borrowing: with copper 10 and silver 1, subtracting 30 leaves copper at
            // -20, so the total is -20 + 100 = 80 copper, which is redistributed.
            UpdateMoney(ToCopper());
            OnMoneyChanged();
        }
    }
    public int Silver
    {
        get => silver; set
        {
            silver = value;
            UpdateMoney(ToCopper());
            OnMoneyChanged();
        }
    }
    public int Gold
    {
        get => gold; set
        {
            gold = value;
            OnMoneyChanged();
        }
    }

    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check.
    /// </summary>
    public event System.Action OnMoneyChanged = () => { };

    public MoneyCalc() { }
    public MoneyCalc(Price price)
    {
        Copper = price.ToCopper();
    }

    public void MinusPrice(Price price)
    {
        Copper -= price.ToCopper();
    }
    public void AddPrice(Price price)
    {
        Copper += price.ToCopper();
    }

    /// <summary>
    /// Multiples the money by the value given
    /// </summary>
    /// <param name="multi">The number to multiply by</param>
    public void Multiply(float multi)
    {
        var currentTotalCopper = ToCopper();
        // The fields are cleared first because the Copper setter re-adds silver and gold. For
        // example, 15000 copper times 1.5 stores 22500, not 22500 + 15000.
        copper = silver = gold = 0;
        Copper = Mathf.FloorToInt(currentTotalCopper * multi);
    }

    public bool CanAfford(Price price)
    {
        return ToCopper() >= price.ToCopper();
    }

    public Price ToPrice()
    {
        return new Price()
        {
            copper = Copper,
            silver = Silver,
            gold = Gold
        };
    }

    public void UpdateMoney(int totalCopper)
    {
        // Find copper
        copper = Mathf.Max(0, Utils.RemoveModRemainder(ref totalCopper, 100));
        // Remove copper, make total silver
        totalCopper /= 100;

        // Find Silver.
        silver = Mathf.Max(0, Utils.RemoveModRemainder(ref totalCopper, 100));

        // Remove silver, making total gold
        totalCopper /= 100;
        // After the two divisions by 100, only whole gold remains; a negative remainder becomes 0.
        gold = Mathf.Max(0, totalCopper);

        OnMoneyChanged();
    }

    public int ToCopper()
    {
        // For example, 3 gold, 2 silver and 5 copper give 30000 + 200 + 5 = 30205.
        return Copper + (Silver * 100) + (Gold * 10000);
    }
}
