/*
 * Exercises the cooking pot's crafting window end to end through simulated clicks at the world
 * positions of its UI parts. OpenCrafter sets up every test but the keg one the same way: it
 * starts play, puts the player beside the pot, gives one malt and one water bucket, and opens the
 * window with a right click. Window, Fuel and Wort find buttons by transform path, so renaming
 * those children breaks the tests. Counts come from the player inventory and errors from the
 * ErrorText box, and each test ends with StandIn.Errors empty.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// J6: crafting at the cooking pot with fuel, collecting, cancelling, recipes with modifiers, kegs in taps.
/// </summary>
public class CraftingTests
{
    static Transform Window => CraftingUI.instance.transform;
    /// <summary>
    /// The paths are relative to the crafting window; a child that isn't found gives null, and
    /// reading its position then throws.
    /// </summary>
    static Vector3 Fuel => Window.Find("Content/Fuel/Log").position;
    static Vector3 Wort => Window.Find("Content/Recipe 2").position;   // known recipes: malt, wort, porridge

    static void Click(Vector3 at, string button = "click") => Play.Input($"move {at.x} {at.y}", button);
    static int Count(Item item) => PlayerInventory.instance.ItemCount(item);
    static void Give(Item item) => PlayerInventory.instance.AddItemInstanceInventory(item.CreateItemInstance());
    static string Error => Object.FindObjectOfType<ErrorText>()?.textBox.text;

    /// <summary>The player beside the crafter with what the wort recipe takes; the crafting window open.</summary>
    static Crafter OpenCrafter()
    {
        Play.Start(tutorials: false);
        Crafter crafter = Host.Scene.Crafter;
        // Just beside the pot, near enough to use it; FuelRulesRefusalsAndCancelRefund later moves
        // the player away to get the Too far away refusal.
        Host.Scene.Player.transform.position = crafter.transform.position + new Vector3(0.25f, -0.75f);
        Give(Host.Assets.Malt);
        Give(Host.Assets.WaterBucket);
        Click(Host.Scene.CrafterPosition, "rclick");
        return crafter;
    }

    [Fact]
    public void CraftWithFuelThenCollectTheOutput()
    {
        Crafter crafter = OpenCrafter();
        Assert.True(CraftingUI.instance.Open);
        int started = 0, crafted = 0;
        CommonReferences.instance.OnCraftingStarted += recipe => started++;
        CommonReferences.instance.OnAnyItemCrafted += item => crafted++;

        Click(Fuel);
        // So one log is worth five fuel, and the player started with ten logs.
        Assert.Equal((5, 9), (crafter.Fuel, Count(Host.Assets.Log)));   // one click, one log
        Click(Wort);
        // Wort takes the malt, the water and all five fuel at once; it fires the started event
        // once, blocks picking up the pot and closes the window.
        Assert.Equal((0, 0, 0), (Count(Host.Assets.Malt), Count(Host.Assets.WaterBucket), crafter.Fuel));
        Assert.Equal(1, started);
        Assert.Contains("Currently crafting", crafter.GetComponent<Placeable>().pickUpBlockers);
        Assert.False(CraftingUI.instance.Open);

        Play.Wait(1);
        // One second of game time leaves the output unready.
        Assert.False(crafter.outputReady);
        Assert.Equal(3, Count(Host.Assets.EmptyBucket));                // the water's bucket comes back
        Click(Host.Scene.CrafterPosition, "rclick");                     // a look at the pot; a right click on the floor closes it
        Assert.True(CraftingUI.instance.Open);
        Click(Host.Scene.CrafterPosition + Vector3.down, "rclick");
        Assert.False(CraftingUI.instance.Open);
        Click(Host.Scene.BedPosition);                                   // the night passes
        Assert.True(crafter.outputReady);

        // A left click on the ready pot collects; a second later the wort and the exp have
        // arrived, and the pot can be lifted again.
        Click(Host.Scene.CrafterPosition);
        Play.Wait(1);
        Assert.Equal(1, Count(Host.Assets.Wort));
        Assert.Equal(1, crafted);
        Assert.Equal(10, SkillPointSystem.instance.MentalExpProgress);   // the exp gem reached the player
        Assert.Null(crafter.currentCrafting);
        Assert.Empty(crafter.GetComponent<Placeable>().pickUpBlockers);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void FuelRulesRefusalsAndCancelRefund()
    {
        Crafter crafter = OpenCrafter();
        int noFuel = 0;
        CommonReferences.instance.OnTryCraftNoFuel += () => noFuel++;

        // Without fuel the wort click is refused: the error is shown, the no-fuel event fires
        // once, the malt is kept and nothing starts crafting.
        Click(Wort);
        Assert.Equal("Not enough fuel", Error);
        Assert.Equal((1, 1, false), (noFuel, Count(Host.Assets.Malt), crafter.crafting));

        Click(Fuel, "rclick");                                           // up to five logs at once
        // Five logs at five fuel each give 25 fuel and leave 5 of the 10 logs.
        Assert.Equal((25, 5), (crafter.Fuel, Count(Host.Assets.Log)));

        // Crafting starts, the window is reopened with a right click and Cancel is pressed; a
        // second later the malt and all 25 fuel are back.
        Click(Wort);
        Click(Host.Scene.CrafterPosition, "rclick");
        Click(Window.Find("Content/Cancel").position);
        Play.Wait(1);
        Assert.Equal((1, 25, false), (Count(Host.Assets.Malt), crafter.Fuel, crafter.crafting));
        Assert.Null(crafter.currentCrafting);

        // From the start point the pot is out of reach, so the window stays shut.
        Host.Scene.Player.transform.position = Host.Scene.PlayerStart;
        Click(Host.Scene.CrafterPosition, "rclick");
        Assert.Equal("Too far away", Error);
        Assert.False(CraftingUI.instance.Open);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ModifierRecipeTakesTheAddedIngredient()
    {
        Crafter crafter = OpenCrafter();
        Give(Host.Assets.Berries);
        Click(Fuel, "rclick");
        Click(Window.Find("Content/Recipe 3").position);                 // porridge: fruit or honey may be added
        Assert.True(ModifierUI.instance.Open);

        // Bag index of the berries; UI slots are numbered from 1, hence berries + 1 below.
        int berries = System.Array.FindIndex(Inventory.instance.slots, s => s.ContainsItem(Host.Assets.Berries));
        InventoryUI.instance.Open = true;
        InputStandIn.PressKey("leftShift");
        Click(InventoryUI.instance.transform.Find("Content/Slot " + (berries + 1)).position);
        InputStandIn.ReleaseKey("leftShift");
        Click(ModifierUI.instance.transform.Find("Content/Modifier 1").position);
        Click(ModifierUI.instance.transform.Find("Content/Craft").position);

        // The berries are used up and fuel is down from 25 to 20, so the porridge took five.
        Assert.Equal((0, 2, 20), (Count(Host.Assets.Berries), Count(Host.Assets.Oats), crafter.Fuel));
        var porridge = (IModifiable)crafter.currentOutputs[0].itemInstance;
        // The berries are recorded under the output's Fruity modifier.
        Assert.Contains(Host.Assets.Berries, porridge.Modifiers[IngredientModifier.Fruity]);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void KegPlacedInATapPoursItsBeer()
    {
        Play.Start(tutorials: false);
        BeerTap tap = Host.Scene.Tap;
        // The keg slot is emptied first so that the grog keg can go in.
        tap.kegSlot.RemoveItem();
        Give(Host.Assets.GrogKeg);
        int keg = System.Array.FindIndex(Inventory.instance.slots, s => s.ContainsItem(Host.Assets.GrogKeg));
        InventoryUI.instance.Open = true;
        Click(tap.transform.position);
        InputStandIn.PressKey("leftShift");
        Click(InventoryUI.instance.transform.Find("Content/Slot " + (keg + 1)).position);
        InputStandIn.ReleaseKey("leftShift");
        Click(tap.transform.Find("Content/Keg slot").position);

        // The bar now offers a beer; the one GetBeer returns comes from the keg in the slot, which
        // is left with one beer fewer than its maximum.
        Assert.Contains(BarManager.instance.GetAllDrinksInstances(), drink => drink is BeerInstance);
        var beer = (BeerInstance)tap.GetBeer();
        Assert.Same(tap.kegSlot.itemInstance, beer.kegSource);
        Assert.Equal(Host.Assets.GrogKeg.maxBeers - 1, beer.kegSource.beersLeft);
        Assert.Empty(StandIn.Errors);
    }
}
