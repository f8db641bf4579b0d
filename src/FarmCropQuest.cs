/*
 * Advances its quest once for each harvested crop that matches. It subscribes to OnCropHarvested
 * on activation and removes the subscription on deactivation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Quest/Farm Crop")]
public class FarmCropQuest : Quest
{
    public Crop requiredCrop;

    public override void ActivateQuest()
    {
        CommonReferences.instance.OnCropHarvested += CheckCrop;
    }

    public override void DeactivateQuest()
    {
        CommonReferences.instance.OnCropHarvested -= CheckCrop;
        ClearOnProgressQuest();
    }

    void CheckCrop(Crop farmedCrop)
    {
        // A null requiredCrop lets any harvested crop count.
        if (requiredCrop == null || requiredCrop == farmedCrop)
        {
            ProgressQuest();
        }
    }
}
