using UnityEngine;

/// <summary>
/// A fire that burns fuel items from its fuel slot while on; a click lights or puts it out. Its
/// HeatSource only counts while it burns, and it goes out when the fuel runs out.
/// </summary>
[RequireComponent(typeof(HeatSource))]
public class Fireplace : MonoBehaviour, IInteractable, IHoverable
{
    public Slot fuelSlot;
    public float currentFuel;

    [SerializeField] SlotUI fuelSlotUI;
    [SerializeField] GameObject fire;
    /// <summary>
    /// Fuel burnt per second.
    /// </summary>
    [SerializeField] float burnRate = 0.1f;

    private HeatSource heatSource;
    private bool on;

    public bool On
    {
        get => on;
        set
        {
            on = value;
            fire.SetActive(on);
            heatSource.enabled = on;
        }
    }

    void Awake()
    {
        heatSource = GetComponent<HeatSource>();
        fuelSlot.Start();
        On = on;
    }

    void Start()
    {
        fuelSlotUI.Slot = fuelSlot;
    }

    void Update()
    {
        if (!On) return;

        currentFuel -= Time.deltaTime * burnRate;
        if (currentFuel <= 0 && !TakeFuel())
        {
            currentFuel = 0;
            On = false;
        }
    }

    /// <summary>
    /// Burns one fuel item from the slot; false when the slot holds none.
    /// </summary>
    bool TakeFuel()
    {
        if (!(fuelSlot.itemInstance is FuelInstance fuel)) return false;

        currentFuel += fuel.GetItem().fuelAmount;
        fuelSlot.RemoveItem();
        return true;
    }

    public bool MouseUp()
    {
        if (On) On = false;
        else if (currentFuel > 0 || TakeFuel()) On = true;
        return true;
    }

    public bool MouseHold()
    {
        return false;
    }

    public bool OnHover()
    {
        MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString(On ? "Put out" : "Light");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
    }
}
