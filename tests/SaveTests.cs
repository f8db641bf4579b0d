/*
 * Saves the game through the save window and loads it back, checking that the saved state returns
 * and later changes are gone. Change applies one set of changes to money, inventory, a table,
 * reputation, a quest and the time of day. It is called once before a save and once after, so the
 * load can be seen to restore the first set. Files lists the save files on disk. Quest9 and Table
 * find the quest and the table the asserts read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using a = Host.Assets;
using S = Host.Scene;

// Save and load (issue 16).
public class SaveTests
{
    /// <summary>
    /// Invariant formatting keeps a period as the decimal separator in the move command.
    /// </summary>
    public static void Click(Transform t, string button = "click") => Play.Input(System.FormattableString.Invariant($"move {t.position.x} {t.position.y}"), button);
    static void Click(Component window, string path) => Click(window.transform.Find("Content/" + path));
    /// <summary>
    /// Every save file starts with "save_", so this returns every save on disk.
    /// </summary>
    static string[] Files() => Directory.GetFiles(Application.persistentDataPath, "save_*");
    /// <summary>
    /// Single throws unless exactly one current quest has id 9.
    /// </summary>
    static ActiveQuest Quest9() => QuestManager.instance.currentQuests.Single(q => q.quest.id == 9);
    /// <summary>
    /// Single throws unless exactly one table stands at the origin.
    /// </summary>
    static Table Table() => Object.FindObjectsOfType<Table>().Single(t => t.transform.position == Vector3.zero);

    static void Change(int copper, int barley, float dirt, int rep, int hour)
    {
        Money.instance.balance.AddPrice(new Price(0, 0, copper));
        Inventory.instance.slots[0].AddItems(a.Barley.CreateItemInstance(), barley);
        // The dirt is added to the table at the origin, the one the asserts read back.
        Table().AddDirtiness(dirt);
        TavernReputation.instance.ChangeReputation(rep);
        Quest9().ProgressQuest();
        WorldTime.instance.SkipToHour(hour);
    }

    [Fact]
    public void TheSaveWindowWritesTheGameAndLoadingTheFileStartsItInAFreshScene()
    {
        Play.Start(tutorials: false);
        int money = Money.instance.balance.ToCopper();
        QuestManager.instance.AddQuest(a.UnlockQuest);   // "The crafting room", still to do at milestone 0
        Change(25, 3, 150, 30, 14);
        Play.Input("key escape");
        Click(S.PauseMenu, "Save game");
        Click(S.SaveUI, "New save");
        // A later test gives the same name with 2 in place of the first 1 after moving to the next
        // day.
        Assert.Equal("save_Innkeeper_Tavern_1_1_1", Path.GetFileName(Files().Single()));
        Click(S.SaveUI, "Close");

        // 30 points from the first change plus 100 reach milestone 1.
        Change(40, 5, 600, 100, 21);   // milestone 1 unlocks the crafting room and completes its quest
        Host.Program.Frames(1);
        Assert.True(S.Locks[ContentLockID.CraftingRoom] == null);
        // Logs held on the mouse must be gone after the load.
        MouseSlot.instance.slot.AddItems(a.Log.CreateItemInstance(), 10);
        Click(S.PauseMenu, "Load game");
        Click(S.SaveUI.GetComponentInChildren<SaveSlotUI>().transform);
        Host.Program.Frames(2);
        // Every value is the one from the first change, so nothing from the second change survived
        // the load.
        Assert.Equal((money + 25, 3), (Money.instance.balance.ToCopper(), Inventory.instance.slots[0].Stack));
        Assert.Equal((150f, TableDirtLevel.Messy), (Table().Dirtiness, Table().TableDirtLevel));
        Assert.Equal((0, 30), (TavernReputation.instance.Milestone, TavernReputation.instance.ReputationExp));
        Assert.Equal((1, 3), (Quest9().currentAmount, QuestManager.instance.currentQuests.Count));
        Assert.Equal((14, 0), (WorldTime.instance.CurrentGameDate.hour, WorldTime.instance.CurrentGameDate.minute));
        Assert.True(MouseSlot.instance.slot.IsSlotEmpty());
        // The lock is a live object again, so the crafting room's unlock was not carried past the
        // save.
        Assert.True(S.Locks[ContentLockID.CraftingRoom] != null);   // locked again

        TavernReputation.instance.ChangeReputation(100);
        // After the load, a new milestone again adds its quests to the three already held.
        Assert.Equal(new[] { 9, 11, 14, 15 }, QuestManager.instance.currentQuests.Select(q => q.quest.id).OrderBy(id => id));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void EverySectionRoundTripsIntoAFreshGame()
    {
        Play.Start(tutorials: false);
        CommonReferences c = CommonReferences.instance;
        S.Crafter.LoadCrafting(a.PorridgeRecipe, null, null, "Mush", WorldTime.instance.CurrentGameDate.ToMinutes());
        Object.FindObjectOfType<Fireplace>().fuelSlot.AddItems(a.Log.CreateItemInstance(), 2);
        S.RoomBed.BedMade = false;
        DroppedItem.SpawnDroppedItem(new Vector3(-3, 2), a.Oats, 4, Vector3.zero);
        Object.Instantiate(c.dirtPrefab, new Vector3(-2, 1), Quaternion.identity);
        FertileSoil soil = Object.Instantiate(c.tilledEarthPrefab, S.FarmTile, Quaternion.identity);
        soil.plantedGO = Object.Instantiate(c.cropPrefab, soil.transform);
        soil.plantedGO.GetComponent<CropSetter>().Crop = a.BarleyCrop;
        TavernEventManager.instance.AddEvent(new TavernEvent(EventType.ImportantGuest, GameDate.MinToGameDate(3 * GameDate.MIN_IN_DAY), "Guest"));
        QuestManager.instance.AddQuest(RandomOrderQuest.instance.CreateQuest(RandomOrderQuest.instance.CreateRandomQuestInfo()));
        S.Room.SetCustomerInRoom(new SaveData.CharacterSave { name = "Bob" });
        c.catNPC.relationshipSystem.Relationship = 0.4f;
        TalentUI.instance.talentsLearntID.Add(a.Brewing.id);
        ExpModifierUI.instance.allExpModSlotUIs[0].modIncreaseButtons[0].UpdateLearnt();
        S.Player.GetComponent<CharacterCreator>().hair.color = Color.red;
        S.Locks[ContentLockID.Farming].LoadUnlocked();
        // Two frames let the scene settle before the save is written.
        Host.Program.Frames(2);
        SaveUI.instance.NewSave();
        string file = Files().Single(), saved = File.ReadAllText(file);
        // The crafting label is written as a JSON string into the file.
        Assert.Contains("\"Mush\"", saved);

        SaveUI.instance.Load(Path.GetFileName(file));   // into a fresh scene
        Host.Program.Frames(3);
        SaveUI.instance.NewSave();
        // Saving the loaded game must give a byte-for-byte equal file, so a section that is lost
        // or changed on the way fails the test.
        Assert.Equal(saved, File.ReadAllText(Files().Single()));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void OverridingReplacesTheFileTheCrossDeletesItAndABadFileIsRefused()
    {
        Play.Start(tutorials: false);
        SaveUI save = S.SaveUI;
        save.OpenForSaving();
        Click(save, "New save");
        WorldTime.instance.SkipToHour(8);   // the next day
        // Clicking the existing slot overwrites it, so one file remains and its name takes the new
        // day.
        Click(save.GetComponentInChildren<SaveSlotUI>().transform);
        Assert.Equal("save_Innkeeper_Tavern_2_1_1", Path.GetFileName(Files().Single()));
        Click(save.GetComponentInChildren<SaveSlotUI>().transform.Find("Cross"));
        Assert.Empty(Files());
        Assert.Null(save.GetComponentInChildren<SaveSlotUI>());

        // The file has a save's name but cannot be parsed. The second name in the loop has no file
        // at all.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "save_A_B_1_1_1"), "{ not a save");
        int money = Money.instance.balance.ToCopper(), minute = WorldTime.instance.CurrentGameDate.minute;
        foreach (string name in new[] { "save_A_B_1_1_1", "save_gone_B_1_1_1" })
        {
            save.Load(name);
            Assert.Equal("Could not load save", StandIn.Get<ErrorText>(SpriteUI.instance, "currentErrorText").textBox.text);
            // After a failed load the game keeps running, so time moves on while the balance stays
            // the same.
            Play.Wait(1);   // the game runs on
        }
        Assert.Equal(money, Money.instance.balance.ToCopper());
        Assert.NotEqual(minute, WorldTime.instance.CurrentGameDate.minute);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ALoadRaisesAMilestoneOnlyWhenItDiffers()
    {
        Play.Start();
        Play.Input("key space");
        // The popup counts as raised whether it is still queued or already shown in the tutorial
        // box.
        static bool MilestonePopUp() => TutorialManager.instance.popUpQueue.Contains(TutorialPopUps.repMilestonePopUp)
            || StandIn.Get<TMPro.TextMeshPro>(TutorialManager.instance, "tutorialBoxText").text.Contains("reputation milestone");
        SaveUI.instance.NewSave();
        SaveUI.instance.Load(Path.GetFileName(Files().Single()));
        Host.Program.Frames(3);
        // The loaded milestone equals the current one, so no popup is raised.
        Assert.False(MilestonePopUp());

        TavernReputation.instance.ChangeReputation(100);
        SaveUI.instance.NewSave();
        string file = Files().Single();
        SaveUI.instance.Load(Path.GetFileName(file));
        Host.Program.Frames(3);
        Assert.Equal(1, TavernReputation.instance.Milestone);
        // The crafting room is unlocked again after the load.
        Assert.True(S.Locks[ContentLockID.CraftingRoom] == null);
        Assert.Empty(StandIn.Errors);
    }
}
