/*
 * Food is an Item whose factories create and copy FoodInstance objects, so each food carries its
 * own custom name, modifiers and ingredients.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game/Item/Food")]
public class Food : Item
{
    public Vector3 heldScale = new Vector3(0.75f, 0.75f, 0f);
    public bool held;

    public override ItemInstance CreateItemInstance()
    {
        return new FoodInstance(this);
    }

    public override ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new FoodInstance((FoodInstance)itemInstance);
    }
}
