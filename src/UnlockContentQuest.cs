/*
 * Advances its quest when one specific content lock is unlocked, listening to OnUnlocked only
 * while the quest is active.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game/Quest/Unlock Content")]
public class UnlockContentQuest : Quest
{
    public ContentLockID contentLockID;

    public override void ActivateQuest()
    {
        CommonReferences.instance.OnUnlocked += CheckUnlock;
    }
    public override void DeactivateQuest()
    {
        CommonReferences.instance.OnUnlocked -= CheckUnlock;
        ClearOnProgressQuest();
    }

    void CheckUnlock(ContentLockID unlockedID)
    {
        // Only the unlock whose id equals contentLockID counts, and other unlocks are ignored.
        if (contentLockID == unlockedID)
        {
            ProgressQuest();
        }
    }
}
