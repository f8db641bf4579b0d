/*
 * Hover target that shows the reward for the tavern's current reputation milestone in the shared
 * item tooltip, and hides the tooltip when the hover ends.
 */
using TMPro;
using UnityEngine;

public class NextReward : MonoBehaviour, IHoverable
{
    public bool OnHover()
    {
        TooltipInfo newInfo = new TooltipInfo();
        // The milestone value is used directly as the index into allReputationRewards.
        newInfo.toolTipTitle = RepUnlocksManager.instance.allReputationRewards[TavernReputation.instance.Milestone].GetTitle();
        newInfo.mainBody = RepUnlocksManager.instance.allReputationRewards[TavernReputation.instance.Milestone].GetDescription();

        ItemTooltip.instance.Visible = true;
        ItemTooltip.instance.FillTooltipInfo(newInfo);

        return true;
    }

    public void OffHover()
    {
        ItemTooltip.instance.Visible = false;
    }
}
