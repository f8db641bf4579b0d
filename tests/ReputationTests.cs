/*
 * Raises reputation directly and checks what milestones change: the events raised, the unlock
 * rewards, the content locks, the saved list of unlocked content, the linked quests, and the
 * reward window shown afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Reputation milestones (issue 14, J11): rewards, content unlocks and the quests that wait on them.
/// </summary>
public class ReputationTests
{
    [Fact]
    public void PassingMilestonesUnlocksContentAndGivesRewards()
    {
        Play.Start(tutorials: false);
        var milestones = new List<int>();
        var rewards = new List<ReputationReward>();
        // Both lists record events in the order they fire, so the asserts below also check how
        // many there were and their order.
        TavernReputation.instance.OnTavernRepMilestoneChanged += milestones.Add;
        RepUnlocksManager.instance.OnRepUnlock += rewards.Add;
        ActiveQuest unlockQuest = QuestManager.instance.AddQuest(Assets.UnlockQuest);

        TavernReputation.instance.ChangeReputation(99);
        // 99 points are not enough for the first milestone.
        Assert.Empty(milestones);
        TavernReputation.instance.ChangeReputation(251);
        Play.Wait(0.1f);

        // The 350 points pass two milestones, but the event fires once, with the milestone finally
        // reached.
        Assert.Equal(new[] { 2 }, milestones);
        Assert.Equal((2, 0), (TavernReputation.instance.Milestone, TavernReputation.instance.ReputationExp));
        Assert.Equal(new[] { Assets.RepRandomOrders, Assets.RepStaff }, rewards);
        Assert.True(Scene.Locks[ContentLockID.CraftingRoom].unlocked);
        Assert.False(Scene.Locks[ContentLockID.RentingRooms].unlocked);
        // Unity's overloaded == reports a destroyed object as null, so the crafting room lock is
        // destroyed while its unlocked flag can still be read.
        Assert.True(Scene.Locks[ContentLockID.CraftingRoom] == null);
        Assert.False(Scene.Locks[ContentLockID.RentingRooms] == null);

        var save = new SaveData();
        save.SaveGame();
        // Only the crafting room is unlocked, so it is the only entry in the save's
        // unlockedContent list.
        Assert.Equal(new[] { ContentLockID.CraftingRoom }, StandIn.Get<ContentLockID[]>(save, "unlockedContent"));

        // the unlock quest completes and its linked milestone quest is met at once
        Assert.False(unlockQuest.active);
        Assert.Null(QuestManager.instance.GetActiveQuest(Assets.RepQuest));
        Assert.NotNull(QuestManager.instance.GetActiveQuest(Assets.HarvestQuest));
        // The 200 XP come from the quests completed by the milestone.
        Assert.Equal(200, TavernManager.instance.TavernXP);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void RewardWindowMarksTheNextMilestoneAndLossesKeepMilestones()
    {
        Play.Start(tutorials: false);
        TavernReputation.instance.ChangeReputation(350);
        TavernReputation.instance.ChangeReputation(-1000);
        // A loss greater than the points held leaves the milestone at 2 and the points at 0, never
        // below.
        Assert.Equal((2, 0), (TavernReputation.instance.Milestone, TavernReputation.instance.ReputationExp));

        QuestTests.Click(Scene.ToolbarButton.transform.position);
        RewardSlotUI[] slots = Scene.RepRewards.GetComponentsInChildren<RewardSlotUI>();
        Assert.Equal(new[] { 2, 3, 4, 5 }, slots.Select(s => s.RepNumber));
        // Only the slot for milestone 3, the next to reach, carries the current-milestone sprite.
        Assert.Equal(new[] { false, true, false, false }, slots.Select(s => s.GetComponent<SpriteRenderer>().sprite == StandIn.Get<Sprite>(s, "currentRepSprite")));
        for (int i = 0; i < 3; i++) QuestTests.Click(Scene.RepRewards.transform.Find("Content/Down").position);
        // Three presses of Down move the window by only one step, from 2–5 to 3–6.
        Assert.Equal(new[] { 3, 4, 5, 6 }, slots.Select(s => s.RepNumber));

        // Passing null only hovers the next reward, which shows its tooltip.
        QuestTests.Click(GameObject.Find("Next reward").transform.position, null);
        Assert.True(ItemTooltip.instance.Visible);
        Assert.Equal("Rooms", ItemTooltip.instance.GetComponentInChildren<TMPro.TextMeshPro>().text);
        Assert.Empty(StandIn.Errors);
    }
}
