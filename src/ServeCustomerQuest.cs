/*
 * Counts items served to customers that pass RequiredItemQuest's filters, and listens to
 * OnAnyCustomerServeItem only while the quest is active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Quest/Serve Item Type")]
public class ServeCustomerQuest : RequiredItemQuest
{
    public override void ActivateQuest()
    {
        CommonReferences.instance.OnAnyCustomerServeItem += CheckItem;
    }
    public override void DeactivateQuest()
    {
        CommonReferences.instance.OnAnyCustomerServeItem -= CheckItem;
        ClearOnProgressQuest();
    }
}
