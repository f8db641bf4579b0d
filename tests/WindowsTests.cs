/*
 * Covers window behaviour shared through SpriteUI: solo windows that replace one another, the
 * yes/no dialogue, short-lived error texts, hover tooltips, the mouse hint and cursor, wheel
 * scrolling, and text filled while a window is hidden. Abandon finds the Abandon button on the
 * quest entry showing a given quest. Its Single call fails if there are zero entries or several.
 * Click and Move come from StartTests. Each test starts without tutorials, so no pop-up blocks
 * input.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static StartTests;

/// <summary>
/// J16: windows, the yes/no dialogue, error texts and the hover widgets.
/// </summary>
public class WindowsTests
{
    [Fact]
    public void OpeningOneSoloWindowClosesTheOther()
    {
        Play.Start(tutorials: false);
        int opened = 0, closed = 0;
        Host.Scene.TalentUI.OnUIOpen += () => opened++;
        Host.Scene.TalentUI.OnUIClose += () => closed++;

        Play.Input("key i", "key t");
        Assert.True(Host.Scene.TalentUI.Open);
        Assert.Same(Host.Scene.TalentUI, SpriteUI.instance.CurrentSoloWindow);

        // C opens the calendar and closes the talents, giving one close. The open list keeps the
        // inventory first and then the calendar.
        Play.Input("key c");
        Assert.False(Host.Scene.TalentUI.Open);
        Assert.True(Host.Scene.CalendarUI.Open);
        Assert.Same(Host.Scene.CalendarUI, SpriteUI.instance.CurrentSoloWindow);
        Assert.Equal(new UIWindow[] { Host.Scene.InventoryUI, Host.Scene.CalendarUI }, SpriteUI.instance.currentOpenWindows);
        Assert.Equal((1, 1), (opened, closed));

        // C again closes the calendar and leaves no solo window.
        Play.Input("key c");
        Assert.Null(SpriteUI.instance.CurrentSoloWindow);
        Assert.True(Host.Scene.InventoryUI.Open);   // not a solo window: stays open
        Assert.Empty(StandIn.Errors);
    }

    static Transform Abandon(Quest quest)
        => Object.FindObjectsOfType<QuestItemUI>().Single(q => q.ActiveQuest.quest == quest).transform.Find("Abandon");

    [Fact]
    public void YesNoDialogueBlocksMovementRunsTheCallersHandlerAndResets()
    {
        Play.Start(tutorials: false);
        Play.Input("key q");
        Assert.Equal(2, QuestManager.instance.currentQuests.Count);
        YesNoDialogueUI dialogue = Host.Scene.YesNo;

        // Abandoning the porridge quest asks first. While the dialogue is open, D does not move
        // the player.
        Click(Abandon(Host.Assets.PorridgeQuest));
        Assert.True(dialogue.Open);
        Vector3 player = Host.Scene.Player.transform.position;
        Play.Input("key d");
        Assert.Equal(player, Host.Scene.Player.transform.position);

        // "No" keeps the quest, and the closed dialogue forgets the caller's handler
        Click(dialogue.noButton);
        // The dialogue is reopened by setting Open directly, with no caller. Yes then only closes
        // it and removes no quest, which shows that No dropped the earlier handler.
        dialogue.Open = true;
        Click(dialogue.yesButton);
        Assert.False(dialogue.Open);
        Assert.Equal(2, QuestManager.instance.currentQuests.Count);

        Click(Abandon(Host.Assets.PorridgeQuest));
        // This time Yes runs the abandon handler, so only ServeQuest remains. The dialogue leaves
        // no movement blocker behind, and D moves the player.
        Click(dialogue.yesButton);
        Assert.False(dialogue.Open);
        Assert.Same(Host.Assets.ServeQuest, QuestManager.instance.currentQuests.Single().quest);
        Assert.Empty(PlayerController.instance.movementBlockers);
        Play.Input("key d");
        Assert.NotEqual(player, Host.Scene.Player.transform.position);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnErrorTextAppearsReplacesTheLastAndGoesAway()
    {
        Play.Start(tutorials: false);
        Click(Host.Scene.CrafterPosition, "rclick");           // the player stands too far away
        ErrorText error = Object.FindObjectOfType<ErrorText>();
        Assert.Equal("Too far away", error.textBox.text);
        Assert.False(Host.Scene.CraftingUI.Open);

        // One second later a second error replaces the first. The old ErrorText is destroyed, so
        // it compares equal to null, and exactly one remains.
        Play.Wait(1);
        Play.Input("key q");
        Click(Abandon(Host.Assets.ServeQuest));                 // the first quest cannot be abandoned
        Assert.True(error == null);
        Assert.Equal("Cannot abandon", Object.FindObjectsOfType<ErrorText>().Single().textBox.text);
        Assert.False(Host.Scene.YesNo.Open);
        // After 2.1 more seconds no error text is left.
        Play.Wait(2.1f);
        Assert.Empty(Object.FindObjectsOfType<ErrorText>());
    }

    [Fact]
    public void HoverShowsTheTooltipMouseHintAndCursor()
    {
        Play.Start(tutorials: false);
        // StandIn.Get reads the named fields of the hint and cursor components so their state can
        // be checked.
        var hints = StandIn.Get<GameObject>(MouseContext.instance, "leftHint");
        var cursor = StandIn.Get<SpriteRenderer>(CursorManager.instance, "cursorRenderer");
        GameObject help = Host.Scene.TavernUI.transform.Find("Help").gameObject;
        Assert.False(help.activeSelf);                          // EnableTimer shows it a little later

        // Hovering over the toolbar button shows the Reputation tooltip.
        Play.Input(Move(Host.Scene.ToolbarButton.transform.position));
        Assert.True(ItemTooltip.instance.Visible);
        Assert.Equal("Reputation", StandIn.Get<TMPro.TextMeshPro>(ItemTooltip.instance, "titleText").text);

        // Over the well the tooltip hides, the left mouse hint reads Collect water and the cursor
        // is Mouse. Moving to (0, -5) clears the hint and restores Pointer.
        Play.Input(Move(Host.Scene.WellPosition));
        Assert.False(ItemTooltip.instance.Visible);
        Assert.True(hints.activeSelf);
        Assert.Equal("Collect water", StandIn.Get<TMPro.TextMeshPro>(MouseContext.instance, "leftText").text);
        Assert.Equal("Mouse", cursor.sprite.name);

        Play.Input("move 0 -5");
        Assert.False(hints.activeSelf);
        Assert.Equal("Pointer", cursor.sprite.name);

        DoWork work = Host.Scene.Crafter.GetComponent<DoWork>();
        work.StartWork(4);
        // Two of four units of work done selects the sprite named Progress circle2.
        work.AddWorkDone(2);
        Assert.Equal("Progress circle2", StandIn.Get<SpriteRenderer>(work.GetComponentInChildren<ProgressCircle>(), "spriteRenderer").sprite.name);
        Play.Wait(2);
        Assert.True(help.activeSelf);
    }

    [Fact]
    public void TheWheelScrollsTheListUnderTheMouse()
    {
        Play.Start(tutorials: false);
        // Key 1 selects the first action bar slot and P opens the order window, so the wheel has
        // two possible targets.
        Play.Input("key 1", "key p");
        var top = StandIn.Get<OrderElementUI[]>(Host.Scene.OrderUI, "catalogueElements")[0].itemName;
        string first = top.text;
        // The wheel over the catalogue scrolls the list, bringing Barley seed to the top, and
        // leaves the action bar selection as it was. Scrolling back by 2 restores the first entry.
        Play.Input(Move(top.transform.position), "wheel -2");
        Assert.Equal("Barley seed", top.text);
        Assert.Same(Host.Scene.ActionBar.slots[0], Host.Scene.ActionBar.GetSelectedSlot());   // the action bar keeps its selection
        Play.Input("wheel 2");
        Assert.Equal(first, top.text);
    }

    [Fact]
    public void AWindowThatOpensPrintsTheTextsFilledWhileItWasHidden()
    {
        Play.Start(tutorials: false);
        // The event is added before the calendar opens, at 2 × MIN_IN_DAY minutes, which is day
        // index 2 and is shown as Day 3. Its texts are printed once the window opens.
        TavernEventManager.instance.AddEvent(new TavernEvent(EventType.ImportantGuest, GameDate.MinToGameDate(2 * GameDate.MIN_IN_DAY), "Important guest"));
        var log = new List<string>();
        StandIn.Output = log.Add;
        Play.Input("key c");
        Assert.Contains("[text] Season: Spring, Year 1", log);
        Assert.Contains("[text] Day 3: 3\nImportant guest", log);
    }
}
