/*
 * Counts crafted items that pass RequiredItemQuest's filters, and listens to OnAnyItemCrafted only
 * while the quest is active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Quest/Craft Item Type")]
public class CraftItemTypeQuest : RequiredItemQuest
{
    public override void ActivateQuest()
    {
        // Subscribes only when id is nonzero, and DeactivateQuest unsubscribes under the same
        // test.
        if (id != 0)
            CommonReferences.instance.OnAnyItemCrafted += CheckItem;
    }
    public override void DeactivateQuest()
    {
        if (id != 0)
            CommonReferences.instance.OnAnyItemCrafted -= CheckItem;
        ClearOnProgressQuest();
    }
}
