/*
 * Holds the on/off state of tavern vision, shows or hides its overlay to match, and raises
 * OnVisionActivate on each real change. The input action toggles it while this component is
 * enabled, and the tavern UI's button sets Active directly.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Tavern vision: an overlay toggled by activateVisionAction (or the tavern UI's button) that shows
/// what needs cleaning.
/// </summary>
public class TavernVisionManager : MonoBehaviour
{
    private static TavernVisionManager _instance;

    public static TavernVisionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TavernVisionManager>();
            }

            return _instance;
        }
    }

    public InputActionReference activateVisionAction;
    [SerializeField] GameObject visionOverlay;

    public Action<bool> OnVisionActivate = delegate { };

    private bool active;

    public bool Active
    {
        get => active;
        set
        {
            // Assigning the current value does nothing and raises no event.
            if (active == value) return;

            active = value;
            visionOverlay.SetActive(active);
            OnVisionActivate(active);
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        // Syncs the overlay to the starting state here, because the setter never runs for the
        // initial false.
        visionOverlay.SetActive(active);
    }

    void OnEnable()
    {
        // activateVisionAction is used without a null check, so it must be assigned.
        activateVisionAction.action.performed += ToggleVision;
    }

    void OnDisable()
    {
        activateVisionAction.action.performed -= ToggleVision;
    }

    void ToggleVision(InputAction.CallbackContext context)
    {
        Active = !Active;
    }
}
