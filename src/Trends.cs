using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The current and next trends. Every daysBetweenSwaps days the next trend becomes current and a
/// new one is drawn from the pools. When the tavern opens or the bar is closed, it counts the
/// bar's unique items and how many trending items the bar offers (the current trend's score).
/// </summary>
public class Trends : MonoBehaviour
{
    private static Trends _instance;

    public static Trends instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Trends>();
            }

            return _instance;
        }
    }

    public Trend current;
    public Trend next;
    public int daysToNextSwap;
    public float uniqueBarItems;

    public Action<int> OnUniqueItemsCalculated = delegate { };

    [SerializeField] List<Item> foodPool = new List<Item>();
    [SerializeField] List<Item> drinkPool = new List<Item>();
    [SerializeField] List<Item> ingredientPool = new List<Item>();
    [SerializeField] int itemsPerTrend = 2;
    [SerializeField] int daysBetweenSwaps = 4;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        current = NewTrend();
        next = NewTrend();
        daysToNextSwap = daysBetweenSwaps;
    }

    void OnEnable()
    {
        WorldTime.instance.OnNextDay += NextDay;
        TavernManager.instance.OnTavernOpen += CalculateBarItems;
        BarManager.instance.barContents.OnClosed += CalculateBarItems;
    }

    void OnDisable()
    {
        if (WorldTime.instance != null) WorldTime.instance.OnNextDay -= NextDay;
        if (TavernManager.instance != null) TavernManager.instance.OnTavernOpen -= CalculateBarItems;
        if (BarManager.instance != null) BarManager.instance.barContents.OnClosed -= CalculateBarItems;
    }

    void NextDay()
    {
        daysToNextSwap--;
        if (daysToNextSwap <= 0)
        {
            current = next;
            next = NewTrend();
            daysToNextSwap = daysBetweenSwaps;
            CalculateBarItems();
        }
    }

    public void TrendsLoaded()
    {
        CalculateBarItems();
    }

    Trend NewTrend()
    {
        return new Trend
        {
            foodTends = Pick(foodPool),
            drinkTrends = Pick(drinkPool),
            ingredientsTrends = Pick(ingredientPool)
        };
    }

    List<Item> Pick(List<Item> pool)
    {
        return pool.OrderBy(i => UnityEngine.Random.Range(0f, 1f)).Take(itemsPerTrend).ToList();
    }

    public void CalculateBarItems()
    {
        List<ItemInstance> barItems = BarManager.instance.GetAvailableItemInstances(true);
        uniqueBarItems = barItems.Distinct().Count();

        // A tap's beer counts as the keg it is poured from.
        var items = barItems.Select(i => i is BeerInstance b && b.kegSource != null ? b.kegSource.GetItem() : i.GetItem()).ToList();
        var ingredients = barItems.OfType<IModifiable>().Where(m => m.Ingredients != null).SelectMany(m => m.Ingredients).ToList();
        current.trendScore = current.foodTends.Count(items.Contains) + current.drinkTrends.Count(items.Contains)
            + current.ingredientsTrends.Count(i => ingredients.Contains(i as Ingredient));

        OnUniqueItemsCalculated((int)uniqueBarItems);
    }
}
