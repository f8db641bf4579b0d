using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The stack carried by the mouse. Dragging a slot, or a shift left click on it, picks its stack up;
/// a left click on a slot while carrying puts the stack down there (stacking onto an equal item,
/// swapping with a different one). Recipe and fuel display slots (SlotUIRecipe) are not storage and
/// are left alone.
/// </summary>
public class MouseSlot : MonoBehaviour
{
    private static MouseSlot _instance;

    public Slot slot = new Slot();
    // Shows the carried stack; it follows the mouse and must have no collider of its own.
    [SerializeField] private SlotUI slotUI;

    public static MouseSlot instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MouseSlot>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        slot.Awake();
    }

    void Start()
    {
        slot.Start();
        slotUI.Slot = slot;
        CommonReferences.instance.OnAnySlotLeftClick += SlotLeftClicked;
        CommonReferences.instance.OnAnySlotDragged += SlotDragged;
    }

    void Update()
    {
        Vector3 mouse = CommonReferences.instance.mouseWorldPosition;
        transform.position = new Vector3(mouse.x, mouse.y, transform.position.z);
    }

    void SlotLeftClicked(Slot other)
    {
        if (other == null || other == slot || IsDisplaySlot(other))
            return;

        if (slot.IsSlotEmpty())
        {
            if (Keyboard.current.leftShiftKey.isPressed)
                PickUp(other);
            return;
        }

        // What the target does not take stays on the mouse.
        if (other.IsSlotEmpty() || other.ContainsItemInstance(slot.itemInstance))
            Slot.TransferItems(slot, other);
        else
            Slot.SwapItems(slot, other);
    }

    void SlotDragged(Slot other)
    {
        if (other != null && other != slot && slot.IsSlotEmpty() && !IsDisplaySlot(other))
            PickUp(other);
    }

    void PickUp(Slot other)
    {
        if (!other.IsSlotEmpty())
            Slot.TransferItems(other, slot);
    }

    static bool IsDisplaySlot(Slot other)
    {
        return FindObjectsOfType<SlotUIRecipe>().Any(slotUIRecipe => slotUIRecipe.Slot == other);
    }
}
