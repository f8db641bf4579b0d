/*
 * An Ingredient is an item that carries the modifiers it can contribute and its ingredient type;
 * its factories create and copy IngredientInstance objects.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game/Item/Ingredient")]
public class Ingredient : Item
{
    public IngredientModifier[] modifiers;
    public IngredientType ingredientType;

    public override ItemInstance CreateItemInstance()
    {
        return new IngredientInstance(this);
    }

    public override ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new IngredientInstance((IngredientInstance)itemInstance);
    }
}
