/*
 * Pages through reputation rewards in a fixed set of slots. Opening the panel starts the slots at
 * the current milestone. The arrows move the window by one and hide the tooltip.
 */
using System;
using UnityEngine;

public class RepRewardUI : MonoBehaviour
{
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private RewardSlotUI[] rewardSlots;
    private int scrollIndex;

    public void OpenUI()
    {
        content.SetActive(true);
        ScrollIndex = TavernReputation.instance.Milestone - 1;
    }

    public void CloseUI()
    {
        content.SetActive(false);
    }

    public void ScrollUpOptions()
    {
        ScrollIndex--;
        ItemTooltip.instance.Visible = false;
    }

    public void ScrollDownOptions()
    {
        ScrollIndex++;
        ItemTooltip.instance.Visible = false;
    }

    private void UpdateRewardSlots()
    {
        for (int i = 0; i < rewardSlots.Length; i++)
        {
            // Slot i shows milestone i + scrollIndex + 1, so an index of Milestone - 1 puts the
            // current milestone in the first slot.
            rewardSlots[i].RepNumber = i + scrollIndex + 1;
        }
    }

    private int ScrollIndex
    {
        get
        {
            return scrollIndex;
        }

        set
        {
            // With 10 milestones and 4 slots the index stays within 0 to 6, and the last slot then
            // shows 6 + 3 + 1 = 10.
            scrollIndex = value.LimitToRange(0, Math.Max(0, RepUnlocksManager.MaxMilstone - rewardSlots.Length));

            UpdateRewardSlots();
        }
    }
}
