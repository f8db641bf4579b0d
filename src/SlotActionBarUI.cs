/*
 * A slot view that also carries a text label for its key binding.
 */
using UnityEngine;
using TMPro;

public class SlotActionBarUI : SlotUI
{
    

    public TextMeshPro keyBindText;
}
