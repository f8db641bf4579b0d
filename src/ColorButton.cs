/*
 * Keeps a color in sync with a sprite renderer and routes clicks to the shared ColorPicker. Awake
 * seeds the field from the renderer's current color, and assigning Color repaints the renderer and
 * then raises OnColorChanged.
 */
using System;
using UnityEngine;

public class ColorButton : MonoBehaviour {
    [SerializeField]
    private Color color;
    [SerializeField]
    private SpriteRenderer currentColorSR;

    public Color[] exampleColors;

    public Color Color {
        get => color;
        set {
            color = value;
            UpdateColorSR();
            OnColorChanged.Invoke();
        }
    }
    /// <summary>
    /// Starts as an empty delegate so the Color setter can invoke it without a null check.
    /// </summary>
    public Action OnColorChanged = new Action(delegate { });

    public bool openPicker = true;

    private void Awake() {
        color = currentColorSR.color;
    }

    public void ToggleColorPicker() {
        if (!openPicker) {
            ColorPicker.instance.colorIndicator.Color = Color;
            return;
        }

        if (!ColorPicker.instance.Open) {
            ColorPicker.instance.ColorButton = this;
        }
        else {
            // Clicking the button that already owns the open picker closes it, while any other
            // button takes the picker over.
            if (ColorPicker.instance.ColorButton == this) {
                ColorPicker.instance.Open = false;
            }
            else {
                ColorPicker.instance.ColorButton = this;
            }
        }
    }

    private void UpdateColorSR() {
        currentColorSR.color = color;
    }
}
