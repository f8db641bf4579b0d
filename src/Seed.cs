/*
 * A Seed is an ingredient that plants its crop on the fertile soil under the mouse. The plot must
 * be empty and the crop known to FarmingManager. A crop prefab is then spawned as the plot's child
 * and given the crop, OnSeedPlanted fires, and one seed leaves the selected action bar slot.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Game/Item/Seed")]
public class Seed : Ingredient, IActionable
{
    public Crop crop;

    public override ItemInstance CreateItemInstance()
    {
        return new SeedInstance(this);
    }

    public override ItemInstance CopyItemInstance(ItemInstance itemInstance)
    {
        return new SeedInstance((SeedInstance)itemInstance);
    }

    public bool Action()
    {
        FertileSoil plot = WorldGrid.GetTileComponentAtMouse<FertileSoil>();

        // make sure there is no crop planted and that we can plant here
        if (plot != null && plot.plantedGO == null)
        {
            // An unknown crop shows an error and returns false without using up the seed.
            if (!FarmingManager.instance.knownCrops.Contains(crop))
            {
                SpriteUI.instance.ShowErrorText("Tech not known");
                return false;
            }

            if (plot.plantedGO == null)
            {
                plot.plantedGO = Object.Instantiate(CommonReferences.instance.cropPrefab, plot.transform);
                plot.plantedGO.GetComponent<CropSetter>().Crop = crop;
                CommonReferences.instance.OnSeedPlanted.Invoke();
            }

            ActionBarInventory.instance.GetSelectedSlot().RemoveItem();
            return true;
        }

        // the tile is invalid

        return false;
    }
}
