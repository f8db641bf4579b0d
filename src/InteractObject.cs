using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The mouse dispatcher. Each frame it works on what is under the mouse in draw order (top
/// first): hover, left hold and release, drag, right click selection, and, when no object took a
/// left click, the action of the item selected on the action bar.
/// A handler returning true takes the event, so the objects drawn below it do not get it.
/// </summary>
public class InteractObject : MonoBehaviour
{
    private static InteractObject _instance;

    public static InteractObject instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InteractObject>();
            }

            return _instance;
        }
    }

    // The interactable that took the last left hold or release.
    public IInteractable currentInteract;

    // A hold shorter than this is a plain click and gets no MouseHold calls.
    [SerializeField] private float holdDelay = 0.3f;
    // World distance the mouse must move with the button down before a drag starts.
    [SerializeField] private float dragDistance = 0.1f;

    private IHoverable currentHover;
    private IDragable pressDragable;
    private Vector3 pressPosition;
    private float pressTime;
    private bool pressed;
    private bool dragging;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Update()
    {
        Hover();

        Mouse mouse = Mouse.current;
        if (mouse.leftButton.wasPressedThisFrame) Press();
        if (pressed && mouse.leftButton.isPressed) Hold();
        if (mouse.leftButton.wasReleasedThisFrame) Release();
        if (mouse.rightButton.wasPressedThisFrame) SelectObject.instance.SelectAtMouse();
        Scroll(mouse.scroll.ReadValue().y);
    }

    /// <summary>
    /// The wheel scrolls the ScrollArea under the mouse: up for a positive value.
    /// </summary>
    void Scroll(float scroll)
    {
        if (scroll == 0 || !(Utils.GetMonoAtMouse<ScrollArea>() is ScrollArea area)) return;
        if (scroll > 0) area.ScrollUp();
        else area.ScrollDown();
    }

    /// <summary>
    /// The first hoverable that claims the hover keeps it. When the claim moves, the old one gets
    /// OffHover and the new one is hovered again, so OffHover cannot undo the new hover (both
    /// often share the tooltip).
    /// </summary>
    void Hover()
    {
        IHoverable found = null;
        MonoBehaviour[] hoverables = Utils.GetMonosAtMouse<IHoverable>();
        if (hoverables != null)
        {
            foreach (MonoBehaviour mono in hoverables)
            {
                if (((IHoverable)mono).OnHover())
                {
                    found = (IHoverable)mono;
                    break;
                }
            }
        }

        if (found != currentHover)
        {
            if (currentHover is MonoBehaviour old && old != null) currentHover.OffHover();
            currentHover = found;
            found?.OnHover();
        }
    }

    void Press()
    {
        pressed = true;
        dragging = false;
        pressTime = Time.unscaledTime;
        pressPosition = CommonReferences.instance.mouseWorldPosition;
        pressDragable = Utils.GetMonoAtMouse<IDragable>() as IDragable;
    }

    void Hold()
    {
        if (!dragging && pressDragable != null && Vector3.Distance(pressPosition, CommonReferences.instance.mouseWorldPosition) > dragDistance)
        {
            dragging = true;
            if (pressDragable is MonoBehaviour mono && mono != null) pressDragable.OnDrag();
        }

        if (Time.unscaledTime - pressTime < holdDelay) return;

        MonoBehaviour[] interactables = Utils.GetMonosAtMouse<IInteractable>();
        if (interactables == null) return;
        foreach (MonoBehaviour mono in interactables)
        {
            if (((IInteractable)mono).MouseHold())
            {
                currentInteract = (IInteractable)mono;
                return;
            }
        }
    }

    /// <summary>
    /// The release goes to the interactables under the mouse; if none takes it, the selected
    /// action-bar item acts (not in build mode, where clicks place furniture).
    /// </summary>
    void Release()
    {
        pressed = false;
        dragging = false;
        pressDragable = null;

        MonoBehaviour[] interactables = Utils.GetMonosAtMouse<IInteractable>();
        if (interactables != null)
        {
            foreach (MonoBehaviour mono in interactables)
            {
                if (((IInteractable)mono).MouseUp())
                {
                    currentInteract = (IInteractable)mono;
                    return;
                }
            }
        }

        currentInteract = null;
        if (BuildMode.instance.Active) return;

        IActionable actionable = ActionBarInventory.instance.GetSelectedSlot()?.itemInstance?.GetItem() as IActionable;
        actionable?.Action();
    }
}
