/*
 * Shows a tooltip when a modifier slot is hovered, listing the slot's localised description and
 * each current modifier, and hides it when the hover ends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ExpModSlotUI : MonoBehaviour, IHoverable
{
    public int id;
    public ExpModIncrease[] modIncreaseButtons;
    /// <summary>
    /// Starts as an empty handler, so invoking it with no subscribers does nothing.
    /// </summary>
    public Action<float> OnModIncreased = e => { };
    [SerializeField]
    string info;
    public List<Modifier> currentMods = new List<Modifier>();

    public bool OnHover()
    {
        ItemTooltip.instance.Visible = true;
        TooltipInfo tooltipInfo;

        tooltipInfo.toolTipTitle = LocalisationSystem.instance.GetString(gameObject.name);

        string tooltipDescription = "";

        tooltipDescription += LocalisationSystem.instance.GetString(info) + "\n\n";
        foreach (Modifier modifier in currentMods)
        {

            // Each modifier adds its localised name and its value as a percent, so a mod of 0.125
            // shows as 12.5%.
            tooltipDescription += LocalisationSystem.instance.GetString(modifier.name) + ":\n" +
                modifier.mod.ToString("#.##%") + "\n";
        }
        tooltipInfo.mainBody = tooltipDescription;

        ItemTooltip.instance.FillTooltipInfo(tooltipInfo);

        return true;
    }

    public void OffHover()
    {
        ItemTooltip.instance.Visible = false;
    }
}
