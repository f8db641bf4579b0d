using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Enables the game's input actions. Keyboard actions are switched off while any blocker (such as
/// an open tutorial pop-up) is registered; the always-on actions (closing the pop-up) stay on.
/// </summary>
public class PlayerInputs : MonoBehaviour
{
    private static PlayerInputs _instance;

    public static PlayerInputs instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerInputs>();
            }

            return _instance;
        }
    }

    public InputActionReference rotateAction;
    // Keyboard actions besides rotateAction: movement, build mode, window toggles, open tavern...
    [SerializeField] private InputActionReference[] keyboardActions;
    [SerializeField] private InputActionReference[] alwaysOnActions;

    private HashSet<object> blockers = new HashSet<object>();

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        foreach (InputActionReference reference in alwaysOnActions) reference.action.Enable();
        SetKeyboardInputs(true);
    }

    public void DisableKeyboardInputs(object blocker)
    {
        blockers.Add(blocker);
        SetKeyboardInputs(false);
    }

    /// <summary>
    /// The keys come back only when the last blocker is gone.
    /// </summary>
    public void EnableKeyboardInputs(object blocker)
    {
        blockers.Remove(blocker);
        if (blockers.Count == 0) SetKeyboardInputs(true);
    }

    void SetKeyboardInputs(bool enable)
    {
        foreach (InputActionReference reference in keyboardActions) SetEnabled(reference, enable);
        SetEnabled(rotateAction, enable);
    }

    void SetEnabled(InputActionReference reference, bool enable)
    {
        if (enable) reference.action.Enable();
        else reference.action.Disable();
    }
}
