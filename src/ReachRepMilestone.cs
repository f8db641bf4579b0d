/*
 * Advances its quest when tavern reputation sits at one exact milestone, listening to milestone
 * changes only while the quest is active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Quest/Reach Rep Milestone")]
public class ReachRepMilestone : Quest
{
    public int requiredRepMilestone;

    public override void ActivateQuest()
    {
        TavernReputation.instance.OnTavernRepMilestoneChanged += CheckRep; ;
        // Checking the current milestone right after subscribing lets an already reached milestone
        // count at once.
        CheckRep(TavernReputation.instance.Milestone);
    }

    public override void DeactivateQuest()
    {
        TavernReputation.instance.OnTavernRepMilestoneChanged -= CheckRep;
        ClearOnProgressQuest();
    }

    void CheckRep(int rep)
    {
        // Needs exact equality: with requiredRepMilestone 2, a current milestone of 3 does not
        // progress.
        if (rep == requiredRepMilestone)
        {
            ProgressQuest();
        }
    }
}
