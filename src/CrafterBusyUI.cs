/*
 * Holds a slot and a world-space text for showing a busy crafter's job and time left.
 */
using TMPro;
using UnityEngine;

public class CrafterBusyUI : MonoBehaviour
{
    public SlotUI currentCraftingSlot;
    public TextMeshPro timeLeftText;
}
