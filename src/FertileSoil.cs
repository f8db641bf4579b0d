/*
 * Sets the left-click hint and cursor when soil is hovered with a seed or spade selected, and
 * returns whether a hint applies.
 */
using UnityEngine;

public class FertileSoil : MonoBehaviour, IHoverable
{
    public GameObject plantedGO;
    public bool OnHover()
    {
        // Planting is offered only while nothing is planted here.
        if (ActionBarInventory.instance.GetSelectedSlot()?.itemInstance?.GetItem() is Seed && plantedGO == null)
        {
            MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Plant");
            CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
            return true;
        }

        // Clearing is offered whether or not something is planted.
        if (ActionBarInventory.instance.GetSelectedSlot()?.itemInstance?.GetItem() is Spade)
        {
            MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Clear");
            CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
            return true;
        }

        return false;
    }

    public void OffHover()
    {

    }


}
