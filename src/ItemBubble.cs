using UnityEngine;

/// <summary>
/// Speech bubble over a customer showing the item (or room icon) it asks for, through a slot view.
/// </summary>
public class ItemBubble : MonoBehaviour
{
    public SlotUI slotUI;
}
