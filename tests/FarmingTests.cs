using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// J7: tilling, planting, growing and harvesting with the action-bar tools (keys 2 spade, 3 sickle,
/// 4 barley seed), and the well.
/// </summary>
public class FarmingTests
{
    static readonly Vector3 Tile = Host.Scene.FarmTile;

    static void Click(Vector3 at) => Play.Input($"move {at.x} {at.y}", "click");
    static int Count(Item item) => PlayerInventory.instance.ItemCount(item);
    static string Error => Object.FindObjectOfType<ErrorText>()?.textBox.text;
    static FertileSoil Soil => WorldGrid.GetTileComponentAtPosition<FertileSoil>(Tile);

    /// <summary>Selects a slot with its key and uses its tool on the farm tile; the swing ends.</summary>
    static void Use(string key)
    {
        Play.Input("key " + key);
        Click(Tile);
        Play.Wait(0.5f);
    }

    static void StartBesideTheFarm()
    {
        Play.Start(tutorials: false);
        Host.Scene.Player.transform.position = Tile + new Vector3(0, 0.5f);
    }

    [Fact]
    public void TillPlantGrowAndHarvest()
    {
        StartBesideTheFarm();
        int planted = 0;
        CommonReferences.instance.OnSeedPlanted += () => planted++;
        ActiveQuest quest = QuestManager.instance.AddQuest(Host.Assets.HarvestQuest);

        Play.Input("key 2");
        Click(Tile);
        Play.Wait(0.1f);                                                  // ToolStart: spade in hand, player held
        Assert.True(HeldTools.instance.spadeRight.activeSelf);
        Assert.Single(PlayerController.instance.movementBlockers);
        Assert.Null(Soil);
        Play.Wait(0.4f);                                                  // ToolHit tills, ToolEnd frees
        Assert.NotNull(Soil);
        Assert.False(HeldTools.instance.spadeRight.activeSelf);
        Assert.Empty(PlayerController.instance.movementBlockers);

        Use("4");
        Assert.Equal((1, 4), (planted, Count(Host.Assets.BarleySeed)));
        Growable crop = Soil.plantedGO.GetComponent<Growable>();

        Click(Host.Scene.BedPosition);
        Assert.Equal((1, false), (crop.CurrentGrowState, crop.grown));
        Use("3");                                                         // not ripe: nothing to harvest
        Assert.Equal(0, quest.currentAmount);
        Click(Host.Scene.BedPosition);
        Assert.True(crop.grown);

        Play.Input("key 3");
        Click(Tile);
        Click(Tile + new Vector3(0.5f, 0));                               // bare ground, mid-swing: the crop stays the target
        Play.Wait(0.5f);
        Assert.Equal(1, quest.currentAmount);
        Assert.True(Soil.plantedGO == null);                              // destroyed: the soil is free
        InputStandIn.PressKey("s");                                       // walk onto the harvest
        Play.Wait(0.3f);
        InputStandIn.ReleaseKey("s");
        Assert.Equal(3, Count(Host.Assets.Barley));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void UnknownSeedsAreRefusedAndTheSpadeClearsSoil()
    {
        StartBesideTheFarm();
        ActionBarInventory.instance.slots[7].AddItem(Host.Assets.HopSeed.CreateItemInstance());
        Use("2");
        Use("8");
        Assert.Equal("Tech not known", Error);
        Assert.Null(Soil.plantedGO);
        Assert.Equal(1, Count(Host.Assets.HopSeed));

        FarmingManager.instance.knownCrops.Add(Host.Assets.HopCrop);      // as the talent adds it
        Use("8");
        Assert.Equal(0, Count(Host.Assets.HopSeed));
        Use("2");
        Assert.Null(Soil);

        Host.Scene.Player.transform.position = Tile + new Vector3(0, 1);   // beyond the spade's reach
        Use("2");
        Assert.Null(Soil);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void WellSwapsAnEmptyBucketForWater()
    {
        Play.Start(tutorials: false);
        Vector3 well = Host.Scene.WellPosition;
        Click(well);
        Assert.Equal("Too far away", Error);
        Host.Scene.Player.transform.position = well + new Vector3(0, 1);

        Click(well);
        Assert.Equal((1, 1), (Count(Host.Assets.EmptyBucket), Count(Host.Assets.WaterBucket)));

        // every slot taken and the buckets stacked: the water has nowhere to go
        PlayerInventory.instance.RemoveItem(Host.Assets.WaterBucket);
        ActionBarInventory.instance.slots[4].AddItem(Host.Assets.EmptyBucket.CreateItemInstance());
        foreach (Slot slot in Inventory.instance.slots) slot.AddItem(Host.Assets.Chair.CreateItemInstance());
        foreach (Slot slot in ActionBarInventory.instance.slots) slot.AddItem(Host.Assets.Table.CreateItemInstance());
        Click(well);
        Assert.Equal("Inventory full", Error);
        Assert.Equal((2, 0), (Count(Host.Assets.EmptyBucket), Count(Host.Assets.WaterBucket)));

        while (PlayerInventory.instance.RemoveItem(Host.Assets.EmptyBucket)) { }
        Click(well);
        Assert.Equal("No empty bucket", Error);
        Assert.Empty(StandIn.Errors);
    }
}
