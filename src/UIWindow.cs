/*
 * Base class for toggleable UI panels. OpenUI and CloseUI change three things together: the open
 * flag, the content object's active state and membership in SpriteUI's currentOpenWindows. The
 * Open property and ToggleUI both route through them. An optional input action toggles the window
 * while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class UIWindow : MonoBehaviour
{
    public InputActionReference toggleAction;

    [SerializeField] protected GameObject content;

    public System.Action OnUIClose = () => { };
    public System.Action OnUIOpen = () => { };

    protected bool open;

    public bool Open
    {
        get => open;
        set
        {
            if (value) OpenUI();
            else CloseUI();
        }
    }

    protected virtual void Awake()
    {

    }

    /// <summary>
    /// Windows start closed whatever state the scene saved, so the first toggle opens them.
    /// </summary>
    protected virtual void Start()
    {
        content.SetActive(false);
        open = false;
    }

    public virtual void ToggleUI()
    {
        Open = !Open;
    }

    void ToggleUI(InputAction.CallbackContext context)
    {
        ToggleUI();
    }


    protected virtual void OpenUI()
    {
        // This guard keeps the window from being added to currentOpenWindows twice.
        if (open) return;

        content.SetActive(true);
        SpriteUI.instance.currentOpenWindows.AddLast(this);
        open = true;
        // OnUIOpen runs after open is set, so listeners already see Open as true.
        OnUIOpen();
    }



    protected virtual void CloseUI()
    {
        if (!open) return;

        content.SetActive(false);
        SpriteUI.instance.currentOpenWindows.Remove(this);
        open = false;
        OnUIClose();
    }

    protected virtual void OnEnable()
    {
        // The handler is added here and removed in OnDisable, so a disabled window ignores the
        // action and re-enabling never adds a second handler.
        if (toggleAction != null) toggleAction.action.performed += ToggleUI;
    }

    protected virtual void OnDisable()
    {
        if (toggleAction != null) toggleAction.action.performed -= ToggleUI;
    }
}
