/*
 * Advances one step each time an important guest leaves willingly, with ProgressQuest wired
 * directly to that event while the quest is active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Quest/Important Customer")]
public class ImportantCustomerQuest : Quest
{
    public override void ActivateQuest()
    {
        CommonReferences.instance.OnImportantGuestLeaveWillingly += ProgressQuest;
    }

    public override void DeactivateQuest()
    {
        CommonReferences.instance.OnImportantGuestLeaveWillingly -= ProgressQuest;
        ClearOnProgressQuest();
    }
}
