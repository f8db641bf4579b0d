using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What talents and experience upgrades have added to the game: the talent recipes that are known
/// and the modifiers read by crafting, farming, haggling and ordering.
/// </summary>
public class TalentAdditions : MonoBehaviour
{
    private static TalentAdditions _instance;

    public static TalentAdditions instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TalentAdditions>();
            }

            return _instance;
        }
    }

    public HashSet<Recipe> knownRecipes = new HashSet<Recipe>();

    // Crafting time is divided by this, so a higher value crafts faster.
    public Modifier craftingSpeedModifier = new Modifier("Crafting speed", 1f, true);
    // Output amounts are multiplied by this.
    public Modifier craftingYield = new Modifier("Crafting yield", 1f, true);
    // Harvested amounts are multiplied by this.
    public Modifier farmingMultiplier = new Modifier("Farming yield", 1f, true);
    // Chance that haggling over a room's price succeeds.
    public Modifier haggleChance = new Modifier("Haggle chance", 0.5f, true);
    // Order prices are multiplied by this, so upgrades lower it.
    public Modifier priceBuyModifier = new Modifier("Buy price", 1f, false);

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }
}
