/*
 * Checks hired staff end to end: hiring through the staff window, a barworker pouring from the
 * tap's keg and serving, and a floor worker cleaning tables and then leaving when its wage cannot
 * be paid. Click moves the pointer to a world position and sends a button. The position is
 * formatted with the invariant culture so the coordinates parse the same under any locale. Hire
 * opens the staff window only when it is closed, then clicks the named button. HireText reads a
 * hire button's label, which switches between Hire and Dismiss.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J4: hired staff: a barworker serves, a floor worker cleans tables, both take a wage.
/// </summary>
public class StaffTests
{
    static void Click(Vector3 p, string button = "click") => Play.Input(System.FormattableString.Invariant($"move {p.x} {p.y}"), button);

    static void Hire(string button)
    {
        // H toggles the window, so pressing it while the window is already open would close it
        // before the click.
        if (!HireStaffUI.instance.Open) Play.Input("key h");
        Click(HireStaffUI.instance.transform.Find("Content/" + button).position);
    }

    static string HireText(string button) => HireStaffUI.instance.transform.Find("Content/" + button + "/Text").GetComponent<TMPro.TextMeshPro>().text;

    [Fact]
    public void HiredBarworkerPoursABeerServesAndTakesItsWage()
    {
        Play.Start(tutorials: false);
        Play.Input("key o");
        Hire("Hire barworker");
        // The hiring charge is taken at once, and the same button now offers dismissal.
        Assert.Equal(9700, Money.instance.balance.ToCopper());
        Assert.Equal("Dismiss", HireText("Hire barworker"));
        var keg = (KegInstance)Host.Scene.Tap.kegSlot.itemInstance;
        int beers = keg.beersLeft;

        Customer guest = null;
        // For up to 1000 frames, every customer heading to the bar is forced to prefer a drink, so
        // that one soon asks for a beer. The loop stops at the first customer whose request is a
        // beer instance.
        for (int i = 0; i < 1000 && guest == null; i++)
        {
            Host.Program.Frames(1);
            foreach (var c in Object.FindObjectsOfType<Customer>())
                if (c.customerState == CustomerState.HeadingToBar) c.preference = CustomerPreference.Drink;
            guest = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c.CurrentRequest is ItemRequest r && r.itemInstance is BeerInstance);
        }
        // The balance is sampled after the request is made, so the later check counts only the
        // price of this one sale.
        int money = Money.instance.balance.ToCopper();
        Play.Wait(5);
        Assert.Equal(CustomerState.HeadingToSeat, guest.customerState);
        Assert.IsType<BeerInstance>(guest.currentItem);
        Assert.Equal(beers - 1, keg.beersLeft);
        Assert.Equal(money + guest.currentItem.GetItem().price.ToCopper(), Money.instance.balance.ToCopper());

        // selecting the barworker opens the staff window
        Play.Input("key h");
        Assert.False(HireStaffUI.instance.Open);
        // The earlier H closed the window that was left open by hiring, so this right-click, 0.2
        // units below the barworker, is what reopens it.
        Click(Object.FindObjectOfType<Barworker>().transform.position + Vector3.down * 0.2f, "rclick");
        Assert.True(HireStaffUI.instance.Open);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void FloorWorkerCleansATableAndLeavesWhenItCantBePaid()
    {
        Play.Start(tutorials: false);
        Table table = Host.Scene.Tables[1];
        table.AddDirtiness(500);
        // With this balance the hire leaves exactly 0, so no later wage can be paid.
        Money.instance.balance.UpdateMoney(300);
        Hire("Hire floor worker");
        Assert.Equal(0, Money.instance.balance.ToCopper());
        Play.Wait(10);
        Assert.Equal(TableDirtLevel.Clean, table.TableDirtLevel);
        var worker = Object.FindObjectOfType<TavernFloorWorker>();
        Assert.Equal(TavernFloorWorkerState.Waiting, worker.CurrentState);

        // the next wage, 60 s after hiring, can't be paid: it walks off and is gone
        Play.Wait(51);
        // 10 s plus 51 s puts the clock 61 s after hiring, just past the 60 s wage.
        Assert.Equal(TavernFloorWorkerState.Leaving, worker.CurrentState);
        // Unity's overloaded == reports a destroyed object as null. The loop gives the worker up
        // to 600 frames to walk off and be destroyed, and then the button offers Hire again.
        for (int i = 0; i < 600 && worker != null; i++) Host.Program.Frames(1);
        Assert.True(worker == null);
        Assert.Equal("Hire", HireText("Hire floor worker"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void FloorWorkerLeavesATableWithAGuestEatingOnceItIsNoLongerMessy()
    {
        // Starting on a quiet road means NextGuest yields one known guest, who is sent to a table
        // to eat.
        CustomerTests.StartQuietRoad();
        Play.Input("key o");
        Customer guest = CustomerTests.NextGuest();
        CustomerTests.Click(guest.transform.position);
        CustomerTests.Until(() => guest.customerState == CustomerState.EatingAtTable, 10);
        Table eating = guest.GetComponent<NPC>().seat.table, other = Host.Scene.Tables.First(t => t != eating);
        eating.AddDirtiness(500);
        Hire("Hire floor worker");
        var worker = Object.FindObjectOfType<TavernFloorWorker>();
        // The worker must start cleaning the occupied table within 10 s. Five seconds later that
        // table is clean and the worker is back to waiting, while the guest is still eating.
        CustomerTests.Until(() => worker.CurrentState == TavernFloorWorkerState.CleaningTable, 10);
        Play.Wait(5);
        Assert.Equal(TableDirtLevel.Clean, eating.TableDirtLevel);
        Assert.Equal(TavernFloorWorkerState.Waiting, worker.CurrentState);

        // The other table gets 900 dirt. It must be cleaned without moving the guest out of the
        // eating state.
        other.AddDirtiness(900);
        Play.Wait(10);
        Assert.Equal(TableDirtLevel.Clean, other.TableDirtLevel);
        Assert.Equal(CustomerState.EatingAtTable, guest.customerState);
        Assert.Empty(StandIn.Errors);
    }
}
