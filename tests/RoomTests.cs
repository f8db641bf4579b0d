using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J3: renting a room for the night; the room's contents, doors, the bed and the morning after.
/// </summary>
public class RoomTests
{
    static void Click(Vector3 p, string button = "click") => Play.Input(System.FormattableString.Invariant($"move {p.x} {p.y}"), button);

    /// <summary>Opens the tavern and steps until a customer (made to prefer a room) asks for one at the bar.</summary>
    static Customer RoomGuest()
    {
        Play.Input("key o");
        for (int i = 0; i < 1000; i++)
        {
            Host.Program.Frames(1);
            foreach (var c in Object.FindObjectsOfType<Customer>())
            {
                if (c.customerState == CustomerState.HeadingToBar) c.preference = CustomerPreference.Room;
                if (c.CurrentRequest is RoomRequest) return c;
            }
        }
        return null;
    }

    static void Rent(Customer guest)
    {
        Click(guest.transform.position + Vector3.down * 0.2f);
        Assert.True(RentRoomUI.instance.Open);
        Click(Object.FindObjectOfType<RentedRoomHighlightUI>().transform.position);
        Click(RentRoomUI.instance.transform.Find("Content/Rent").position);
    }

    /// <summary>Starts with the rooms milestone (3) reached, which lifts the room's lock.</summary>
    static void StartWithRooms()
    {
        Play.Start(tutorials: false);
        TavernReputation.instance.ChangeReputation(850);
        Host.Program.Frames(1);
    }

    /// <summary>Reputation gained since the rooms milestone.</summary>
    static int Reputation() => new[] { 0, 100, 350, 850 }[TavernReputation.instance.Milestone] + TavernReputation.instance.ReputationExp - 850;

    /// <summary>Opens the rent window for a request and clicks the room, which is refused with the error.</summary>
    static void RoomIsRefused(string error)
    {
        var log = new List<string>();
        StandIn.Output = log.Add;
        RentRoomUI.instance.OpenForRequest(new RoomRequest(null, new Price(0, 40, 0), 0));
        var highlight = Object.FindObjectOfType<RentedRoomHighlightUI>();
        Click(highlight.transform.position);
        Assert.False(highlight.Selected);
        Assert.Contains(log, l => l.Contains(error));
    }

    [Fact]
    public void TheRoomIsLockedUntilTheRoomsMilestone()
    {
        Play.Start(tutorials: false);
        RoomIsRefused("Room unavailable");

        TavernReputation.instance.ChangeReputation(849);
        Host.Program.Frames(1);
        Assert.Empty(RentingRoomsManager.instance.GetAllAvailableRooms());
        TavernReputation.instance.ChangeReputation(1);
        Host.Program.Frames(1);
        Assert.Single(RentingRoomsManager.instance.GetAllAvailableRooms());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void GuestPaysSpendsTheNightAndLeavesInTheMorning()
    {
        StartWithRooms();
        RentedRoom room = Host.Scene.Room;
        Door door = Host.Scene.RoomDoor;
        Customer guest = RoomGuest();
        int offer = ((RoomRequest)guest.CurrentRequest).offer.ToCopper(), money = Money.instance.balance.ToCopper();
        Assert.InRange(offer, 3000, 5900);

        Rent(guest);
        Assert.Equal(money + offer, Money.instance.balance.ToCopper());
        Assert.Same(room, guest.rentedRoom);
        Assert.Equal(CustomerState.RentRoom, guest.customerState);
        Assert.True(door.Open);
        for (int i = 0; i < 400 && guest != null; i++) Host.Program.Frames(1);
        Assert.True(guest == null);
        Assert.False(room.Vacant);
        Assert.True(door.locked && !door.Open);

        int comfort = room.comfort;
        Click(Host.Scene.BedPosition);
        Assert.True(door.knock);
        Click(Host.Scene.RoomDoorPosition);
        Customer leaving = Object.FindObjectsOfType<Customer>().Single(c => c.transform.position == room.customerEnterLocation.position);
        Assert.Equal(400 + 4 * comfort, leaving.ReputationGain);
        Play.Wait(0.5f);
        Assert.Equal(CustomerState.Leaving, leaving.customerState);
        Assert.Equal(400 + 4 * comfort + 3 + 4, Reputation());   // + tavern comfort 30 / 10, three kinds on the bar * 1.5; no floor multiplier
        Assert.True(room.Vacant && door.Open && !door.locked);
        Assert.False(Host.Scene.RoomBed.BedMade);
        Assert.True(room.dirtiness > 0);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void DoorsInstantLeaveDirtAndAnInvalidRoom()
    {
        StartWithRooms();
        RentedRoom room = Host.Scene.Room;
        Door door = Host.Scene.RoomDoor;
        Click(Host.Scene.RoomDoorPosition);
        Assert.True(door.Open);

        // a guest in a clean room, the player sleeps twice: the second night the guest leaves at once
        var guest = new SaveData().SaveCharacter(Host.Scene.Player.GetComponent<CharacterCreator>());
        room.SetCustomerInRoom(guest);
        Click(Host.Scene.RoomDoorPosition);
        Assert.True(door.locked && !door.Open);               // locked: the click changes nothing
        Click(Host.Scene.BedPosition);
        Click(Host.Scene.BedPosition);
        Assert.Equal(400 + 4 * room.comfort, Reputation());
        Assert.True(room.Vacant);

        // the room was left messy: the next guest costs reputation
        room.SetCustomerInRoom(guest);
        Click(Host.Scene.BedPosition);
        Click(Host.Scene.BedPosition);
        Assert.Equal(300 + 4 * room.comfort, Reputation());

        // the bed moved out to the bedroom in build mode: the room can't be picked
        Play.Input("key b");
        Click(new Vector3(3.25f, 7f), "rclick");
        Click(new Vector3(-4.25f, 6.25f));
        Play.Input("key b");
        Assert.False(room.isValid);
        Assert.Empty(RentingRoomsManager.instance.GetAllAvailableRooms());
        RoomIsRefused("Room missing required items");
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void BlockedPathSendsTheGuestAwayUnpaid()
    {
        StartWithRooms();
        Host.Scene.Place<Table>(Host.Assets.Table, Host.Scene.RoomDoorPosition);
        Customer guest = RoomGuest();
        var log = new List<string>();
        StandIn.Output = log.Add;
        int money = Money.instance.balance.ToCopper();
        Rent(guest);
        Assert.Contains(log, l => l.Contains("Path is blocked"));
        Assert.Equal(money, Money.instance.balance.ToCopper());
        Assert.True(Host.Scene.Room.Vacant);
        Assert.Equal(CustomerState.Leaving, guest.customerState);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ARoomNumberPlateShowsEachDigitOfAThreeDigitNumber()
    {
        Play.Start(tutorials: false);
        NumberFont plate = Host.Scene.RoomDoor.GetComponentInChildren<NumberFont>();
        plate.numberSR = plate.numberSR.Append(new GameObject("Hundreds").AddComponent<SpriteRenderer>()).ToArray();
        plate.Number = 105;
        Assert.Equal(new[] { 5, 0, 1 }, plate.numberSR.Select(r => System.Array.IndexOf(plate.numberFonts, r.sprite)));
        Assert.All(plate.numberSR, r => Assert.True(r.gameObject.activeSelf));   // the inner zero shows
        plate.Number = 7;
        Assert.Equal(new[] { true, false, false }, plate.numberSR.Select(r => r.gameObject.activeSelf));
    }
}
