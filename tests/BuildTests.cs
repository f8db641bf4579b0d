/*
 * Drives walking and build mode through simulated input: Hold presses a key for some seconds of
 * game time, and Play.Input takes command strings such as a move to world coordinates followed by
 * a click or right click. Each test starts play with tutorials off and counts the events it cares
 * about. It then asserts positions, the held placeable, grid occupancy and error text, and ends by
 * requiring StandIn.Errors to be empty.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// J17: the player walks the location tiles; build mode lifts, moves, rotates and sets down furniture.
public class BuildTests
{
    /// <summary>
    /// After the release two more frames run, so the key-up has been through the game's update
    /// before the caller asserts.
    /// </summary>
    static void Hold(string key, float seconds)
    {
        InputStandIn.PressKey(key);
        Play.Wait(seconds);
        InputStandIn.ReleaseKey(key);
        Host.Program.Frames(2);
    }

    static string Error => Object.FindObjectOfType<ErrorText>()?.textBox.text;

    [Fact]
    public void WalkingRightCrossesIntoTheTavernAndStopsAtItsWall()
    {
        Play.Start(tutorials: false);
        PlayerController player = PlayerController.instance;
        player.transform.position = new Vector3(-7.75f, 0.25f);   // the back yard, in the row of the back door
        var locations = new List<Locations>();
        int moving = 0;
        // Changes are appended in order, so the list assertion below requires exactly Outside then
        // Tavern, with no extra or repeated change.
        player.OnLocationChanged += locations.Add;
        player.OnPlayerMoving += () => moving++;

        Hold("d", 5f);
        Assert.Equal(new[] { Locations.Outside, Locations.Tavern }, locations);
        Assert.InRange(player.transform.position.x, 3.5f, 4f);     // the wall tiles start at x 4
        Assert.True(moving > 10);
        Assert.NotEqual(1f, Scene.Player.GetComponent<AudioSource>().pitch);   // footsteps on wood

        // With a blocker listed, half a second of walking left must not move the player.
        player.movementBlockers.Add("dialogue");
        Hold("a", 0.5f);
        Assert.InRange(player.transform.position.x, 3.5f, 4f);

        // out on the road the sign's trigger sees the player walk past
        player.movementBlockers.Clear();
        player.transform.position = new Vector3(-8.75f, -3.25f);
        Hold("a", 0.6f);
        // Even with tutorials off, the sign's text must reach the tutorial box's Box/Text child.
        Assert.StartsWith("Travellers come along", Scene.Tutorial.transform.Find("Box/Text").GetComponent<TMPro.TextMeshPro>().text);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void BuildModeMovesATableToAFreeTileRotatesItAndRefusesOccupiedTilesAndABusyCrafter()
    {
        Play.Start(tutorials: false);
        int entered = 0, selected = 0, deselected = 0, pickedUp = 0;
        BuildMode.instance.OnBuildModeEnter += () => entered++;
        CommonReferences.instance.OnPlaceableSelected += () => selected++;
        CommonReferences.instance.OnPlaceableDeselected += () => deselected++;
        CommonReferences.instance.OnAnyPlaceablePickedUp += () => pickedUp++;
        Placeable table = Scene.Tables[1].GetComponent<Placeable>();   // its tile is centred at (2.25, -0.75)

        // Key b enters build mode and the right click lifts the table: it is held and selected,
        // and its tile is freed.
        Play.Input("key b", "move 2.25 -0.75", "rclick");
        Assert.Same(table, BuildMode.instance.Held);
        Assert.Same(table.gameObject, SelectObject.instance.selectedGameObject);
        Assert.False(WorldGrid.IsOccupied(new Vector3(2.25f, -0.75f)));

        Play.Input("move 0.25 0.25", "click");                  // the other table stands there
        // A refused spot leaves the table held, and the error box names the reason.
        Assert.Same(table, BuildMode.instance.Held);
        Assert.Equal("Can't place here", Error);

        // Key r turns the held table to face Right, which is shown by mirroring: localScale.x
        // becomes -1.
        Play.Input("key r");
        Assert.Equal(Direction.Right, table.direction);
        Assert.Equal(-1f, table.transform.localScale.x);

        Play.Input("move -3.25 0.25", "click");
        Assert.Null(BuildMode.instance.Held);
        // The first build square's centre is exactly the clicked point, so the table snaps to that
        // tile and occupies it.
        Assert.Equal(new Vector3(-3.25f, 0.25f), table.itemSpace.buildSquares[0].GetCentrePosition());
        Assert.True(WorldGrid.IsOccupied(new Vector3(-3.25f, 0.25f)));
        // Each event fired once, so neither the refused click nor the turn raised a pick-up,
        // select or deselect.
        Assert.Equal((1, 1, 1, 1), (entered, selected, deselected, pickedUp));

        // While it crafts, the pot can't be lifted: the right click leaves nothing held and shows
        // the reason.
        Scene.Crafter.SetUpCrafting(Assets.MaltRecipe);
        Play.Input($"move {Scene.CrafterPosition.x} {Scene.CrafterPosition.y}", "rclick");
        Assert.Null(BuildMode.instance.Held);
        Assert.Equal("Currently crafting", Error);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void CandlesSitOnTablesAndChairsSideBySideJoin()
    {
        Play.Start(tutorials: false);
        Placeable candle = CommonReferences.instance.currentPlaceables.Find(p => p.itemSetup.item == Assets.Candle);
        Play.Input("key b", "move 3.25 5.75", "rclick", "move 1.75 7.25", "click");   // onto the rented room's table
        // Set on the table, the candle reports a surface, and that surface's placeable must list
        // it.
        Assert.True(candle.IsObjectOnASurface());
        Assert.Contains(candle, candle.currentSurface.GetComponentInParent<Placeable>().GetAllPlaceablesOnSurface());

        // a chair set down beside another joins it into a bench: start and end pieces
        Joiner moved = Scene.Seats[2].GetComponentInParent<Joiner>(), still = Scene.Seats[3].GetComponentInParent<Joiner>();
        Play.Input("move 1.75 -0.75", "rclick", "move 3.25 -0.75", "click");
        // The chair left standing becomes the start piece and the moved one the end piece, told
        // apart by sprite name.
        Assert.Equal(("Bench start", "Bench end"), (Sprite(still), Sprite(moved)));
        Assert.Empty(StandIn.Errors);
    }

    static string Sprite(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;
}
