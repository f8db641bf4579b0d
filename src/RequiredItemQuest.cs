/*
 * Base class for quests that count items meeting a set of requirements. DoesItemMeetRequirements
 * applies each filter in turn and returns false on the first failure. A null or empty filter is
 * skipped, so a quest with no filters accepts any non-null item. Subclasses hook CheckItem to a
 * game event, and it advances the quest for each item that passes.
 */
using System.Linq;
using UnityEngine;

public class RequiredItemQuest : Quest
{
    public Item item;
    public Tag[] tags;
    public Ingredient[] ingredients;
    public IngredientType[] ingredientType;
    public IngredientModifier[] modifiers;

    public bool DoesItemMeetRequirements(ItemInstance itemInstance)
    {
        if (itemInstance == null)
        {
            return false;
        }
        //Tags
        if (tags != null && tags.Length > 0)
        {
            // The item's tags and the required tags are passed to Utils.CheckSubSet in that order.
            if (!Utils.CheckSubSet<Tag>(itemInstance.GetItem().tags, tags))
            {
                return false;
            }
        }
        //Item Types
        if(item != null && item != itemInstance.GetItem())
        {
            // A beer instance counts for a required keg when its kegSource item is that keg.
            // Without a kegSource the comparison is made against null and fails.
            if(item is Keg && itemInstance is BeerInstance && (Keg)item == ((BeerInstance)itemInstance).kegSource?.GetItem())//To make sure Beer in Keg counts
            {
                //Works !
            }else
            {
                return false;
            }
        }
        //Required Ingredients
        if (ingredients != null && ingredients.Length > 0)
        {
            if(!CheckIngredients(itemInstance))
            {
                return false;
            }
        }
        //Modifiers
        if (modifiers != null && modifiers.Length > 0)
        {
            if (!CheckModifiers(itemInstance))
            {
                return false;
            }
        }
        //Ingredient Types
        if (ingredientType != null && ingredientType.Length > 0)
        {
            if (!CheckIngredientTypes(itemInstance))
            {
                return false;
            }
        }
        //Check all of them
        return true;
    }

    /// <summary>
    /// Protected so that subclasses can subscribe it to their item events.
    /// </summary>
    protected void CheckItem(ItemInstance itemInstance)
    {
        if (DoesItemMeetRequirements(itemInstance))
        {
            ProgressQuest();
        }
    }

    bool CheckIngredients(ItemInstance itemInstance)
    {
        Ingredient[] ingredients = null;
        // Items that are not IModifiable pass a null array to CheckSubSet.
        if (itemInstance is IModifiable)
        {
            ingredients = ((IModifiable)itemInstance).Ingredients.ToArray();
        }
        return Utils.CheckSubSet<Ingredient>(ingredients, this.ingredients);
    }
    bool CheckModifiers(ItemInstance itemInstance)
    {
        IngredientModifier[] modifiers = null;
        if (itemInstance is IModifiable)
        {
            if (((IModifiable)itemInstance).Modifiers != null)
            {
                // Only the keys of the item's Modifiers collection are compared. A null collection
                // leaves the array null.
                modifiers = ((IModifiable)itemInstance).Modifiers.Keys.ToArray();
            }
        }
        return Utils.CheckSubSet<IngredientModifier>(modifiers, this.modifiers); 
    }

    bool CheckIngredientTypes(ItemInstance itemInstance)
    {
        IngredientType[] ingredientType = null;
        if (itemInstance is IModifiable)
        {
            // Compares the type of each ingredient the item holds, so two ingredients of one type
            // give that type twice.
            ingredientType = ((IModifiable)itemInstance).Ingredients.Select(x => x.ingredientType).ToArray();
        }
        return Utils.CheckSubSet<IngredientType>(ingredientType, this.ingredientType);
    }
}
