using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Host;

// J8: clicks on slot views, the mouse slot, action bar selection, tooltips, dropped items.
public class InventoryTests
{
    static SlotUI Bar(int i) => Scene.ActionBar.GetComponentsInChildren<SlotActionBarUI>()[i];
    static SlotUI Inv(int i) => Scene.InventoryUI.GetComponentsInChildren<SlotUI>(true)[i];
    static string At(Component c) => StartTests.Move(c.transform.position);
    static (int, int) Held(Slot slot) => (slot.itemInstance?.GetItem().id ?? 0, slot.Stack);

    [Fact]
    public void AStackMovesBetweenInventoryAndActionBarByClicks()
    {
        Play.Start(tutorials: false);
        Slot[] bar = Scene.ActionBar.slots, inv = Scene.Inventory.slots;   // bar 5: 10 logs, 6: 3 oats
        Play.Input("key i", At(Bar(6)), "click");             // with the inventory open one oat goes there
        Assert.Equal((4, 1), Held(inv[0]));
        Play.Input(At(Bar(6)), "rclick");                      // the rest of the stack follows and stacks
        Assert.Equal((4, 3), Held(inv[0]));
        Assert.True(bar[6].IsSlotEmpty());

        Play.Input(At(Inv(0)), "press leftShift", "click", "release leftShift");   // shift: the mouse picks the stack up...
        Assert.Equal((4, 3), Held(MouseSlot.instance.slot));
        Play.Input(At(Bar(7)), "click");                       // ...and puts it down on an empty slot
        Assert.Equal((4, 3), Held(bar[7]));
        Assert.Equal("Oats", ItemTooltip.instance.transform.Find("Content/Title").GetComponent<TMPro.TextMeshPro>().text);

        // dragged onto different logs the two swap; the logs then stack onto equal logs
        Play.Input("down", At(Bar(5)), "up");
        Assert.Equal((4, 3), Held(bar[5]));
        Assert.Equal((1, 10), Held(MouseSlot.instance.slot));
        bar[8].AddItems(Assets.Log.CreateItemInstance(), 95);
        Play.Input(At(Bar(8)), "click");
        Assert.Equal((1, 99), Held(bar[8]));
        Assert.Equal((1, 6), Held(MouseSlot.instance.slot));   // what did not fit stays on the mouse

        // with the inventory closed a click on the bar selects the slot, as do the keys
        Play.Input("key i", "key 3");
        Assert.Same(bar[2], Scene.ActionBar.GetSelectedSlot());
        Play.Input(At(Bar(0)), "click");
        Assert.Same(bar[0], Scene.ActionBar.GetSelectedSlot());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ShiftClicksPutAKegIntoTheTapAndAStackOnTheBarAndADragMovesAStack()
    {
        Play.Start(tutorials: false);
        string keg = At(StandIn.Get<SlotUI>(Scene.Tap, "kegSlotUI"));
        Play.Input("key i", At(Scene.Tap), "click", keg, "press leftShift", "click", "release leftShift", At(Inv(0)), "click");
        Assert.Equal((Assets.GrogKeg.id, 1), Held(Scene.Inventory.slots[0]));   // the tap's keg, taken out into the inventory
        Play.Input("down", At(Inv(1)), "up");
        Assert.Equal((Assets.GrogKeg.id, 1), Held(Scene.Inventory.slots[1]));
        Assert.True(Scene.Tap.kegSlot.IsSlotEmpty() && Scene.Inventory.slots[0].IsSlotEmpty());

        Play.Input("press leftShift", "click", "release leftShift", keg, "click");
        Assert.Equal((Assets.GrogKeg.id, 1), Held(Scene.Tap.kegSlot));
        Play.Input(At(Bar(5)), "press leftShift", "click", "release leftShift", At(Scene.Bar), "click", At(Scene.Bar.transform.Find("Content/Slot 3")), "click");
        Assert.Equal((Assets.Log.id, 10), Held(Scene.BarContainer.slots[2]));
        Assert.True(Scene.ActionBar.slots[5].IsSlotEmpty() && MouseSlot.instance.slot.IsSlotEmpty());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ADroppedItemIsPickedUpOnlyWhenThereIsRoom()
    {
        Play.Start(tutorials: false);
        // an oat from another asset with the same id (as after a load) stacks onto the bar's oats
        Item oats = Object.Instantiate(Assets.Oats);
        Vector3 ahead = Scene.Player.transform.position + new Vector3(1, 0);
        DroppedItem dropped = DroppedItem.SpawnDroppedItem(ahead, oats, 2, Vector3.zero);
        int added = 0;
        PlayerInventory.instance.OnItemAdded += () => added++;
        InputStandIn.PressKey("d");
        Play.Wait(0.6f);
        InputStandIn.ReleaseKey("d");
        Play.Wait(0.1f);
        Assert.Equal((4, 5), Held(Scene.ActionBar.slots[6]));
        Assert.Equal(2, added);
        Assert.True(dropped == null);

        // everything full: the item stays on the ground
        foreach (Slot slot in Scene.ActionBar.slots.Concat(Scene.Inventory.slots)) { slot.ReplaceItemInstance(Assets.Log.CreateItemInstance()); slot.Stack = 99; }
        Assert.False(PlayerInventory.instance.AddItemInstanceActionBar(oats.CreateItemInstance(), false));
        dropped = DroppedItem.SpawnDroppedItem(Scene.Player.transform.position, oats, 1, Vector3.zero);
        Play.Wait(0.1f);
        Assert.True(dropped != null && dropped.amount == 1);
        Assert.False(PlayerInventory.instance.HasItem(oats));
        Assert.Empty(StandIn.Errors);
    }
}
