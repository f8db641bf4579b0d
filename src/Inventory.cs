using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The player's main inventory (shown in InventoryUI). A left click on one of its slots moves one
/// item to the action bar, a right click the whole stack.
/// </summary>
public class Inventory : MonoBehaviour
{
    private static Inventory _instance;

    public Slot[] slots;
    [SerializeField] private SlotUI[] slotUIs;

    public static Inventory instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Inventory>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        foreach (Slot slot in slots)
        {
            slot.Awake();
        }
    }

    void Start()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].Start();
            slotUIs[i].Slot = slots[i];
            slotUIs[i].OnSlotLeftClick += SlotLeftClicked;
            slotUIs[i].OnSlotRightClick += SlotRightClicked;
        }
    }

    public bool AddItemInstance(ItemInstance itemInstance)
    {
        return Container.AddItemInstance(slots, itemInstance);
    }

    // Like Utils.SlotLeftClicked: only with nothing on the mouse and shift up (shift picks the stack up).
    void SlotLeftClicked(SlotUI slotUI)
    {
        if (!MouseSlot.instance.slot.IsSlotEmpty() || Keyboard.current.leftShiftKey.isPressed || slotUI.Slot.IsSlotEmpty())
            return;

        if (ActionBarInventory.instance.AddItemInstance(slotUI.Slot.itemInstance))
        {
            Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickPos), true, null, null, 0.5f);
            slotUI.Slot.RemoveItem();
        }
    }

    void SlotRightClicked(Slot slot)
    {
        int stack = slot.Stack;
        for (int i = 0; i < stack && ActionBarInventory.instance.AddItemInstance(slot.itemInstance); i++)
        {
            slot.RemoveItem();
        }

        Sound.instance.PlayOneShot(Utils.RandomArray(Sound.instance.uiClickNeg), true, null, null, 0.5f);
    }
}
