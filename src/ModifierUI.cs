using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Second step of crafting a recipe with modifiers: the player puts up to three ingredients of the
/// recipe's modifier types into the slots (with the mouse); the recipe's needed types must be among
/// them. Crafting uses them up and gives the output the modifiers they bring. Closing the window
/// gives back what is left in the slots.
/// </summary>
public class ModifierUI : UISoloWindow
{
    private static ModifierUI _instance;

    // Shows the modifier types the recipe needs (text on its TextMeshPro).
    public GameObject displayRequirements;
    [SerializeField] private SlotUI[] modifierSlotUIs;
    [SerializeField] private SpriteButton craftButton;

    public System.Action<Crafter, Recipe> OnOpenUI = delegate { };
    public System.Action OnRequirementNotMet = delegate { };

    private Crafter crafter;
    private Recipe recipe;

    public static ModifierUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ModifierUI>();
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
        foreach (SlotUI slotUI in modifierSlotUIs)
        {
            slotUI.Slot = new Slot { singleItem = true };
            slotUI.OnSlotLeftClick += Utils.SlotLeftClicked;
            slotUI.OnSlotRightClick += Utils.SlotRightClicked;
        }

        craftButton.OnInteractAction += Craft;
    }

    public void OpenModifiers(Crafter crafter, Recipe recipe)
    {
        this.crafter = crafter;
        this.recipe = recipe;

        foreach (SlotUI slotUI in modifierSlotUIs)
        {
            slotUI.Slot.allowedIngredientTypes = new HashSet<IngredientType>(recipe.modiferTypes);
        }

        displayRequirements.GetComponent<TextMeshPro>().text = string.Join(", ", recipe.modiferNeeded.Select(type => LocalisationSystem.instance.GetString(type.ToString())));

        Open = true;
        OnOpenUI(crafter, recipe);
    }

    /// <summary>
    /// Each IngredientModifier maps to the ingredients that bring it; null ingredients are skipped.
    /// </summary>
    public Dictionary<IngredientModifier, List<Ingredient>> CreateModifiers(Ingredient ingredient1, Ingredient ingredient2, Ingredient ingredient3)
    {
        Dictionary<IngredientModifier, List<Ingredient>> modifiers = new Dictionary<IngredientModifier, List<Ingredient>>();
        foreach (Ingredient ingredient in new[] { ingredient1, ingredient2, ingredient3 })
        {
            if (ingredient == null) continue;

            foreach (IngredientModifier modifier in ingredient.modifiers)
            {
                if (!modifiers.TryGetValue(modifier, out List<Ingredient> sources))
                {
                    sources = new List<Ingredient>();
                    modifiers.Add(modifier, sources);
                }
                sources.Add(ingredient);
            }
        }

        return modifiers;
    }

    void Craft()
    {
        ItemInstance[] added = modifierSlotUIs.Where(slotUI => !slotUI.Slot.IsSlotEmpty()).Select(slotUI => slotUI.Slot.itemInstance).ToArray();
        Ingredient[] ingredients = added.Select(itemInstance => itemInstance.GetItem() as Ingredient).ToArray();

        // Every needed type must be covered, as many times as it is listed.
        foreach (IGrouping<IngredientType, IngredientType> needed in recipe.modiferNeeded.GroupBy(type => type))
        {
            if (ingredients.Count(ingredient => ingredient.ingredientType == needed.Key) < needed.Count())
            {
                OnRequirementNotMet();
                SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Requirement not met"));
                return;
            }
        }

        if (!CraftingUI.instance.CanCraft(recipe))
            return;

        Dictionary<IngredientModifier, List<Ingredient>> modifiers = CreateModifiers(ingredients.ArrayGetValue(0), ingredients.ArrayGetValue(1), ingredients.ArrayGetValue(2));

        // The slots are emptied first: their items now belong to the crafter (refunded on cancel).
        foreach (SlotUI slotUI in modifierSlotUIs)
        {
            slotUI.Slot.RemoveItems(slotUI.Slot.Stack);
        }

        crafter.SetUpCrafting(recipe, added, null, modifiers);
        Open = false;
    }

    protected override void CloseUI()
    {
        if (!open) return;

        base.CloseUI();
        foreach (SlotUI slotUI in modifierSlotUIs)
        {
            Slot slot = slotUI.Slot;
            while (!slot.IsSlotEmpty())
            {
                PlayerInventory.instance.AddItemInstanceInventory(slot.itemInstance);
                slot.RemoveItem();
            }
        }
    }
}
