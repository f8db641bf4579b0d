/*
 * Sickle harvests the Harvestable on the tile under the mouse, using the same start, hit and end
 * animator events as the mop. Action snaps the mouse to a tile centre and caches the Harvestable
 * found there; if the tile is in reach and holds one, it starts the swing. The hit handler
 * harvests the cached target, first raising OnCropHarvested when the target carries a CropSetter.
 * The end handler hides the sickle, unblocks movement and clears isActioning.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game/Item/Tool/Sickle")]
public class Sickle : Tool, IActionable
{
    private Vector3 tilePosition;
    /// <summary>
    /// Cached in Action and read later in SickleAction at the hit frame.
    /// </summary>
    private Harvestable harvestable;
    private bool isActioning;

    public bool Action()
    {
        // One swing at a time: a click during a swing keeps the cached target for the hit frame.
        if (isActioning) return false;
        tilePosition = WorldGrid.GetTileCentrePosition(CommonReferences.instance.mouseWorldPosition);
        harvestable = GetHarvestObjectAtPosition(tilePosition)?.GetComponent<Harvestable>();
       
        // IsValidDistance comes from Tool, since Sickle does not override it.
        if (IsValidDistance(tilePosition) && harvestable != null)
        {
            PlayerController.instance.characterAnimation.ToolRight();

            isActioning = true;

            PlayerController.instance.characterAnimation.characterAnimator.OnToolStart += SickleStart;
            PlayerController.instance.characterAnimation.characterAnimator.OnToolHit += SickleAction;
            PlayerController.instance.characterAnimation.characterAnimator.OnToolEnd += SickleEnd;

            PlayerController.instance.characterAnimation.LookAt(CommonReferences.instance.mouseWorldPosition);

            return true;
        }

        return false;
    }

    void SickleStart()
    {
        HeldTools.instance.sickle.SetActive(true);
        PlayerController.instance.movementBlockers.Add(this);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolStart -= SickleStart;
    }

    void SickleAction()
    {
        // Only crops raise OnCropHarvested; other harvestables go straight to Harvest.
        CropSetter cropSetter = harvestable.GetComponent<CropSetter>();
        if (cropSetter != null)
        {
            CommonReferences.instance.OnCropHarvested(cropSetter.Crop);
        }

        harvestable.Harvest();
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so the index runs
        // from 0 to Length - 1.
        Sound.instance.PlayOneShotRandomPitch(Sound.instance.hoe[Random.Range(0, Sound.instance.hoe.Length)]);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolHit -= SickleAction;
    }

    void SickleEnd()
    {
        HeldTools.instance.sickle.SetActive(false);
        PlayerController.instance.movementBlockers.Remove(this);
        PlayerController.instance.characterAnimation.characterAnimator.OnToolEnd -= SickleEnd;
        isActioning = false;
    }

    private GameObject GetHarvestObjectAtPosition(Vector3 tilePosition)
    {
        return WorldGrid.GetTileComponentAtPosition<Harvestable>(tilePosition)?.gameObject;
    }
}
