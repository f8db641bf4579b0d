/*
 * Checks the tavern cat's states and the water bowl by clicking at world positions and letting
 * game time pass. StartWithCat must run first in each test: it starts play and sets the static cat
 * field that In reads. Skipping it would leave In looking at an earlier test's cat, or at null. In
 * tells Spawning, WalkAround and Sleep apart by the state on the Animator's layer 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J5: the tavern cat (petting, wandering, sleeping in its bed) and the water bowl.
/// </summary>
public class CatTests
{
    static CatNPC cat;

    static bool In(string state) => cat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    static void Click(Component target) =>
        Play.Input($"move {target.transform.position.x} {target.transform.position.y}", "click");

    static CatNPC StartWithCat()
    {
        Play.Start(tutorials: false);
        return cat = CommonReferences.instance.catNPC;
    }

    [Fact]
    public void PettingStartsTheWanderingAndAtNightfallTheCatSleepsInItsBed()
    {
        StartWithCat();
        Assert.Equal(CommonReferences.instance.catSpawn.transform.position, cat.transform.position);
        int pets = 0;
        CommonReferences.instance.OnPetCat += () => pets++;

        Click(cat);
        // One click is one pet: the event fires once, the relationship reads 1, and the cat is
        // still Spawning.
        Assert.Equal((1, 1f), (pets, cat.relationshipSystem.Relationship));
        Assert.True(cat.emoter.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(In("Spawning"));

        // Eleven seconds later it wanders and has left its spawn point.
        Play.Wait(11);
        Assert.True(In("WalkAround"));
        Assert.NotEqual(CommonReferences.instance.catSpawn.transform.position, cat.transform.position);

        // One minute before 20:00, plus ten seconds, must end with the cat asleep, linked to its
        // bed both ways and sitting exactly on it.
        WorldTime.instance.CurrentGameDate = new GameDate { hour = 19, minute = 59 };
        Play.Wait(10);
        Assert.True(In("Sleep"));
        Assert.Same(Host.Scene.CatBed, cat.catBed);
        Assert.Same(cat, Host.Scene.CatBed.catNPC);
        Assert.Equal(Host.Scene.CatBed.sitLocation.transform.position, cat.transform.position);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnUnpettedCatStaysAndMovingItsBedWakesItAndCostsAffection()
    {
        StartWithCat();
        // Unpetted, twelve seconds (more than the eleven above) still leave the cat Spawning, so
        // the wandering waits on a pet.
        Play.Wait(12);
        Assert.True(In("Spawning"));

        Click(cat);
        Click(cat);
        Play.Wait(11);
        Assert.True(In("WalkAround"));

        // the player goes to sleep: the cat is put straight into its bed
        Click(Host.Scene.Bed);
        // Half a second after the bed click the cat sleeps in its own bed.
        Play.Wait(0.5f);
        Assert.True(In("Sleep"));
        Assert.Same(Host.Scene.CatBed, cat.catBed);

        // Lifting the cat bed in build mode wakes the cat to WalkAround, clears its bed and shows
        // the emoter.
        Play.Input("key b");
        Play.Input($"move {Host.Scene.CatBed.transform.position.x} {Host.Scene.CatBed.transform.position.y}", "rclick");
        Assert.Same(Host.Scene.CatBed.GetComponent<Placeable>(), BuildMode.instance.Held);
        Assert.Equal(1f, cat.relationshipSystem.Relationship);
        Assert.True(cat.emoter.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(In("WalkAround"));
        Assert.Null(cat.catBed);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TheBowlSwapsABucketOfWaterForAnEmptyOne()
    {
        StartWithCat();
        WaterBowl bowl = Host.Scene.WaterBowl;
        Item water = ItemDatabaseAccessor.instance.GetItem(86), empty = ItemDatabaseAccessor.instance.GetItem(31);
        PlayerInventory inventory = PlayerInventory.instance;
        // Holds the count from before the swap, so the gain of exactly one can be checked.
        int empties = inventory.ItemCount(empty);

        Click(bowl);
        Assert.False(bowl.Filled);
        Assert.Equal("No bucket of water", Object.FindObjectOfType<ErrorText>().textBox.text);

        // Given to the action bar, the water is still taken by the click, and one empty comes
        // back.
        inventory.AddItemInstanceActionBar(water.CreateItemInstance());
        Click(bowl);
        Assert.True(bowl.Filled);
        Assert.Equal((0, empties + 1), (inventory.ItemCount(water), inventory.ItemCount(empty)));

        // every slot taken and the water in a stack of two: the empty bucket has nowhere to go
        bowl.Filled = false;
        // Bag slots come before action bar slots, so slots[0] is the first bag slot.
        var slots = Inventory.instance.slots.Concat(ActionBarInventory.instance.slots).ToList();
        // Every slot is emptied of its whole stack and given one of item 1, so no slot is free.
        foreach (Slot slot in slots)
        {
            slot.RemoveItems(slot.Stack);
            slot.AddItem(ItemDatabaseAccessor.instance.GetItem(1).CreateItemInstance());
        }
        // With a stack of two waters in slot 0, taking one leaves one behind, so the slot stays
        // full.
        slots[0].RemoveItems(1);
        slots[0].AddItems(water.CreateItemInstance(), 2);
        Click(bowl);
        Assert.False(bowl.Filled);
        // The refused swap changes nothing: both waters stay, no empty appears, and the error
        // names the full inventory.
        Assert.Equal((2, 0), (inventory.ItemCount(water), inventory.ItemCount(empty)));
        Assert.Equal("Inventory full", Object.FindObjectOfType<ErrorText>().textBox.text);
        Assert.Empty(StandIn.Errors);
    }
}
