using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The action bar: its slots, and the selected slot whose item the player uses (tools, seeds). The
/// selection moves with the slot keys. With the inventory open a click sends the
/// item there; otherwise a left click selects the slot.
/// </summary>
public class ActionBarInventory : MonoBehaviour
{
    private static ActionBarInventory _instance;

    public Slot[] slots;
    [SerializeField] private SlotActionBarUI[] slotUIs;
    // One action per slot, in slot order (bound to 1, 2, 3 ...).
    [SerializeField] private InputActionReference[] selectSlotActions;
    // Marker moved onto the selected slot.
    [SerializeField] private GameObject selector;

    private int selectedIndex;
    private Action<InputAction.CallbackContext>[] selectHandlers;

    public static ActionBarInventory instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ActionBarInventory>();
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

        selectHandlers = new Action<InputAction.CallbackContext>[selectSlotActions.Length];
        for (int i = 0; i < selectHandlers.Length; i++)
        {
            int index = i;
            selectHandlers[i] = context => SelectSlot(index);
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
            if (i < selectSlotActions.Length)
                slotUIs[i].keyBindText.text = Utils.GetDisplayString(selectSlotActions[i], false);
        }

        SelectSlot(0);
    }

    void OnEnable()
    {
        for (int i = 0; i < selectSlotActions.Length; i++)
        {
            selectSlotActions[i].action.performed += selectHandlers[i];
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < selectSlotActions.Length; i++)
        {
            selectSlotActions[i].action.performed -= selectHandlers[i];
        }
    }

    public void SelectSlot(int index)
    {
        selectedIndex = Utils.Mod(index, slots.Length);
        selector.transform.position = slotUIs[selectedIndex].transform.position;
    }

    public Slot GetSelectedSlot()
    {
        return slots[selectedIndex];
    }

    public bool AddItemInstance(ItemInstance itemInstance)
    {
        return Container.AddItemInstance(slots, itemInstance);
    }

    void SlotLeftClicked(SlotUI slotUI)
    {
        if (InventoryUI.instance.Open)
            Utils.SlotLeftClicked(slotUI);
        else
            SelectSlot(Array.IndexOf(slotUIs, slotUI));
    }

    void SlotRightClicked(Slot slot)
    {
        if (InventoryUI.instance.Open)
            Utils.SlotRightClicked(slot);
    }
}
