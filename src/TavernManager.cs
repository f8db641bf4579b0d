using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The tavern's state: open, last orders and closed (cycled by openTavernAction), the customers
/// inside, floor dirt, table cleaning, comfort and heat, and the tavern's experience.
/// </summary>
public class TavernManager : MonoBehaviour
{
    private static TavernManager _instance;

    public static TavernManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TavernManager>();
            }

            return _instance;
        }
    }

    public InputActionReference openTavernAction;

    public List<Customer> customers = new List<Customer>();
    public List<Table> tableNeedsClean = new List<Table>();
    public List<Table> blockedTables = new List<Table>();
    public float currentComfortLevel;

    public Action OnTavernOpen = delegate { };
    public Action OnTavernLastOrders = delegate { };
    public Action OnTavernClose = delegate { };
    public Action OnCustomerEnterTavern = delegate { };
    public Action OnCustomerLeaveTavern = delegate { };
    public Action OnComfortChanged = delegate { };
    public Action<HeatLevel> OnHeatLevelChange = delegate { };

    /// <summary>
    /// Floor dirt count at which Clean, Messy, Dirty, Filthy and Disgusting begin.
    /// </summary>
    [SerializeField] int[] dirtLevelCounts = { 1, 3, 6, 10, 15 };
    /// <summary>
    /// Reputation multiplier for gains, per DirtLevel.
    /// </summary>
    [SerializeField] float[] dirtRepMultipliers = { 1.25f, 1f, 0.9f, 0.75f, 0.5f, 0.25f };
    /// <summary>
    /// Heat at which Chilly, Perfect, Warm and Hot begin; below the first it is Cold.
    /// </summary>
    [SerializeField] float[] heatLevelStarts = { 5f, 10f, 30f, 40f };
    /// <summary>
    /// Seconds of one customer's stay per floor dirt made.
    /// </summary>
    [SerializeField] float secondsPerDirt = 60f;
    /// <summary>
    /// Seconds between retries of tables a worker could not reach.
    /// </summary>
    [SerializeField] float blockedTableRetry = 30f;

    private bool open;
    private bool lastOrders;
    private float dirtProgress;
    private float nextBlockedRetry;

    public bool Open
    {
        get => open;
        set
        {
            if (open == value) return;

            open = value;
            if (open)
            {
                OnTavernOpen();
            }
            else
            {
                lastOrders = false;
                OnTavernClose();
            }
        }
    }

    public bool LastOrders
    {
        get => lastOrders;
        set
        {
            if (lastOrders == value) return;

            lastOrders = value;
            if (lastOrders) OnTavernLastOrders();
        }
    }

    public int TavernXP { get; set; }

    public HeatLevel CurrentHeatLevel { get; private set; }

    public DirtLevel DirtLevel
    {
        get
        {
            int dirt = CommonReferences.instance.tavernFloorDirt.Count(d => d != null);
            return (DirtLevel)dirtLevelCounts.Count(c => dirt >= c);
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        CurrentHeatLevel = HeatLevelOf(0);
    }

    void OnEnable()
    {
        openTavernAction.action.performed += OpenCloseTavern;
    }

    void OnDisable()
    {
        openTavernAction.action.performed -= OpenCloseTavern;
    }

    void OpenCloseTavern(InputAction.CallbackContext context)
    {
        OpenCloseTavern();
    }

    /// <summary>
    /// Closed opens, open calls last orders, last orders closes.
    /// </summary>
    public void OpenCloseTavern()
    {
        if (!Open) Open = true;
        else if (!LastOrders) LastOrders = true;
        else Open = false;
    }

    public void CustomerEnterTavern(Customer customer)
    {
        customers.Add(customer);
        OnCustomerEnterTavern();
    }

    /// <summary>
    /// After last orders the tavern closes once the last customer is gone.
    /// </summary>
    public void RemoveCustomerFromTavern(Customer customer)
    {
        customers.Remove(customer);
        OnCustomerLeaveTavern();

        if (LastOrders && customers.Count == 0)
            Open = false;
    }

    public List<Customer> FindCustomersInState(NPCState state)
    {
        return customers.Where(c => c != null && c.GetComponent<NPC>().CurrentState == state).ToList();
    }

    /// <summary>
    /// Gains are scaled by how clean the tavern floor is; losses are kept as they are.
    /// </summary>
    public int GetRepWithMulti(int rep)
    {
        if (rep <= 0) return rep;

        return Mathf.RoundToInt(rep * dirtRepMultipliers[(int)DirtLevel]);
    }

    void Update()
    {
        // Customers destroyed on the way out without being removed (a walk that could not start).
        if (customers.RemoveAll(c => c == null) > 0 && LastOrders && customers.Count == 0)
            Open = false;

        UpdateComfortAndHeat();
        UpdateTablesNeedingClean();

        dirtProgress += Time.deltaTime * customers.Count / secondsPerDirt;
        while (dirtProgress >= 1f)
        {
            dirtProgress -= 1f;
            SpawnFloorDirt();
        }
    }

    void UpdateComfortAndHeat()
    {
        var tavernPlaceables = CommonReferences.instance.currentPlaceables.Where(p => p != null && p.location == Locations.Tavern).ToList();

        float comfort = tavernPlaceables.Select(p => p.GetComponent<Comfortable>()).Where(c => c != null).Sum(c => c.comfortLevel);
        if (comfort != currentComfortLevel)
        {
            currentComfortLevel = comfort;
            OnComfortChanged();
        }

        float heat = tavernPlaceables.Select(p => p.GetComponent<HeatSource>()).Where(h => h != null && h.enabled).Sum(h => h.heatLevel);
        HeatLevel heatLevel = HeatLevelOf(heat);
        if (heatLevel != CurrentHeatLevel)
        {
            CurrentHeatLevel = heatLevel;
            OnHeatLevelChange(heatLevel);
        }
    }

    HeatLevel HeatLevelOf(float heat)
    {
        HeatLevel[] levels = { HeatLevel.Cold, HeatLevel.Chilly, HeatLevel.Perfect, HeatLevel.Warm, HeatLevel.Hot };
        return levels[heatLevelStarts.Count(h => heat >= h)];
    }

    /// <summary>
    /// A tavern table joins the list once Messy and leaves it when no longer Messy; tables a worker
    /// could not reach wait in blockedTables until the next retry.
    /// </summary>
    void UpdateTablesNeedingClean()
    {
        if (Time.time >= nextBlockedRetry)
        {
            nextBlockedRetry = Time.time + blockedTableRetry;
            blockedTables.Clear();
        }

        tableNeedsClean.RemoveAll(t => t == null || t.TableDirtLevel < TableDirtLevel.Messy);

        foreach (var placeable in CommonReferences.instance.currentPlaceables)
        {
            if (placeable == null || placeable.location != Locations.Tavern) continue;

            Table table = placeable.GetComponent<Table>();
            if (table != null && table.TableDirtLevel >= TableDirtLevel.Messy && !tableNeedsClean.Contains(table) && !blockedTables.Contains(table))
                tableNeedsClean.Add(table);
        }
    }

    /// <summary>
    /// Drops a dirt on a random free floor tile of the tavern.
    /// </summary>
    void SpawnFloorDirt()
    {
        var spaces = GameTileMaps.instance.worldTiles.Where(wt => wt.Value.location == Locations.Tavern && !wt.Value.isOccupied && !wt.Value.wall).ToList();
        if (!spaces.Any()) return;

        Vector3 position = spaces[UnityEngine.Random.Range(0, spaces.Count)].Key;
        FloorDirt dirt = Instantiate(CommonReferences.instance.dirtPrefab, position + new Vector3(0.25f, 0.25f), Quaternion.identity);
        CommonReferences.instance.tavernFloorDirt.Add(dirt);
        CommonReferences.instance.OnFloorDirtCreated();
    }
}
