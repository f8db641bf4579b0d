using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The bar: its stock (the Container on this object and the beer taps), the spaces customers
/// stand at to order, and the list of customers waiting to be served.
/// </summary>
[RequireComponent(typeof(Container))]
public class BarManager : MonoBehaviour
{
    private static BarManager _instance;

    public static BarManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BarManager>();
            }

            return _instance;
        }
    }

    public ItemContainer barContents;
    public SurfaceSortOrder barSurface;
    public BeerTap[] beerTaps;
    [SerializeField] Transform[] barSpaces;

    public List<NPC> waitingAtBar = new List<NPC>();

    public Action OnBarOpenWithTrends = delegate { };
    public Action<NPC> OnNPCLeaveBar = delegate { };

    private Container container;
    private readonly Dictionary<Transform, NPC> takenSpaces = new Dictionary<Transform, NPC>();

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        container = GetComponent<Container>();
    }

    void OnEnable()
    {
        TavernManager.instance.OnTavernOpen += TavernOpened;
    }

    void OnDisable()
    {
        if (TavernManager.instance != null)
            TavernManager.instance.OnTavernOpen -= TavernOpened;
    }

    void TavernOpened()
    {
        if (TavernReputation.instance.Milestone >= RepUnlocksManager.instance.repUnlockTrends.repNumber)
            OnBarOpenWithTrends();
    }

    /// <summary>
    /// Every drink and food on offer; with none and not silent, raises OnBarNoStock.
    /// </summary>
    public List<ItemInstance> GetAvailableItemInstances(bool silent)
    {
        List<ItemInstance> available = GetAllDrinksInstances().Concat(GetAllFoodInstances()).ToList();
        if (!available.Any() && !silent)
            CommonReferences.instance.OnBarNoStock();

        return available;
    }

    /// <summary>
    /// One instance per stocked slot of the bar that holds a drink, then the beer of each tap that
    /// has a keg with beers left.
    /// </summary>
    public List<ItemInstance> GetAllDrinksInstances()
    {
        List<ItemInstance> drinks = GetStock().Where(IsDrink).ToList();
        foreach (var tap in beerTaps)
        {
            BeerInstance beer = tap.AvailableBeer();
            if (beer != null) drinks.Add(beer);
        }

        return drinks;
    }

    public List<ItemInstance> GetAllFoodInstances()
    {
        return GetStock().Where(i => i is FoodInstance && !(i is KegInstance) && !IsDrink(i)).ToList();
    }

    IEnumerable<ItemInstance> GetStock()
    {
        return container.slots.Where(s => !s.IsSlotEmpty()).Select(s => s.itemInstance);
    }

    static bool IsDrink(ItemInstance itemInstance)
    {
        return itemInstance is BeerInstance || (itemInstance.GetItem().tags != null && itemInstance.GetItem().tags.Contains(Tag.Drink));
    }

    /// <summary>
    /// The first tap whose keg brews this beer and still has beers left, or null.
    /// </summary>
    public BeerTap GetBeerTapWithBeer(BeerInstance beer)
    {
        return beerTaps.FirstOrDefault(t => t.AvailableBeer() is BeerInstance b && b.kegSource.EqualsNoBeers(beer.kegSource));
    }

    /// <summary>
    /// Gives the NPC a bar space, keeping the one it already holds; false when all are taken.
    /// Spaces held by destroyed NPCs are freed first.
    /// </summary>
    public bool GetEmptyBarSpace(NPC npc, out Vector3 barPosition)
    {
        foreach (var space in takenSpaces.Where(s => s.Value == null).Select(s => s.Key).ToList())
            takenSpaces.Remove(space);

        Transform found = takenSpaces.FirstOrDefault(s => s.Value == npc).Key;
        if (found == null)
            found = barSpaces.FirstOrDefault(s => !takenSpaces.ContainsKey(s));

        if (found == null)
        {
            barPosition = Vector3.zero;
            return false;
        }

        takenSpaces[found] = npc;
        barPosition = found.position;
        return true;
    }

    /// <summary>
    /// Frees the NPC's bar space and takes it off the waiting list.
    /// </summary>
    public void LeaveBar(NPC npc)
    {
        foreach (var space in takenSpaces.Where(s => s.Value == npc).Select(s => s.Key).ToList())
            takenSpaces.Remove(space);

        waitingAtBar.Remove(npc);
        OnNPCLeaveBar(npc);
    }
}
