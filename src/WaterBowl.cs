/*
 * A bowl the player fills by clicking while holding item 86. The click swaps item 86 for a new
 * instance of item 31 on the action bar, plays a splash and marks the bowl filled. The Filled
 * property keeps the water sprite's active state matched to the flag. Start and OnValidate apply
 * the serialized value at runtime and in the editor.
 */
using UnityEngine;

public class WaterBowl : MonoBehaviour, IInteractable, IHoverable
{
    [SerializeField] SpriteRenderer water;
    [SerializeField] bool filled;

    public bool Filled { get => filled; set
        {
            filled = value;
            SetFilled();
        }
    }

    private void Start()
    {
        SetFilled();
    }

    void SetFilled()
    {
        if (water != null) water.gameObject.SetActive(filled);
    }

    public bool MouseUp()
    {
        // A filled bowl, or any click while build mode is active, is ignored; the same two
        // conditions also suppress the hover prompt.
        if (Filled || BuildMode.instance.Active) return false;

        Item waterBucket = ItemDatabaseAccessor.instance.GetItem(86);

        if (PlayerInventory.instance.RemoveItem(waterBucket))
        {
            if (PlayerInventory.instance.AddItemInstanceActionBar(ItemDatabaseAccessor.instance.GetItem(31).CreateItemInstance(), false))
            {
                Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.waterSplash), false, null, null, 1f);
                Filled = true;
                return true;
            }
            else
            {
                // If item 31 cannot be placed, a fresh item 86 goes back into the inventory in
                // place of the removed one, and the bowl stays empty.
                PlayerInventory.instance.AddItemInstanceInventory(ItemDatabaseAccessor.instance.GetItem(86).CreateItemInstance());
                SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Inventory full"));
            }
        }
        else
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("No bucket of water"));
        }

        return false;
    }

    public bool MouseHold()
    {
        return false;
    }

    public bool OnHover()
    {
        if (!Filled && !BuildMode.instance.Active)
        {
            MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Fill");
            CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
            return true;
        }
        return false;
    }

    public void OffHover()
    {
        return;
    }

    private void OnValidate()
    {
        SetFilled();
    }

    void Empty()
    {
        Filled = false;
    }

    private void OnEnable()
    {

    }

    private void OnDisable()
    {

    }
}
