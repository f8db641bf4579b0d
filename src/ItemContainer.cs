using System;
using UnityEngine;

/// <summary>
/// Makes a container clickable: a left click opens or closes its slot view. With a Container on
/// the same object its slots are shown in slotUIs; other owners (a beer tap's keg slot, a
/// fireplace) bind their own slot views.
/// </summary>
public class ItemContainer : MonoBehaviour, IInteractable, IHoverable
{
    [SerializeField] GameObject content;
    [SerializeField] SlotUI[] slotUIs;

    public Action OnOpened = delegate { };
    public Action OnClosed = delegate { };

    private bool open;

    public bool Open
    {
        get => open;
        set
        {
            if (open == value) return;

            open = value;
            content.SetActive(open);
            if (open) OnOpened();
            else OnClosed();
        }
    }

    void Start()
    {
        Container container = GetComponent<Container>();
        if (container != null)
        {
            // A click on a slot quick-moves its item to the player (Utils.SlotLeftClicked/SlotRightClicked).
            for (int i = 0; i < slotUIs.Length; i++)
            {
                slotUIs[i].Slot = container.slots[i];
                slotUIs[i].OnSlotLeftClick += Utils.SlotLeftClicked;
                slotUIs[i].OnSlotRightClick += Utils.SlotRightClicked;
            }
        }

        content.SetActive(open);
    }

    public bool MouseUp()
    {
        Open = !Open;
        return true;
    }

    public bool MouseHold()
    {
        return false;
    }

    public bool OnHover()
    {
        MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString(open ? "Close" : "Open");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
    }
}
