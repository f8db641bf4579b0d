using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An on/off switch: a click flips it, shows the new state and reports it through OnToggle.
/// </summary>
public class ToggleButton : MonoBehaviour, IInteractable
{
    [SerializeField] private bool on = true;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;

    public UnityEvent<bool> OnToggle = new UnityEvent<bool>();

    public bool MouseUp()
    {
        UpdateToggleVisual(!on);
        OnToggle.Invoke(on);
        return true;
    }

    public bool MouseHold()
    {
        return true;
    }

    /// <summary>
    /// Sets the shown state without reporting it.
    /// </summary>
    public void UpdateToggleVisual(bool on)
    {
        this.on = on;
        GetComponent<SpriteRenderer>().sprite = on ? onSprite : offSprite;
    }
}
