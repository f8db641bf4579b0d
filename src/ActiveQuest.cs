/*
 * Tracks the progress of one Quest asset at run time. The constructor hooks ProgressQuest to the
 * asset's OnProgressQuest. Each call to ProgressQuest counts one step and fires OnQuestProgress,
 * and reaching the required amount runs CompleteQuest. Completion removes the asset's listeners,
 * grants XP and items, notifies listeners and CommonReferences, plays a sound and adds any linked
 * quests to QuestManager. The active flag stops further progress and turns DeactivateQuest into a
 * no-op after the first teardown.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ActiveQuest
{
    public Quest quest;
    public bool active { get; private set; }
    public int currentAmount { get; private set; }

    /// <summary>
    /// Both callbacks start as empty lambdas, so Invoke can be called without a null check.
    /// </summary>
    public Action<ActiveQuest> OnQuestComplete = (a) => { };
    public Action<ActiveQuest> OnQuestProgress = (a) => { };

    public ActiveQuest(Quest quest)
    {
        this.quest = quest;
        quest.OnProgressQuest += ProgressQuest;
        active = true;
    }

    public void ProgressQuest()
    {
        if (!active)
        {
            return;
        }

        currentAmount++;
        OnQuestProgress.Invoke(this);
        // Uses >=, so a quest with requiredAmount 3 completes on the third call. Once
        // CompleteQuest clears active, later calls return early.
        if (currentAmount >= quest.requiredAmount)
        {
            CompleteQuest();
        }
    }

    public void LoadQuestProgress(int progress)
    {
        // Restores saved progress without checking completion or the active flag. A loaded value
        // at or above requiredAmount only completes on the next ProgressQuest call.
        currentAmount = progress;
        OnQuestProgress.Invoke(this);
    }

    public void CompleteQuest()
    {
        quest.DeactivateQuest();
        quest.OnProgressQuest -= ProgressQuest;
        GiveRewards();
        // These listeners run before active is cleared, so they still see active as true.
        OnQuestComplete.Invoke(this);
        CommonReferences.instance.OnAnyQuestComplete(this);
        active = false;
        Sound.instance.PlayOneShot(Sound.instance.questComplete.RandomArray());

        //Next Quests
        if(quest.linkedQuests != null)
        {
            for (int i = 0; i < quest.linkedQuests.Length; i++)
            {
                // Null entries in linkedQuests are skipped.
                if (quest.linkedQuests[i] != null)
                {
                    QuestManager.instance.AddQuest(quest.linkedQuests[i]);
                }
            }
        }
    }

    public void DeactivateQuest()
    {
        if (!active)
        {
            return;
        }
        active = false;
        quest.DeactivateQuest();
        quest.OnProgressQuest -= ProgressQuest;
    }

    public void GiveRewards()
    {
        TavernManager.instance.TavernXP += quest.reward.exp;
        if (quest.reward.itemsReward != null)
        {
            foreach (ItemAmount itemReward in quest.reward.itemsReward)
            {
                // Each unit creates a separate item instance, and an amount of zero or less adds
                // nothing.
                for (int i = 0; i < itemReward.amount; i++)
                {
                    PlayerInventory.instance.AddItemInstanceActionBar(itemReward.item.CreateItemInstance());
                }
            }
        }
    }

    public QuestTooltipInfo CreateTooltipInfo()
    {
        // The tooltip always has three reward slots, and GetRewardAmount fills the missing ones.
        return new QuestTooltipInfo()
        {
            questName = quest.GetName(),
            questDescription = quest.GetDescription(),
            xpReward = quest.reward.exp,
            itemRewards = new ItemInstanceAmount[]
            {
                GetRewardAmount(quest.reward, 0),
                GetRewardAmount(quest.reward, 1),
                GetRewardAmount(quest.reward, 2)
            }

        };
    }

    ItemInstanceAmount GetRewardAmount(Reward reward, int index)
    {
        // Returns an empty (null, 0) slot when there is no reward list, when the index is past its
        // end, or when the entry has no item. For example, with two rewards, index 2 gives (null,
        // 0).
        if (reward.itemsReward != null && reward.itemsReward.Length >= index + 1 && reward.itemsReward[index].item != null)
        {
            return new ItemInstanceAmount(reward.itemsReward[index].item.CreateItemInstance(), reward.itemsReward[index].amount);
        }
        else
        {
            return new ItemInstanceAmount(null, 0);
        }
    }

    public string GetQuestProgressString()
    {
        return $"{currentAmount}/{quest.requiredAmount}";
    }

    ~ActiveQuest()
    {
        DeactivateQuest();
    }
}
