/*
 * Two scrolling lists of ItemAmount share one element-drawing routine: the catalogue and the
 * basket. The catalogue is rebuilt from the item database on every UpdateOrderUI. The basket keeps
 * one entry per item with a count. Each list is shown through a fixed set of elements starting at
 * its own scroll index, which is clamped so the last page stays full. Prices are summed in copper
 * and split for display by MoneyCalc. Checkout first checks the whole total against the balance.
 * It then moves units one by one into the delivery box and charges only what went in, in one
 * payment.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The order window: a catalogue of the buyable items of the selected category tab and a basket.
/// Prices are the item price times TalentAdditions.priceBuyModifier. Checking out pays from Money
/// (refused when the basket can't be afforded) and puts the goods at once into the delivery box; what
/// does not fit stays in the basket, unpaid. Each day a few random buyable ingredients are starred.
/// </summary>
public class OrderUI : UISoloWindow
{
    private static OrderUI _instance;

    /// <summary>
    /// Checkout puts bought goods here.
    /// </summary>
    public Container deliveryBox;
    /// <summary>
    /// Refilled every new day; at Start it is filled only when empty, so a list already set is
    /// kept.
    /// </summary>
    public List<Ingredient> ingredients = new List<Ingredient>();

    /// <summary>
    /// Raised after the window has been redrawn for the new category.
    /// </summary>
    public System.Action<Category> OnCategorySelected = delegate { };

    // Each tab carries a SpriteButton that selects its category.
    [SerializeField] private OrderTab[] tabs;
    [SerializeField] private OrderElementUI[] catalogueElements;
    [SerializeField] private OrderElementUI[] basketElements;
    [SerializeField] private ScrollArea catalogueScroll;
    [SerializeField] private ScrollArea basketScroll;
    [SerializeField] private SpriteButton checkoutButton;
    [SerializeField] private TextMeshPro totalCopperText, totalSilverText, totalGoldText;
    [SerializeField] private int randomIngredientsCount = 3;

    private Category category;
    /// <summary>
    /// Every catalogue entry has amount 1.
    /// </summary>
    private List<ItemAmount> catalogue = new List<ItemAmount>();
    /// <summary>
    /// At most one entry per item; amounts rise and fall instead of duplicating entries.
    /// </summary>
    private List<ItemAmount> basket = new List<ItemAmount>();
    private int scrollIndexCatalogue;
    private int scrollIndexBasket;

    public int CurrentScrollIndexBasket
    {
        get => scrollIndexBasket;
        // Kept within the basket, so adding past the end scrolls the new entry into view.
        set => scrollIndexBasket = Mathf.Clamp(value, 0, Mathf.Max(0, basket.Count - basketElements.Length));
    }

    public static OrderUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<OrderUI>();
            }

            return _instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    protected override void Start()
    {
        base.Start();
        foreach (OrderTab tab in tabs)
        {
            Category tabCategory = tab.category;
            // Copied per tab, so each lambda selects its own tab's category.
            tab.GetComponent<SpriteButton>().OnInteractAction += () => SelectCategory(tabCategory);
        }

        catalogueScroll.OnScrollUp.AddListener(() => ScrollCatalogue(-1));
        catalogueScroll.OnScrollDown.AddListener(() => ScrollCatalogue(1));
        basketScroll.OnScrollUp.AddListener(() => { CurrentScrollIndexBasket--; UpdateOrderUI(); });
        basketScroll.OnScrollDown.AddListener(() => { CurrentScrollIndexBasket++; UpdateOrderUI(); });
        checkoutButton.OnInteractAction += Checkout;
        WorldTime.instance.OnNextDay += PickRandomIngredients;

        if (ingredients.Count == 0)
            PickRandomIngredients();
        // The first tab's category is the default, so tabs needs at least one entry.
        category = tabs[0].category;
    }

    protected override void OpenUI()
    {
        // Already open means no redraw from this path.
        if (open) return;

        base.OpenUI();
        UpdateOrderUI();
    }

    public void SelectCategory(Category category)
    {
        this.category = category;
        // The new category gets a new list, so scrolling restarts at the top.
        scrollIndexCatalogue = 0;
        UpdateOrderUI();
        OnCategorySelected(category);
    }

    void ScrollCatalogue(int step)
    {
        // With 10 entries and 4 elements the index stays within 0 to 6; with fewer entries than
        // elements it stays 0.
        scrollIndexCatalogue = Mathf.Clamp(scrollIndexCatalogue + step, 0, Mathf.Max(0, catalogue.Count - catalogueElements.Length));
        UpdateOrderUI();
    }

    /// <summary>
    /// Adds one unit but neither redraws nor re-clamps scrolling; callers must run UpdateOrderUI
    /// afterwards.
    /// </summary>
    public void AddItemToBasket(Item item)
    {
        int index = basket.FindIndex(entry => entry.item == item);
        if (index < 0)
            basket.Add(new ItemAmount(item, 1));
        else
            basket[index] = new ItemAmount(item, basket[index].amount + 1);
    }

    public void RemoveItemFromBasket(Item item)
    {
        int index = basket.FindIndex(entry => entry.item == item);
        if (index < 0) return;

        // One unit is taken off, and the entry disappears when its last unit goes.
        if (basket[index].amount > 1)
            basket[index] = new ItemAmount(item, basket[index].amount - 1);
        else
            basket.RemoveAt(index);
        // Re-clamps after a possible removal: with 5 entries, 4 elements and index 1, dropping an
        // entry lowers the limit to 0.
        CurrentScrollIndexBasket = scrollIndexBasket;
    }

    public void UpdateOrderUI()
    {
        // The catalogue is rebuilt on every redraw, so database or category changes show up at
        // once.
        catalogue = ItemDatabaseAccessor.instance.itemDatabase.items
            .Where(item => item.buyable && (category == Category.All || item.category == category))
            .Select(item => new ItemAmount(item, 1)).ToList();
        scrollIndexCatalogue = Mathf.Clamp(scrollIndexCatalogue, 0, Mathf.Max(0, catalogue.Count - catalogueElements.Length));

        foreach (OrderTab tab in tabs)
        {
            if (tab.category == category) tab.Show();
            else tab.Hide();
        }

        ShowEntries(catalogueElements, catalogue, scrollIndexCatalogue);
        ShowEntries(basketElements, basket, scrollIndexBasket);

        // The copper total is wrapped in a MoneyCalc so its Copper, Silver and Gold parts can be
        // shown separately.
        MoneyCalc total = new MoneyCalc(new Price { copper = TotalCopper() });
        totalCopperText.text = total.Copper.ToString();
        totalSilverText.text = total.Silver.ToString();
        totalGoldText.text = total.Gold.ToString();
    }

    // Fills the elements with the entries from start on; elements without an entry are hidden.
    void ShowEntries(OrderElementUI[] elements, List<ItemAmount> entries, int start)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            Slot slot = elements[i].slotUI.Slot;
            // Emptied first, so a hidden element never keeps an item from an earlier redraw.
            slot.RemoveItems(slot.Stack);
            if (start + i >= entries.Count)
            {
                elements[i].gameObject.SetActive(false);
                continue;
            }

            // Active before the slot fills, so the element's Awake has hooked the slot's events.
            elements[i].gameObject.SetActive(true);
            slot.ReplaceItemInstance(entries[start + i].item.CreateItemInstance());
            slot.Stack = entries[start + i].amount;
        }
    }

    Price UnitPrice(Item item)
    {
        // The item price is multiplied by the buy modifier, so a modifier of 0.9 gives 90% of the
        // price.
        return item.price * TalentAdditions.instance.priceBuyModifier.mod;
    }

    int TotalCopper()
    {
        // Each unit price is converted to copper before multiplying by the amount, so the total is
        // in copper.
        return basket.Sum(entry => UnitPrice(entry.item).ToCopper() * entry.amount);
    }

    void Checkout()
    {
        // An empty basket does nothing, not even a redraw.
        if (basket.Count == 0) return;

        // The full basket must be affordable even when only part of it will fit in the box.
        if (!Money.instance.balance.CanAfford(new Price { copper = TotalCopper() }))
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Not enough money"));
            return;
        }

        int paidCopper = 0;
        // Always takes the first entry; removing a unit shrinks or drops it. A basket of 2 bread
        // and 1 ale delivers bread, bread, then ale.
        while (basket.Count > 0)
        {
            Item item = basket[0].item;
            if (!deliveryBox.AddItemInstance(item.CreateItemInstance()))
            {
                SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Delivery box full"));
                break;
            }

            // Only units the box accepted are added to the charge.
            paidCopper += UnitPrice(item).ToCopper();
            RemoveItemFromBasket(item);
        }

        // One payment for everything delivered; nothing is charged when the box took nothing.
        if (paidCopper > 0)
            Money.instance.balance.MinusPrice(new Price { copper = paidCopper });
        UpdateOrderUI();
    }

    // Stars a few different buyable ingredients at random.
    void PickRandomIngredients()
    {
        List<Ingredient> candidates = ItemDatabaseAccessor.instance.itemDatabase.items.OfType<Ingredient>().Where(ingredient => ingredient.buyable).ToList();
        ingredients.Clear();
        // Picks without repeats until the count is reached or candidates run out: with 2 buyable
        // ingredients and a count of 3, only 2 are starred.
        while (ingredients.Count < randomIngredientsCount && candidates.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so every index of candidates can
            // be drawn.
            int index = Random.Range(0, candidates.Count);
            ingredients.Add(candidates[index]);
            candidates.RemoveAt(index);
        }
    }
}
