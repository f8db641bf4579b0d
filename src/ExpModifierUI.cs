using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The experience upgrades window: each ExpModSlotUI raises TalentAdditions' modifiers through its
/// ExpModIncrease buttons, paid with tavern XP.
/// </summary>
public class ExpModifierUI : UISoloWindow
{
    private static ExpModifierUI _instance;

    public static ExpModifierUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ExpModifierUI>();
            }

            return _instance;
        }
    }

    public List<ExpModSlotUI> allExpModSlotUIs;

    protected override void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
        base.Awake();

        allExpModSlotUIs = content.GetComponentsInChildren<ExpModSlotUI>(true).ToList();

        // A slot lists its modifiers by name; they are swapped for the live TalentAdditions
        // modifiers, so an upgrade changes the values the game reads.
        TalentAdditions additions = TalentAdditions.instance;
        Modifier[] live = { additions.craftingSpeedModifier, additions.craftingYield, additions.farmingMultiplier, additions.haggleChance, additions.priceBuyModifier };
        foreach (ExpModSlotUI slot in allExpModSlotUIs)
        {
            slot.currentMods = slot.currentMods.Select(m => live.FirstOrDefault(l => l.name == m.name) ?? m).ToList();
        }
    }
}
