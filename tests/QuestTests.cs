/*
 * Gives, progresses, completes and abandons quests through the real scene and its windows. The two
 * Click overloads move the mouse to a component or a point and then click, right-click, or, with
 * null, only hover. Each test checks the quest lists, tooltips, XP and inventory that result.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests (issue 13, J10): given, progressed by their game event, completed with rewards, abandoned.
/// </summary>
public class QuestTests
{
    /// <summary>
    /// Forwards to the overload below with the default "click".
    /// </summary>
    static void Click(Component target) => Click(target.transform.position);

    /// <summary>Moves the mouse to a world position, then "click", "rclick" or no click.</summary>
    internal static void Click(Vector3 at, string click = "click")
    {
        // Invariant formatting keeps a period as the decimal separator in the move command.
        Play.Input(System.FormattableString.Invariant($"move {at.x} {at.y}"));
        if (click != null) Play.Input(click);
    }

    [Fact]
    public void CraftQuestCompletesWithRewardsAndAddsItsLinkedQuest()
    {
        Play.Start(tutorials: false);
        ActiveQuest malt = QuestManager.instance.AddQuest(Assets.MaltQuest);
        // The two barley are the ingredients the malt recipe takes from the action bar.
        for (int i = 0; i < 2; i++) PlayerInventory.instance.AddItemInstanceActionBar(Assets.Barley.CreateItemInstance());
        Scene.Player.transform.position = Scene.CrafterPosition + Vector3.down;

        Click(Scene.CrafterPosition, "rclick");
        Assert.True(Scene.CraftingUI.Open);
        Click(Scene.CraftingUI.GetComponentsInChildren<SlotUIRecipe>()[0]);
        Assert.Equal(Assets.MaltRecipe, Scene.Crafter.currentCrafting);
        // Progress stays 0/1 while the malt is still brewing. Only collecting it counts.
        Assert.Equal("0/1", malt.GetQuestProgressString());
        // At 20 times speed, 6.1 game seconds of Wait let the crafting finish. The scale is set
        // back to 1 so later frames run at normal speed.
        Time.timeScale = 20;
        Play.Wait(6.1f);
        Time.timeScale = 1;
        Play.Input("key escape");
        // Escape closes the crafting window so that this click collects the finished malt from the
        // crafter.
        Click(Scene.CrafterPosition);

        Assert.False(malt.active);
        Assert.Equal(50, TavernManager.instance.TavernXP);
        Assert.Equal(2, PlayerInventory.instance.ItemCount(Assets.Barley));
        // Completing the malt quest adds its linked brew quest and removes the malt quest from the
        // current list.
        Assert.Contains(QuestManager.instance.currentQuests, q => q.quest == Assets.BrewQuest);
        Assert.DoesNotContain(QuestManager.instance.currentQuests, q => q.quest == Assets.MaltQuest);
        Assert.Contains(malt, QuestTooltip.instance.awaitingCompleteList);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void QuestLogShowsProgressAndAbandonsOnlyAbandonableQuests()
    {
        Play.Start(tutorials: false);
        Play.Input("key q");
        QuestItemUI[] items = Scene.QuestLog.GetComponentsInChildren<QuestItemUI>();
        // Serve and porridge are the only quests in the log, in that order.
        Assert.Equal(new[] { Assets.ServeQuest, Assets.PorridgeQuest }, items.Select(i => i.ActiveQuest.quest));
        Assert.Equal("0/3", items[0].GetComponentsInChildren<TMPro.TextMeshPro>().Last().text);

        // Passing null only moves the mouse, so the tooltip appears on hover.
        Click(items[1].transform.position, null);
        Assert.True(QuestTooltip.instance.TooltipVisible);

        Click(items[0].GetComponentInChildren<SpriteButton>());
        // The serve quest cannot be abandoned. Its button shows an error and no confirmation box
        // opens.
        Assert.Equal("Cannot abandon", Object.FindObjectOfType<ErrorText>().textBox.text);
        Assert.False(Scene.YesNo.Open);

        Click(items[1].GetComponentInChildren<SpriteButton>());
        Assert.True(Scene.YesNo.Open);
        Assert.Equal("Abandon quest?", Scene.YesNo.boxText.text);
        Click(Scene.YesNo.yesButton);
        Assert.Equal(new[] { Assets.ServeQuest }, QuestManager.instance.currentQuests.Select(q => q.quest));
        Assert.Single(Scene.QuestLog.GetComponentsInChildren<QuestItemUI>());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void RandomOrdersComeWithTheMilestoneAndAreDeliveredNotQueued()
    {
        Play.Start(tutorials: false);
        Play.Input("key j");
        // The random order button exists only after a milestone. The reputation added next reaches
        // it.
        Assert.True(OrderQuestUI.instance.GetComponentInChildren<SpriteButton>() == null);
        TavernReputation.instance.ChangeReputation(100);
        Click(OrderQuestUI.instance.GetComponentInChildren<SpriteButton>());

        ActiveQuest order = QuestManager.instance.currentQuests.Last();
        RequiredItemQuest quest = (RequiredItemQuest)order.quest;
        // A random order has id 0 and rewards 10 XP per required item.
        Assert.Equal((0, quest.requiredAmount * 10), (quest.id, quest.reward.exp));
        // The log holds two entries once the order is added.
        Assert.Equal(2, Scene.QuestLog.GetComponentsInChildren<QuestItemUI>(true).Length);

        Play.Input("key k");
        SpriteButton deliver = CompleteOrderQuestUI.instance.transform.Find("Content/Deliver 1").GetComponent<SpriteButton>();
        Click(deliver);
        Assert.Equal("No items for this order", Object.FindObjectOfType<ErrorText>().textBox.text);
        // One item more than needed is added, so delivery can be seen to take exactly
        // requiredAmount.
        for (int i = 0; i <= quest.requiredAmount; i++) PlayerInventory.instance.AddItemInstanceActionBar(quest.item.CreateItemInstance());
        Click(deliver);

        Assert.False(order.active);
        Assert.Equal(1, PlayerInventory.instance.ItemCount(quest.item));
        Assert.Equal(quest.reward.exp, TavernManager.instance.TavernXP);
        // The order is completed on delivery and never waits in the tooltip's awaiting list.
        Assert.Empty(QuestTooltip.instance.awaitingCompleteList);
        Assert.Empty(StandIn.Errors);
    }
}
