/*
 * Plays whole customer visits through the running game and checks money, stock, seats, reputation
 * and events. Until steps the game frame by frame until a condition holds. Click aims and clicks
 * the mouse at a world point. StartQuietRoad opens a scene with no further arrivals for a long
 * time, so each test sees exactly one guest arrive. NextGuest waits until a customer is standing
 * at the bar and returns it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// J1: customers come in from the road, order at the bar, are served by a click, pay, eat and leave.
/// </summary>
public class CustomerTests
{
    /// <summary>Steps frames until the condition holds, at most the given game seconds.</summary>
    internal static void Until(Func<bool> done, float seconds)
    {
        // The condition is checked before every frame, so a condition that already holds steps no
        // frames. The loop stops after at most seconds / FrameTime frames, and the assert then
        // fails the test instead of letting it hang.
        for (float t = 0; !done() && t < seconds; t += Host.Program.FrameTime) Host.Program.Frames(1);
        Assert.True(done());
    }

    /// <summary>
    /// The invariant culture writes the coordinates with a period as the decimal separator on any
    /// machine, which keeps the two numbers of the "move" command readable.
    /// </summary>
    internal static void Click(Vector3 at) => Play.Input(string.Format(CultureInfo.InvariantCulture, "move {0} {1}", at.x, at.y), "click");

    /// <summary>Starts the scene with one passer-by already spawned (the tavern was closed) and no more
    /// for a long while after the next one.</summary>
    internal static void StartQuietRoad()
    {
        Play.Start(tutorials: false);
        // Both spawn delays are set to 1000 game seconds, far beyond any wait in these tests, so
        // the next arrival is the only one.
        StandIn.Set(NPCRoadManager.instance, "minSpawnDelay", 1000f);
        StandIn.Set(NPCRoadManager.instance, "maxSpawnDelay", 1000f);
    }

    internal static Customer NextGuest()
    {
        Customer customer = null;
        // The assignment inside the lambda keeps the customer that matched. If nobody reaches the
        // bar within 30 seconds, the assert in Until fails.
        Until(() => (customer = TavernManager.instance.customers.FirstOrDefault(c => c.customerState == CustomerState.WaitingAtBar)) != null, 30);
        return customer;
    }

    /// <summary>
    /// Counts every beer the bar can serve: the stacks in all bar slots plus the beers left in the
    /// tapped keg. The tap slot must hold a KegInstance, or the cast or the member access throws.
    /// </summary>
    static int Stock() => Host.Scene.BarContainer.slots.Sum(s => s.Stack) + ((KegInstance)Host.Scene.Tap.kegSlot.itemInstance).beersLeft;

    [Fact]
    public void GuestIsServedByAClickPaysEatsAndLeavesWithReputation()
    {
        StartQuietRoad();
        int entered = 0;
        // The counter is subscribed before opening, so the entry of the first guest is counted.
        CommonReferences.instance.OnAnyCustomerTavernEntered += () => entered++;
        Play.Input("key o");
        Assert.True(TavernManager.instance.Open);

        Customer customer = NextGuest();
        NPC npc = customer.GetComponent<NPC>();
        Assert.Equal(1, entered);
        Assert.True(npc.seat.reserved);
        Assert.Contains(npc, BarManager.instance.waitingAtBar);
        Item wanted = ((ItemRequest)customer.CurrentRequest).itemInstance.GetItem();
        Assert.True(wanted.price.ToCopper() > 0);
        // Money and stock are read just before the serving click, so the asserts after it measure
        // that one sale alone.
        int money = Money.instance.balance.ToCopper(), stock = Stock();

        // One click on a waiting guest serves it. The price is added to the balance, one unit
        // leaves the stock and the guest leaves the bar queue.
        Click(customer.transform.position);
        Assert.Equal(money + wanted.price.ToCopper(), Money.instance.balance.ToCopper());
        Assert.Equal(stock - 1, Stock());
        Assert.Equal(CustomerState.HeadingToSeat, customer.customerState);
        Assert.Empty(BarManager.instance.waitingAtBar);

        // last orders: a short meal, no reorder, and the tavern closes when the last guest is gone
        Play.Input("key o");
        // The second "key o" pressed above sets last orders, which also closes the tavern once it
        // is empty.
        Until(() => customer.customerState == CustomerState.EatingAtTable, 10);
        Table table = npc.seat.table;
        Seat seat = npc.seat;
        Until(() => customer.customerState == CustomerState.Leaving, 30);
        // With these numbers, the table's dirtiness must lie between 85 and 125 after the meal.
        Assert.InRange(table.Dirtiness, 25 + 4 * 15, 25 + 4 * 25);
        // served 10, comfort 30 / 10, three kinds on the bar * 1.5 rounds to 4; a spotless floor * 1.25
        Assert.Equal(21, TavernReputation.instance.ReputationExp);
        // A destroyed Unity object compares equal to null, so this waits until the guest's object
        // is gone.
        Until(() => customer == null, 20);
        Assert.False(seat.reserved);
        Assert.Empty(TavernManager.instance.customers);
        Assert.False(TavernManager.instance.Open);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AGuestOnALeftFacingChairSitsFacingLeft()
    {
        StartQuietRoad();
        // Every seat that does not face left is reserved, so the guest can only be given a
        // left-facing chair.
        foreach (Seat seat in Host.Scene.Seats.Where(s => s.seatDirection != Direction.Left)) seat.reserved = true;
        Play.Input("key o");
        Customer customer = NextGuest();
        Click(customer.transform.position);
        Until(() => customer.customerState == CustomerState.EatingAtTable, 10);
        CharacterAnimation look = customer.GetComponent<CharacterAnimation>();
        Assert.Equal(Direction.Left, look.Direction);
        // Facing left is drawn by mirroring the sprites, which shows as a negative x scale.
        Assert.True(look.sprites.transform.localScale.x < 0);
    }

    [Fact]
    public void AClosedTavernSendsPassersByAwayAndTurnsAwayGuestsWithoutReputation()
    {
        StartQuietRoad();
        Customer passerBy = Object.FindObjectOfType<Customer>();   // spawned at the first frame, tavern closed
        // A passer-by that arrives while the tavern is closed turns straight to Despawning and is
        // never added to the tavern's customers.
        Assert.Equal(CustomerState.Despawning, passerBy.customerState);
        Assert.Empty(TavernManager.instance.customers);

        Play.Input("key o");
        Customer customer = null;
        Until(() => (customer = TavernManager.instance.customers.FirstOrDefault()) != null, 15);
        // The guest must still be on its way to the bar, and not yet waiting at it, when the
        // tavern closes.
        Until(() => customer.customerState == CustomerState.HeadingToBar, 1);
        Play.Input("key o", "key o");                                // last orders, then closed on the way to the bar
        Assert.False(TavernManager.instance.Open);
        Until(() => customer.customerState == CustomerState.Leaving, 20);
        // A guest sent away before ordering leaves without a request, so nobody can serve it and
        // it earns no reputation.
        Assert.Null(customer.CurrentRequest);
        Until(() => customer == null, 30);
        Assert.Equal(0, TavernReputation.instance.ReputationExp);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnEmptyBarIsAskedForWaterWhichWaitsCostingReputationUntilThePlayerMakesSome()
    {
        StartQuietRoad();
        // Emptying every bar slot and the keg leaves the bar with nothing to sell when the guest
        // orders.
        foreach (Slot slot in Host.Scene.BarContainer.slots) slot.Stack = 0;
        Host.Scene.Tap.kegSlot.Stack = 0;
        int noStock = 0;
        CommonReferences.instance.OnBarNoStock += () => noStock++;
        Play.Input("key o");

        Customer customer = NextGuest();
        Assert.Equal(1, noStock);
        // With the bar empty, the guest asks for this one fixed item instead of something from the
        // stock.
        Assert.Equal(324, ((ItemRequest)customer.CurrentRequest).itemInstance.GetItem().id);
        int money = Money.instance.balance.ToCopper();
        Click(customer.transform.position);
        Assert.Equal("Not in stock", Object.FindObjectOfType<ErrorText>().textBox.text);
        Assert.Equal(money, Money.instance.balance.ToCopper());
        // A refused serve changes nothing: no payment, and the guest keeps waiting at the bar.
        Assert.Equal(CustomerState.WaitingAtBar, customer.customerState);

        Assert.Equal(0, customer.ReputationGain);
        // Waiting one second longer than maxWait turns the guest's reputation gain negative.
        Play.Wait(customer.maxWait + 1);
        Assert.True(customer.ReputationGain < 0);

        // the player makes cups of water at the pot, puts them on the bar and serves
        Host.Scene.Player.transform.position = Host.Scene.CrafterPosition + new Vector3(0.25f, -0.75f);
        PlayerInventory.instance.AddItemInstanceInventory(Host.Assets.WaterBucket.CreateItemInstance());
        Play.Input($"move {Host.Scene.CrafterPosition.x} {Host.Scene.CrafterPosition.y}", "rclick");
        Click(CraftingUI.instance.transform.Find("Content/Recipe 4").position);
        // Waiting 11 seconds lets the recipe finish. The click on the crafter then collects the
        // four cups.
        Play.Wait(11);
        Click(Host.Scene.CrafterPosition);
        Play.Wait(1);
        Assert.Equal(4, PlayerInventory.instance.ItemCount(Host.Assets.Water));
        // The action bar index of the cups selects the matching on-screen slot a few lines below.
        int cups = Array.FindIndex(ActionBarInventory.instance.slots, s => s.ContainsItem(Host.Assets.Water));
        Click(Host.Scene.BarContainer.transform.position);
        // Shift is held only for the click on the action bar slot and is released before the bar
        // slot is clicked.
        UnityEngine.InputSystem.InputStandIn.PressKey("leftShift");
        Click(Host.Scene.ActionBar.GetComponentsInChildren<SlotActionBarUI>()[cups].transform.position);
        UnityEngine.InputSystem.InputStandIn.ReleaseKey("leftShift");
        Click(Host.Scene.BarContainer.transform.Find("Content/Slot 1").position);
        Click(customer.transform.position);
        Assert.Equal(CustomerState.HeadingToSeat, customer.customerState);
        Assert.Equal(money + 100, Money.instance.balance.ToCopper());
        // Four cups went onto the bar and one was served for 100 copper, so three remain in the
        // first bar slot.
        Assert.Equal(3, Host.Scene.BarContainer.slots[0].Stack);
    }

    [Fact]
    public void WithNoFreeSeatNobodyComesIn()
    {
        StartQuietRoad();
        // With every seat reserved, the guest that arrives after opening must despawn on the road.
        // It never joins the customers or the queue for a seat.
        foreach (Seat seat in Host.Scene.Seats) seat.reserved = true;
        Customer passerBy = Object.FindObjectOfType<Customer>();
        Play.Input("key o");
        Customer customer = null;
        // The passer-by from the first frame is skipped, so the guest found here is the one that
        // arrived after opening.
        Until(() => (customer = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c != passerBy)) != null, 15);
        Until(() => customer.customerState == CustomerState.Despawning, 1);
        Assert.Empty(TavernManager.instance.customers);
        Assert.Empty(NPCRoadManager.instance.customersWaitingSeat);
    }
}
