/*
 * Runs one crafting job at a time on a placed machine. Selecting it from within 1.5 units opens
 * the shared crafting UI on this crafter. SetUpCrafting builds the output instances and, by
 * default, hands them to StartCrafting, which takes ingredients and fuel, sets the Timer's finish
 * date and blocks pickup. When the Timer finishes, OutputReady flags the job, and a mouse release
 * with the UI closed drops the outputs toward the player before ResetCrafter clears the state.
 * CancelCrafting drops the inputs back instead, and LoadCrafting restores a running job from a
 * saved start minute.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(DoWork))]
[RequireComponent(typeof(Timer))]
public class Crafter : MonoBehaviour, ISelectable, IInteractable, IHoverable
{
    [SerializeField] private int fuel;
    [SerializeField] Recipe[] recipies;
    /// <summary>
    /// StartCrafting and LoadCrafting add this reason to the Placeable's pickUpBlockers, and
    /// ResetCrafter removes the same string, so the machine can't be picked up mid-job.
    /// </summary>
    private string blocker = "Currently crafting";

    /// <summary>
    /// Awake sets this once, to true if any recipe has a nonzero fuel cost.
    /// </summary>
    public bool needsFuel { get; private set; }

    public Timer timer;

    /// <summary>
    /// Non-null means the machine is busy; SetUpCrafting and StartCrafting log an error and do
    /// nothing while it is set.
    /// </summary>
    public Recipe currentCrafting;
    public ItemInstanceAmount[] currentOutputs;
    public ItemInstance[] ingredientsAdded;
    public string customOutputName;
    /// <summary>
    /// True only while a timed job runs; a zero-time recipe goes straight to outputReady and leaves
    /// this false, which CancelCrafting relies on.
    /// </summary>
    public bool crafting;
    public bool outputReady;
    [SerializeField] private OpenSound openSound;
    
    public int Fuel
    {
        get => fuel;
        set
        {
            // Fuel is clamped at zero, so with 3 fuel a cost of 5 leaves 0, not -2.
            fuel = Mathf.Max(0,value);
            CraftingUI.instance.UpdateFuel();
        }
    }

    private void Awake()
    {
        timer = GetComponent<Timer>();
        // The Timer's finish event is the only route besides a zero-time recipe that sets
        // outputReady.
        timer.OnTimerFinished += OutputReady;
        foreach (var recipe in recipies)
        {
            if (recipe.fuel != 0)
            {
                needsFuel = true;
                break;
            }
        }
    }

    public bool Select()
    {
        // Returning false in build mode keeps a click on the machine from opening the crafting UI.
        if (BuildMode.instance.Active) return false;
        
        if (Vector3.Distance(transform.position, PlayerController.instance.transform.position) > 1.5f)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Too far away"));
            return false;
        }
        CraftingUI.instance.SetCrafter(this);
        CraftingUI.instance.Open = true;
        Sound.instance.PlayOpenSound(openSound);
        CommonReferences.instance.OnAnyCrafterOpened.Invoke(this);
        return true;
    }

    public bool Deselect()
    {

        CraftingUI.instance.Open = false;
        return true;
    }

    public bool MouseUp()
    {
        // Collecting works only when the output is ready and the crafting UI is closed; with the
        // UI open it shows an error and collects nothing.
        if (outputReady == false) return false;
        if (CraftingUI.instance.Open == false)
        {
            FinishCrafting();
            return true;
        }
        SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Output is not ready"));
        return false;
    }

    public bool MouseHold()
    {
        return false;
    }

    public bool OnHover()
    {
        if (BuildMode.instance.Active == true) return true;
        MouseContext.instance.RightMouseText = LocalisationSystem.instance.GetString("Open");
        if (outputReady) MouseContext.instance.LeftMouseText = LocalisationSystem.instance.GetString("Collect");
        CursorManager.instance.SetCursor(CursorManager.CursorType.Mouse);
        return true;
    }

    public void OffHover()
    {
        
    }

    /// <summary>
    /// Each output gets a new item instance with an amount of at least 1; modifiable outputs also
    /// get the custom name, the modifier sources and a fresh ingredient set built from
    /// ingredientsAdded.
    /// </summary>
    public void SetUpCrafting(Recipe recipe, ItemInstance[] ingredientsAdded = null, string customName = null, Dictionary<IngredientModifier, List<Ingredient>> modifiers = null, bool startCrafting = true)
    {
        if (currentCrafting != null)
        {
            Debug.LogError("This crafter is already crafting!");
            return;
        }
        
        currentOutputs = new ItemInstanceAmount[recipe.outputs.Length];
        for (int i = 0; i < currentOutputs.Length; i++)
        {
            ItemInstanceAmount itemInstanceAmount;
            itemInstanceAmount.itemInstance = recipe.outputs[i].item.CreateItemInstance();
            itemInstanceAmount.amount = Math.Max(1, recipe.outputs[i].amount);
            if (itemInstanceAmount.itemInstance is IModifiable modifiable)
            {
                modifiable.CustomName = customName;
                modifiable.Modifiers = modifiers;
                modifiable.Ingredients = new HashSet<Ingredient>();
                if (ingredientsAdded != null && ingredientsAdded.Length > 0)
                {
                    foreach (var itemInstance in ingredientsAdded)
                    {
                        modifiable.Ingredients.Add(itemInstance.GetItem() as Ingredient);
                    }
                }
            }
            currentOutputs[i] = itemInstanceAmount;
        }
        if (startCrafting)
        {
            // The same currentOutputs array is passed on, and StartCrafting stores it again.
            StartCrafting(recipe, currentOutputs, ingredientsAdded, customName);
        }
            
            
    }
    
    public void StartCrafting(Recipe recipe, ItemInstanceAmount[] outputs, ItemInstance[] ingredientsAdded = null, string customName = null)
    {
        if (currentCrafting != null)
        {
            Debug.LogError("This crafter is already crafting!");
            return;
        }
            
        //Remove input items from inventory
        foreach (var ingredient in recipe.ingredients)
        {
            // Removes one item per unit, with at least one, so an ingredient with amount 0 still
            // costs one item.
            for (int i = 0; i < Math.Max(1,ingredient.amount); i++)
            {
                PlayerInventory.instance.RemoveItem(ingredient.item);
            }
        }
        // Goes through the Fuel setter, so the result is clamped and the fuel UI refreshes.
        if (recipe.fuel > 0) Fuel -= recipe.fuel;

        currentCrafting = recipe;
        currentOutputs = outputs;
        customOutputName = customName;
        this.ingredientsAdded = ingredientsAdded;
        StartCraftingTimer();

        // The deselect comes after the job state is set.
        SelectObject.instance.Deselect();
        
        GetComponent<Placeable>().pickUpBlockers.Add(blocker);
    }

    /// <summary>
    /// Restores a saved job without taking ingredients or fuel again; startCrafting is false, so
    /// SetUpCrafting only rebuilds the outputs.
    /// </summary>
    public void LoadCrafting(Recipe recipe, ItemInstance[] ingredientsAdded, Dictionary<IngredientModifier, List<Ingredient>> modSources, string customName, ulong startedMin)
    {
        SetUpCrafting(recipe, ingredientsAdded, customName, modSources, false);
        
        currentCrafting = recipe;
        customOutputName = customName;
        this.ingredientsAdded = ingredientsAdded;
        crafting = true;
        // The finish date is the saved start plus the recipe time divided by the crafting-speed
        // modifier, the same formula StartCraftingTimer uses from the current date.
        timer.LoadTimer(GameDate.MinToGameDate(startedMin) + currentCrafting.time / TalentAdditions.instance.craftingSpeedModifier.mod, startedMin);
        GetComponent<Placeable>().pickUpBlockers.Add(blocker);
        
    }

    public void FinishCrafting()
    {
        // Experience gems spawn only when there are outputs to drop.
        if (currentOutputs != null)
        {
            foreach (var output in currentOutputs)
            {
                CreateOutputDroppedItem(output);
                CommonReferences.instance.OnAnyItemCrafted.Invoke(output.itemInstance);
            }

            SkillPointSystem.instance.SpawnExpGems(currentCrafting.exp, transform.position);
        }
        ResetCrafter();
    }
    
    public void CancelCrafting()
    {
        // Every recipe ingredient is dropped back at its recipe amount, plus one of each extra
        // added ingredient.
        foreach (var ingredient in currentCrafting.ingredients)
        {
            // Item 86 is refunded only if the timer had not started, matching StartCraftingTimer,
            // which already dropped item 31 for it; a zero-time recipe is ready without crafting.
            if ((!crafting && !outputReady) || ingredient.item.id != 86)
            {
                CreateIngredientDroppedItem(ingredient);  
            }
        }
        if (ingredientsAdded != null)
        {
            foreach (var ingredient in ingredientsAdded)
            {
                CreateIngredientDroppedItemInstance(ingredient);
            }
        }

        // The refund goes through the Fuel setter, so the fuel UI is updated.
        Fuel += currentCrafting.fuel;
        ResetCrafter();
        SelectObject.instance.Deselect();
    }

    public bool InteractSelected()
    {
        return false;
    }

    /// <summary>
    /// Clears the job flags and the pickup blocker but leaves currentOutputs and customOutputName
    /// as they are; SetUpCrafting and StartCrafting overwrite them on the next job.
    /// </summary>
    public void ResetCrafter()
    {
        currentCrafting = null;
        timer.EndTimer();
        outputReady = false;
        crafting = false;
        ingredientsAdded = null;
        GetComponent<Placeable>().pickUpBlockers.Remove(blocker);
    }

    public Recipe[] GetRecipes()
    {
        return recipies;
    }

    /// <summary>
    /// Non-talent recipes are always listed; talent recipes only once TalentAdditions has them in
    /// knownRecipes.
    /// </summary>
    public List<Recipe> GetKnownRecipes()
    {
        List<Recipe> knownRecipes = new List<Recipe>();
        foreach (var recipe in GetRecipes())
        {
            if (recipe.talent == false)
            {
                knownRecipes.Add(recipe);
            }
            else if (TalentAdditions.instance.knownRecipes.Contains(recipe))
            {
                knownRecipes.Add(recipe);
            }
        }

        return knownRecipes;
    }

    void StartCraftingTimer()
    {
        //Gives back the empty bucket of each bucket of water used
        foreach (var ingredient in currentCrafting.ingredients)
        {
            // For each item 86 ingredient, item 31 is dropped in the same amount, with at least 1.
            if (ingredient.item.id == 86)
            {
                var emptyBucket = new ItemAmount
                {
                    item = ItemDatabaseAccessor.instance.GetItem(31),
                    amount = Math.Max(1, ingredient.amount)
                };
                CreateIngredientDroppedItem(emptyBucket);
            }
        }
        
        // A zero-time recipe is ready at once and never starts the Timer, so crafting stays false.
        if (currentCrafting.time.IsZero() == true)
        {
            OutputReady();
        }
        else
        {
            // A modifier of 2 halves the duration; the finish date is absolute game time.
            StartTimer(WorldTime.instance.CurrentGameDate + currentCrafting.time/TalentAdditions.instance.craftingSpeedModifier.mod);
        }
        CommonReferences.instance.OnCraftingStarted.Invoke(currentCrafting);
    }
    
    void StartTimer(GameDate finishedDate)
    {
        timer.DateFinished = finishedDate;
        crafting = true;
    }

    void OutputReady()
    {
        outputReady = true;
    }
    
    /// <summary>
    /// Drops the extra ingredients outside of the crafting machine for the user to take
    /// </summary>
    void CreateIngredientDroppedItem(ItemAmount ingredient)
    {
        // Items spawn 0.3 units from the machine toward the player and are pushed that way at half
        // the unit direction.
        var playerDir = (PlayerController.instance.transform.position - transform.position).normalized;

        DroppedItem.SpawnDroppedItem(transform.position + 0.3f * playerDir, ingredient.item, Math.Max(1, ingredient.amount), playerDir * 0.5f);
    }

    void CreateOutputDroppedItem(ItemInstanceAmount output)
    {
        var playerDir = (PlayerController.instance.transform.position - transform.position).normalized;

        // The amount is scaled by the yield modifier, rounded and kept at least 1: amount 2 with
        // mod 1.5 gives 3; amount 2 with mod 0.2 gives 0.4, which rounds to 0 and becomes 1.
        DroppedItem.SpawnDroppedItem(transform.position + 0.3f * playerDir, output.itemInstance, Math.Max(1,Mathf.RoundToInt(output.amount*TalentAdditions.instance.craftingYield.mod)), playerDir * 0.5f);
    }

    void CreateIngredientDroppedItemInstance(ItemInstance ingredient)
    {
        var playerDir = (PlayerController.instance.transform.position - transform.position).normalized;

        DroppedItem.SpawnDroppedItem(transform.position + 0.3f * playerDir, ingredient, 1, playerDir * 0.5f);
    }

}
