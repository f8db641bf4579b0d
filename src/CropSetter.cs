/*
 * Setting Crop copies its growing sprites and harvested items onto the attached Growable and shows
 * the first sprite. On hover, it offers Harvest when a sickle is selected and the crop is grown,
 * or Remove when a spade is selected.
 */
using UnityEngine;

[RequireComponent(typeof(Growable))]
public class CropSetter : MonoBehaviour, IHoverable
{
    private Crop crop;

    public Crop Crop
    {
        get => crop;
        set
        {
            crop = value;
            UpdateCrop();
        }
    }

    Growable growable;

    void UpdateCrop()
    {
        // Growable is fetched here, so it stays null until a crop has been set, and OnHover's
        // harvest check then fails.
        growable = GetComponent<Growable>();
        growable.sprites = Crop.growingSprites;
        growable.harvestedItems = Crop.harvestedItems;
        GetComponent<SpriteRenderer>().sprite = Crop.growingSprites[0];
    }

    public bool OnHover()
    {
        // The selected slot or its item may be absent; the null-conditional chain then makes the
        // type test false.
        if (ActionBarInventory.instance.GetSelectedSlot()?.itemInstance?.GetItem() is Sickle && growable != null && growable.grown == true)
        {
            MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Harvest");
            CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
            return true;
        }

        if (ActionBarInventory.instance.GetSelectedSlot()?.itemInstance?.GetItem() is Spade)
        {
            MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Remove");
            CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
            return true;
        }
        
        return false;
    }

    public void OffHover()
    {
        
    }
}
