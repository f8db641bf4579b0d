using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window of the selected Crafter: its known recipes (shown by their first output, red when they
/// can't be made now), its fuel, and a cancel button while it crafts. Clicking a recipe crafts it when
/// the inventory holds the ingredients and the crafter the fuel; recipes with modifiers go through
/// ModifierUI first.
/// </summary>
public class CraftingUI : UISoloWindow
{
    private static CraftingUI _instance;

    public FuelUI fuelUI;
    [SerializeField] private SlotUIRecipe[] recipeSlotUIs;
    [SerializeField] private SpriteButton cancelButton;

    private Crafter crafter;
    private List<Recipe> recipes = new List<Recipe>();

    public static CraftingUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CraftingUI>();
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
        foreach (SlotUIRecipe slotUI in recipeSlotUIs)
        {
            slotUI.Slot = new Slot();
            slotUI.OnSlotLeftClick += RecipeClicked;
        }

        cancelButton.OnInteractAction += CancelCrafting;
    }

    public void SetCrafter(Crafter crafter)
    {
        this.crafter = crafter;
        fuelUI.Crafter = crafter;
        UpdateRecipes();
    }

    /// <summary>
    /// Called when a crafter's fuel changes; refreshes the shown amount and what can be made.
    /// </summary>
    public void UpdateFuel()
    {
        if (crafter == null) return;

        if (crafter.needsFuel)
            fuelUI.FuelAmount = crafter.Fuel;
        UpdateRecipes();
    }

    protected override void OpenUI()
    {
        if (open) return;

        UpdateRecipes();
        base.OpenUI();
    }

    void UpdateRecipes()
    {
        recipes = crafter.GetKnownRecipes();
        for (int i = 0; i < recipeSlotUIs.Length; i++)
        {
            SlotUIRecipe slotUI = recipeSlotUIs[i];
            bool shown = i < recipes.Count;
            slotUI.gameObject.SetActive(shown);
            if (!shown) continue;

            ItemAmount output = recipes[i].outputs[0];
            slotUI.Slot.ReplaceItemInstance(output.item.CreateItemInstance());
            slotUI.Slot.Stack = Math.Max(1, output.amount);
            slotUI.Available = HasIngredients(recipes[i]) && HasFuel(recipes[i]);
        }

        cancelButton.gameObject.SetActive(crafter.currentCrafting != null);
    }

    void RecipeClicked(SlotUI slotUI)
    {
        int index = Array.IndexOf(recipeSlotUIs, slotUI);
        if (index >= 0 && index < recipes.Count)
            TryCraft(recipes[index]);
    }

    void TryCraft(Recipe recipe)
    {
        if (!CanCraft(recipe)) return;

        if (recipe.modiferTypes != null && recipe.modiferTypes.Length > 0)
        {
            Open = false;
            ModifierUI.instance.OpenModifiers(crafter, recipe);
            return;
        }

        crafter.SetUpCrafting(recipe);
        UpdateRecipes();
    }

    /// <summary>
    /// The crafter is free, the player holds the ingredients and the crafter the fuel; otherwise an
    /// error is shown (and OnTryCraftNoFuel raised for missing fuel).
    /// </summary>
    public bool CanCraft(Recipe recipe)
    {
        string error = null;
        if (crafter.currentCrafting != null)
            error = "Currently crafting";
        else if (!HasIngredients(recipe))
            error = "Missing ingredients";
        else if (!HasFuel(recipe))
        {
            CommonReferences.instance.OnTryCraftNoFuel();
            error = "Not enough fuel";
        }

        if (error != null)
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString(error));
        return error == null;
    }

    /// <summary>
    /// The inventory and action bar together hold every ingredient in its amount (at least one, as
    /// Crafter.StartCrafting takes at least one).
    /// </summary>
    bool HasIngredients(Recipe recipe)
    {
        foreach (ItemAmount ingredient in recipe.ingredients)
        {
            if (PlayerInventory.instance.ItemCount(ingredient.item) < Math.Max(1, ingredient.amount))
                return false;
        }

        return true;
    }

    bool HasFuel(Recipe recipe)
    {
        return crafter.Fuel >= recipe.fuel;
    }

    void CancelCrafting()
    {
        if (crafter.currentCrafting == null) return;

        crafter.CancelCrafting();
        UpdateRecipes();
    }
}
