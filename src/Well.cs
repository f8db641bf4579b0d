/*
 * A well where the player swaps item 31 for item 86, the reverse of the exchange WaterBowl makes.
 * It works only within 1.5 units of the player's transform, and hovering always offers the collect
 * prompt.
 */
using UnityEngine;

public class Well : MonoBehaviour, IInteractable, IHoverable
{
    public bool MouseUp()
    {
        // Distance is measured in 3D between transform positions, and a click from farther than
        // 1.5 units is refused before any item is touched.
        if (Vector3.Distance(this.transform.position, PlayerController.instance.transform.position) > 1.5f)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Too far away"));
            return false;
        }

        Item emptyBucket = ItemDatabaseAccessor.instance.GetItem(31);

        if (PlayerInventory.instance.RemoveItem(emptyBucket))
        {
            if (PlayerInventory.instance.AddItemInstanceActionBar(ItemDatabaseAccessor.instance.GetItem(86).CreateItemInstance(), false))
            {
                Sound.instance.PlayOneShotRandomPitch(Utils.RandomArray(Sound.instance.waterSplash), false, null, null, 1f);
                return true;
            }
            else
            {
                // When item 86 cannot go on the action bar, a new item 31 returns to the inventory
                // in place of the one removed.
                PlayerInventory.instance.AddItemInstanceInventory(ItemDatabaseAccessor.instance.GetItem(31).CreateItemInstance());
                SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Inventory full"));
            }
        } else
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("No empty bucket"));
        }

        return false;
    }

    public bool MouseHold()
    {
        return true;
    }

    public bool OnHover()
    {
        MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Collect water");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
        return;
    }
}
