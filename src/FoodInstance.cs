/*
 * FoodInstance holds the state of one food item: an optional custom name, a map from modifiers to
 * the ingredients that gave them, and an ingredient set, any of which may be null. Tooltips use
 * the custom name as the title and append the modifier list in green. Equality and hashing combine
 * the base item check with the ingredient set and the custom name; Modifiers play no part in
 * either.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FoodInstance : ItemInstance, IModifiable
{
    public string CustomName { get; set; }
    public Dictionary<IngredientModifier, List<Ingredient>> Modifiers { get; set; }
    public HashSet<Ingredient> Ingredients { get; set; }

    public FoodInstance(Food food) : base(food)
    {
        item = food;
    }

    /// <summary>
    /// The dictionary and set are new objects, so adding or removing entries on the copy leaves the
    /// original alone, but the ingredient lists inside Modifiers are shared by both.
    /// </summary>
    public FoodInstance(FoodInstance foodInstance) : base(foodInstance)
    {
        if (foodInstance.Modifiers != null)
        {
            Modifiers = new Dictionary<IngredientModifier, List<Ingredient>>(foodInstance.Modifiers);
        }

        if (foodInstance.Ingredients != null)
        {
            Ingredients = new HashSet<Ingredient>(foodInstance.Ingredients);
        }

        if (!string.IsNullOrEmpty(foodInstance.CustomName))
        {
            CustomName = string.Copy(foodInstance.CustomName);
        }
    }

    public Food GetItem()
    {
        return (Food)item;
    }

    public override TooltipInfo GetTooltipInfo()
    {
        var info = base.GetTooltipInfo();
        info.toolTipTitle = GetCustomNameString();
        info.mainBody += CreateModifierString();
        return info;
    }

    public string GetCustomNameString()
    {
        if (!string.IsNullOrEmpty(CustomName))
        {
            // For example, custom name "Stew" on an item named "Bread" gives "Stew (Bread)".
            return CustomName + " (" + item.GetName() + ")";
        }
        else
        {
            return item.GetName();
        }
    }

    public string CreateModifierString()
    {
        // Returning early keeps empty colour tags out of the tooltip.
        if (Modifiers == null || !Modifiers.Any())
        {
            return "";
        }

        string str = "";

        str += "<color=#08930A>";

        foreach (var modifier in Modifiers)
        {
            str += "\n" + LocalisationSystem.instance.GetString(modifier.Key.ToString()) + " (";

            foreach (var ingredient in modifier.Value)
            {
                str += ingredient.GetName() + ", ";
            }

            // Drops the trailing ", " and closes the bracket, so ingredients Carrot and Leek give
            // "(Carrot, Leek)" after the localised modifier key.
            str = str.Substring(0, str.Length - 2) + ")";
        }

        str += "</color>";

        return str;
    }

    public override bool Equals(object other)
    {
        if (other != null)
        {
            if (other is FoodInstance food)
            {
                if (this == food)
                {
                    return true;
                }
                else
                {
                    if (!base.Equals(food))
                    {
                        return false;
                    }

                    // missing or empty ingredients on both sides count as the same
                    if (!((Ingredients == null || Ingredients.Count == 0) ? (food.Ingredients == null || food.Ingredients.Count == 0) : 
                                HashSet<Ingredient>.CreateSetComparer().Equals(Ingredients, food.Ingredients)))
                    {
                        return false;
                    }

                    if (!Utils.Compare(CustomName, food.CustomName))
                    {
                        return false;
                    }

                    return true;
                }
            }
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Ingredient hashes are XORed, so set order does not matter, and null or empty sets both
        // give 0, as Equals treats them alike; for example, base 5 and an ingredient XOR of 12
        // give 5 * 31 + 12 = 167.
        int hash = base.GetHashCode();

        int ingredientsHash = 0;
        if (Ingredients != null)
        {
            foreach (var ingredient in Ingredients)
            {
                ingredientsHash ^= ingredient.GetHashCode();
            }
        }

        hash = hash * 31 + ingredientsHash;

        if (!string.IsNullOrEmpty(CustomName))
        {
            hash = hash * 31 + CustomName.GetHashCode();
        }

        return hash;
    }
}
