/*
 * Tests the plain rules on their own, without a scene: how copper carries into silver and gold,
 * how payments stop at zero, and how slots stack, filter and swap items. Only NewItem builds data,
 * as a bare item with an id.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules the jobs rest on: money arithmetic and the slot rules.
/// </summary>
public class RulesTests
{
    static Item NewItem(int id)
    {
        // A bare item with only an id is enough for the slot rules, which tell items apart by id.
        Item item = ScriptableObject.CreateInstance<Item>();
        item.id = id;
        return item;
    }

    [Fact]
    public void MoneyCarriesPaysDownToZeroAndMultiplies()
    {
        MoneyCalc money = new MoneyCalc();
        money.Copper = 50;
        money.Copper += 250;
        // 50 + 250 = 300 copper carries over into 3 silver.
        Assert.Equal((0, 3, 0), (money.Copper, money.Silver, money.Gold));

        Assert.True(money.CanAfford(new Price(0, 3, 0)));
        // Price takes gold, silver and copper, so 3 silver and 1 copper is one copper more than
        // the 300 held.
        Assert.False(money.CanAfford(new Price(0, 3, 1)));

        money.MinusPrice(new Price(0, 5, 0));
        // Paying 5 silver out of 3 brings the balance to 0, not below it.
        Assert.Equal(0, money.ToCopper());

        money.AddPrice(new Price(1, 50, 0));
        money.Multiply(0.5f);
        // 1 gold and 50 silver make 150 silver. Halved, that is 75 silver and no gold.
        Assert.Equal((0, 75, 0), (money.Copper, money.Silver, money.Gold));
    }

    [Fact]
    public void EqualInstancesStackUpTo99AndOthersAreRefused()
    {
        Item ale = NewItem(1);
        Slot slot = new Slot();
        // 99 of the 105 fit in the slot, and AddItems returns the 6 left over.
        Assert.Equal(6, slot.AddItems(ale.CreateItemInstance(), 105));
        Assert.Equal(99, slot.Stack);
        Assert.False(slot.AddItem(ale.CreateItemInstance()));

        Slot other = new Slot();
        other.AddItem(NewItem(2).CreateItemInstance());
        // A slot that holds another item refuses this one.
        Assert.False(other.AddItem(ale.CreateItemInstance()));

        Slot single = new Slot { singleItem = true };
        Assert.True(single.AddItem(ale.CreateItemInstance()));
        // A single-item slot takes exactly one item.
        Assert.False(single.AddItem(ale.CreateItemInstance()));
    }

    [Fact]
    public void BannedItemsAreRefusedAndSwapsKeepFilters()
    {
        Item ale = NewItem(1), bread = NewItem(2);
        Slot filtered = new Slot { bannedItems = new List<Item> { bread } };
        Assert.False(filtered.AddItem(bread.CreateItemInstance()));
        Assert.True(filtered.AddItem(ale.CreateItemInstance()));

        Slot breads = new Slot();
        breads.AddItems(bread.CreateItemInstance(), 3);
        // The swap would put banned bread into the filtered slot, so neither slot changes.
        Slot.SwapItems(filtered, breads);
        Assert.True(filtered.ContainsItem(ale));
        Assert.Equal(3, breads.Stack);

        Slot empty = new Slot();
        Slot.TransferItems(breads, empty, 2);
        // Transferring 2 from a stack of 3 leaves 1 behind.
        Assert.Equal((1, 2), (breads.Stack, empty.Stack));
        Slot.SwapItems(breads, empty);
        // Neither slot is filtered, so the swap exchanges the two stacks.
        Assert.Equal((2, 1), (breads.Stack, empty.Stack));
    }
}
