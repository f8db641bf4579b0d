/*
 * Copies the running game into plain serializable fields and later rebuilds the scene from them.
 * SaveGame reads the live singletons and scene objects and turns items, placed furniture, crops,
 * dirt, quests, the character's look and other state into ids, numbers and nested save records.
 * LoadGame reverses each step, mostly by destroying what is in the scene and instantiating fresh
 * objects from those records. Item instances and placed objects each map onto a small class
 * hierarchy whose runtime type records which extra data was kept, and the loaders pick the
 * matching branch with as-casts. Every section runs in its own try block that only logs, so a
 * failing part leaves the others saved or loaded and keeps whatever its own fields held before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The class and every nested save type carry [Serializable], so the whole graph of private fields
/// and nested records can go to .NET or Unity serialization as one object. All state lives in
/// instance fields that SaveGame fills and LoadGame reads.
/// </summary>
[Serializable]
public class SaveData
{
    /// <summary>
    /// Wallet balance as one copper count, taken from Money.instance.balance.ToCopper() and handed
    /// back to UpdateMoney on load.
    /// </summary>
    private int money;

    /// <summary>
    /// Item ids of the ingredients held by OrderUI. On load, ids that do not resolve to an
    /// Ingredient are dropped by OfType, so the restored list can be shorter.
    /// </summary>
    private int[] ingredients;

    /// <summary>
    /// Ids of content locks that were unlocked at save time. Locks that are not in this array are
    /// left as they are on load; nothing gets locked again.
    /// </summary>
    private ContentLockID[] unlockedContent;

    [Serializable]
    private struct BeerTapSave
    {
        public int id;
        public SlotSave slotSave;

        public BeerTapSave(int id, SlotSave slotSave)
        {
            this.id = id;
            this.slotSave = slotSave;
        }
    }

    /// <summary>
    /// Holds only taps whose keg slot had an item instance that resolved to a database item; empty
    /// taps are not recorded.
    /// </summary>
    private BeerTapSave[] beerTaps;

    [Serializable]
    private struct SlotSave
    {
        public ItemInstanceSave itemInstanceSave;
        public int stack;
    }

    /// <summary>
    /// One entry per action bar slot, in slot order, so entry i is restored into slot i.
    /// </summary>
    private SlotSave[] itemsInActionBar;

    /// <summary>
    /// Uses the same position-for-position layout as the action bar, for the main inventory.
    /// </summary>
    private SlotSave[] itemsInInventory;

    /// <summary>
    /// Uses the same layout for the slots of OrderUI's delivery box.
    /// </summary>
    private SlotSave[] orderBox;

    [Serializable]
    private class ItemInstanceSave
    {
        public int itemID;
        public Quality quality;
    }

    [Serializable]
    private class FoodInstanceSave : ItemInstanceSave
    {
        public int[] ingredientsID;
        public string customName;
    }

    [Serializable]
    private class KegInstanceSave : FoodInstanceSave
    {
        public int beersLeft;
    }

    [Serializable]
    private class BeerInstanceSave : ItemInstanceSave
    {
        public KegInstanceSave kegSource;
    }

    /// <summary>
    /// Holds top-level placed objects only. Anything resting on a surface is stored inside its
    /// parent's itemsOnSurface instead.
    /// </summary>
    private PlacedItemSave[] placedItemsSave;

    [Serializable]
    private class PlacedItemSave
    {
        public int itemID;

        public bool active;
        public int alternative;

        public Vector3Save position;
        public Vector3Save rotation;
        public Vector3Save scale;

        public bool flipX;
        public bool flipY;

        public Direction direction;

        /// <summary>
        /// Recursive, because each entry can carry its own itemsOnSurface. Objects stacked on
        /// objects are therefore saved and rebuilt level by level.
        /// </summary>
        public PlacedItemSave[] itemsOnSurface;

        /// <summary>
        /// Null when the object has no Container; otherwise it holds one SlotSave per container
        /// slot in slot order.
        /// </summary>
        public SlotSave[] slots;
    }

    [Serializable]
    private class PlacedItemSeatSave : PlacedItemSave
    {
        public Direction[] seatDirections;
    }

    [Serializable]
    private class PlacedItemCrafterSave : PlacedItemSave
    {
        public int currentCraftingID;
        public int fuel;
        public ItemInstanceSave[] ingredientsAdded;
        public string customOutputName;
        /// <summary>
        /// Taken from crafter.timer.dateStartedMin and passed unchanged to Crafter.LoadCrafting on
        /// load.
        /// </summary>
        public ulong startedMin;
    }

    [Serializable]
    private class PlacedItemTableSave : PlacedItemSave
    {
        public float dirtiness;
    }

    [Serializable]
    private class PlacedItemFirePlaceSave : PlacedItemSave
    {
        public SlotSave fuelItem;
        public float currentFuelLevel;
        public bool on;
    }

    [Serializable]
    private class PlacedItemBedSave : PlacedItemSave
    {
        public bool bedMade;
    }

    /// <summary>
    /// Only itemsOnSurface and slots are filled. The bar is a scene object found through BarManager
    /// and is never instantiated from this record.
    /// </summary>
    private PlacedItemSave barSave;

    /// <summary>
    /// GameDate copied from WorldTime on save and assigned back on load.
    /// </summary>
    private GameDate currentTime;

    /// <summary>
    /// Ids of learnt talents. Loading also re-adds every recipe those talents grant.
    /// </summary>
    private int[] talentsLearntIDs;

    /// <summary>
    /// Skill points still unspent, one value each for physical, mental and nature.
    /// </summary>
    private SkillPoints skillPoints;

    /// <summary>
    /// Experience progress toward the next skill point in each of the three branches. LoadTalents
    /// checks it for null before use.
    /// </summary>
    private SkillPoints skillPointsProgress;

    [Serializable]
    private struct DroppedItemSave
    {
        public SlotSave droppedItem;
        public Vector3Save droppedItemLocation;
    }

    private DroppedItemSave[] droppedItemSaves;

    /// <summary>
    /// Reputation milestone, restored together with tavernProgress in one LoadTavernRep call.
    /// </summary>
    private int tavernRep;

    /// <summary>
    /// Reputation experience within the current milestone.
    /// </summary>
    private int tavernProgress;

    [Serializable]
    private class ExpSave
    {
        public int expModID;
        public int learntSlots;
    }

    /// <summary>
    /// Tavern experience read from and written back to TavernManager.TavernXP.
    /// </summary>
    private int expAmount;

    private ExpSave[] expSaves;

    [Serializable]
    private struct FloorDirtSave
    {
        public int spriteIndex;
        public bool flipX;
        public bool flipY;
        public Vector3Save position;
        public Vector3Save rotation;
    }

    private FloorDirtSave[] floorDirtSaves;

    [Serializable]
    private struct CropSave
    {
        public Vector3Save position;
        public int cropID;
        public int growstage;
    }

    private CropSave[] cropSaves;

    /// <summary>
    /// The player's name and appearance, filled by SaveCharacter.
    /// </summary>
    private CharacterSave characterSave;

    [Serializable]
    private struct EventSave
    {
        public EventType eventType;
        public GameDate eventDate;
        public string eventDescription;
    }

    [Serializable]
    public struct QuestSave
    {
        public int questID;
        public int questProgress;

        public QuestSave(int questID, int questProgress)
        {
            this.questID = questID;
            this.questProgress = questProgress;
        }
    }

    [Serializable]
    public struct RandomOrderQuestSave
    {
        public string name;
        public string description;
        public RewardSave rewardSave;
        public int requiredAmount;
        public int itemID;
        public Tag[] tags;
        public IngredientType[] ingredientType;
        public int[] ingredientIDs;
        public IngredientModifier[] modifiers;
    }

    [Serializable]
    public struct RewardSave
    {
        public int exp;
        public ItemAmountSave[] itemAmountSaves;
    }

    [Serializable]
    public struct ItemAmountSave
    {
        public int id;
        public int amount;

        public ItemAmountSave(int id, int amount)
        {
            this.id = id;
            this.amount = amount;
        }
    }

    private EventSave[] eventSaves;

    private QuestSave[] questSaves;

    private RandomOrderQuestSave[] randomOrderQuestInfoSaves;

    /// <summary>
    /// Ids of tutorial pop-ups already seen.
    /// </summary>
    private int[] tutorialPopUpIDs;
    /// <summary>
    /// Ids of pop-ups whose SetUp is called again on load.
    /// </summary>
    public int[] popUpsToReloadIDs;

    [Serializable]
    private struct RentedRoomSave
    {
        public int roomNumber;
        public CharacterSave customer;

        public RentedRoomSave(int roomNumber, CharacterSave customer)
        {
            this.roomNumber = roomNumber;
            this.customer = customer;
        }
    }

    private RentedRoomSave[] rentedRoomSaves;

    [Serializable]
    private class CatSave
    {
        public float relationship;

        public CatSave(float relationship)
        {
            this.relationship = relationship;
        }
    }

    /// <summary>
    /// Null when no cat existed at any save so far. LoadCat then removes the current cat and spawns
    /// none.
    /// </summary>
    private CatSave catSave;

    [Serializable]
    public struct CharacterSave
    {
        public string name;
        public string eyebrows;
        public ColorSave eyebrowsColor;
        public string hair;
        public ColorSave hairColor;
        public string facialHair;
        public ColorSave facialHairColor;
        public string eyes;
        public ColorSave eyesColor;
        public string skin;
        public ColorSave skinColor;
        public string arms;
        public ColorSave armsColor;
        public string shirt;
        public ColorSave shirtColor;
        public string body;
        public ColorSave bodyColor;
        public string legs;
        public ColorSave legsColor;
        public string feet;
        public ColorSave feetColor;
        public string back;
        public ColorSave backColor;
        public string cloak;
        public ColorSave cloakColor;
        public string hip;
        public ColorSave hipColor;
        public string hat;
        public ColorSave hatColor;
    }

    [Serializable]
    public struct ColorSave
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    /// <summary>
    /// Trend lists are stored as item ids, current and next, for food, drink and ingredients.
    /// LoadTrends restores them only if all six arrays are present.
    /// </summary>
    private int[] foodTrendsCurrent;
    private int[] drinkTrendsCurrent;
    private int[] ingredientTrendsCurrent;
    private int[] foodTrendsNext;
    private int[] drinkTrendsNext;
    private int[] ingredientTrendsNext;
    /// <summary>
    /// Days left before the trends swap. LoadTrends replaces a value of 0 or less with 4, so a
    /// saved 0 loads as 4 and a saved 3 stays 3.
    /// </summary>
    private int daysToNextTrend;

    /// <summary>
    /// Fills every field from the live game, each section in its own try so a throw only logs its
    /// message and leaves that section's fields as they were. Beer taps are kept only when the keg
    /// slot's item resolves. Unlocked content walks ContentLocksManager's dictionary and stores
    /// each unlocked lock's own contentLockID, which LoadGame later uses as the dictionary key.
    /// </summary>
    public void SaveGame()
    {
        //Time and currency
        try { SaveCurrentTime(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Player inventory and action bar
        try { SaveItemsInInventory(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Placed item positions
        try { SavePlacedItems(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Bar manager
        try { SaveBar(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Talent tree
        try { SaveTalents(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Dropped items
        try { SaveDroppedItems(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Tavern reputation
        try { SaveTavernRep(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Skill EXP
        try { SaveExp(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Dirt
        try { SaveFloorDirt(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Crops
        try { SaveCrops(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Character Creator
        try { characterSave = SaveCharacter(PlayerController.instance.GetComponent<CharacterCreator>()); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Save input rebinding
        try { SaveKeybinds(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Events
        try { SaveEvents(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Quests
        try { SaveQuests(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Tutorial pop ups
        try { SaveTutorialPopUps(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Tutorial disabled
        try { tutorialEnabled = TutorialManager.instance.TutorialEnabled; }
        catch (Exception e) { Debug.Log(e.Message); }

        //Wallet
        try { money = Money.instance.balance.ToCopper(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Ingredients that can be added via lighter
        try { ingredients = (from i in OrderUI.instance.ingredients select i.id).ToArray(); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Beer taps
        try { beerTaps = UnityEngine.Object.FindObjectsOfType<BeerTap>().Where(b => b.kegSlot != null && b.kegSlot.itemInstance != null && b.kegSlot.itemInstance.GetItem() != null)
                                                        .Select(b =>  new BeerTapSave(b.id, SlotToSlotSave(b.kegSlot)))
                                                        .ToArray(); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Unlocked content
        try
        {
            // Built as a list first because the number of unlocked locks is not known until the
            // dictionary has been walked.
            List<ContentLockID> unlockedContentList = new List<ContentLockID>();

            foreach (KeyValuePair<ContentLockID, ContentLock> cl in ContentLocksManager.instance.contentLocks)
            {
                if (cl.Value.unlocked)
                {
                    unlockedContentList.Add(cl.Value.contentLockID);
                }
            }

            unlockedContent = unlockedContentList.ToArray();
        }
        catch (Exception e) { Debug.Log(e.Message); }

        // Rented rooms
        try { SaveRentedRoom(); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Cat
        try { SaveCat(); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Trends
        try { SaveTrends(); }
        catch (Exception e) { Debug.Log(e.Message); }
    }

    /// <summary>
    /// Applies the fields back to the game in the same section order as SaveGame, each section
    /// guarded so one failure does not stop the rest. The tutorial is only ever disabled here,
    /// never enabled. For beer taps, every tap in the scene takes the first saved record with its
    /// id, and taps without one keep their keg. A null field, such as beerTaps, is skipped or
    /// throws inside its own section.
    /// </summary>
    public void LoadGame()
    {
        //Time and currency
        try { LoadCurrentTime(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Player inventory and action bar
        try { LoadItemsInInventory(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Placed item positions
        try { LoadPlacedItems(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Bar manager
        try { LoadBar(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Talent tree
        try { LoadTalents(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Dropped items
        try { LoadDroppedItems(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Tavern reputation
        try { LoadTavernRep(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Skill EXP
        try { LoadExp(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Dirt
        try { LoadFloorDirt(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Crops
        try { LoadCrops(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Character Creator
        try { LoadCharacter(characterSave, PlayerController.instance.GetComponent<CharacterCreator>()); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Load input rebinding
        try { LoadKeybinds(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Events
        try { LoadEvents(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Quests
        try { LoadQuests(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Tutorial Pop ups
        try { LoadTutorialPopUps(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Tutorial disabled
        try { if (!tutorialEnabled) { TutorialManager.instance.DisableTutorial(); }}
        catch (Exception e) { Debug.Log(e.Message); }

        //Wallet
        try { Money.instance.balance.UpdateMoney(money); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Ingredients that can be added via lighter
        try { OrderUI.instance.ingredients = ingredients.Select(id => ItemDatabaseAccessor.instance.GetItem(id)).OfType<Ingredient>().ToList(); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Beer taps
        try { if (beerTaps != null) { foreach (var beerTap in UnityEngine.Object.FindObjectsOfType<BeerTap>()) { var searchResult = beerTaps.Where(b => b.id == beerTap.id); if (searchResult.Any()) { SlotSaveToSlot(searchResult.First().slotSave, beerTap.kegSlot); } } }}
        catch (Exception e) { Debug.Log(e.Message); }

        // Unlocked content
        try
        {
            // A null unlockedContent makes this foreach throw, which is logged by the catch below.
            // Ids no longer in the manager's dictionary are ignored through TryGetValue.
            foreach (ContentLockID id in unlockedContent)
            {
                ContentLock contentLock;
                if (ContentLocksManager.instance.contentLocks.TryGetValue(id, out contentLock))
                {
                    contentLock.LoadUnlocked();
                }
            }
        }
        catch (Exception e) { Debug.Log(e.Message); }

        // Rented rooms
        try { LoadRentedRoom(); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Cat
        try { LoadCat(); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Trends
        try { LoadTrends(); }
        catch (Exception e) { Debug.Log(e.Message); }
    }

    /// <summary>
    /// Each of the three slot arrays is saved in its own try, so a missing singleton only loses its
    /// own array.
    /// </summary>
    private void SaveItemsInInventory()
    {
        //Actionbar items
        try { itemsInActionBar = SaveSlots(ActionBarInventory.instance.slots); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Inventory items
        try { itemsInInventory = SaveSlots(Inventory.instance.slots); }
        catch (Exception e) { Debug.Log(e.Message); }

        //Order Box items
        try { orderBox = SaveSlots(OrderUI.instance.deliveryBox.slots); }
        catch (Exception e) { Debug.Log(e.Message); }
    }

    /// <summary>
    /// Each slot array is restored separately by index. The live arrays are passed by ref, and
    /// LoadSlots writes into the existing Slot objects.
    /// </summary>
    private void LoadItemsInInventory()
    {
        // ActionBarInventory
        try { LoadSlots(itemsInActionBar, ref ActionBarInventory.instance.slots); }
        catch (Exception e) { Debug.Log(e.Message); }

        // Inventory
        try { LoadSlots(itemsInInventory, ref Inventory.instance.slots); }
        catch (Exception e) { Debug.Log(e.Message); }

        // OrderUI box slots
        try { LoadSlots(orderBox, ref OrderUI.instance.deliveryBox.slots); }
        catch (Exception e) { Debug.Log(e.Message); }
    }

    /// <summary>
    /// Produces exactly one SlotSave per slot so positions survive. For example, slots holding
    /// [sword, empty, potion] give three entries, with the middle one default. A slot whose item
    /// does not resolve, or whose conversion throws, is written as an empty default entry.
    /// </summary>
    private SlotSave[] SaveSlots(Slot[] slots)
    {
        List<SlotSave> allSlots = new List<SlotSave>();

        for (int i = 0; i < slots.Length; i++)
        {
            try
            {
                if (slots[i].itemInstance != null && slots[i].itemInstance.GetItem() != null)
                {
                    SlotSave slotSave = SlotToSlotSave(slots[i]);

                    allSlots.Add(slotSave);
                }
                else
                {
                    allSlots.Add(new SlotSave());
                }
            }
            // A slot that fails still takes its place, so later slots keep their indices.
            catch (Exception e) { Debug.Log(e.Message); allSlots.Add(new SlotSave()); }
        }

        return allSlots.ToArray();
    }

    /// <summary>
    /// Walks the saved array, not the live one. Live slots past the saved length are left
    /// untouched. A saved entry past the live length throws on slots[i], which is logged for that
    /// index only.
    /// </summary>
    private void LoadSlots(SlotSave[] slotSaves, ref Slot[] slots)
    {
        for (int i = 0; i < slotSaves.Length; i++)
        {
            try
            {
                // An itemID of 0 is checked as well as null, so a record that names no item also
                // empties the slot.
                if (slotSaves[i].itemInstanceSave == null || slotSaves[i].itemInstanceSave.itemID == 0)
                {
                    // No item, so removes the item from the slot if it's there
                    slots[i].RemoveItems(slots[i].Stack);
                }
                else
                {
                    SlotSaveToSlot(slotSaves[i], slots[i]);
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// Wraps the slot's stack count and its converted item instance. The caller has to make sure
    /// itemInstance is set, since ItemInstanceToSave reads GetItem().id on it.
    /// </summary>
    private SlotSave SlotToSlotSave(Slot slot)
    {
        return new SlotSave { stack = slot.Stack, itemInstanceSave = ItemInstanceToSave(slot.itemInstance) };
    }

    /// <summary>
    /// Chooses the save subclass from the instance's runtime type: a keg becomes a KegInstanceSave,
    /// other food a FoodInstanceSave, beer a BeerInstanceSave and anything else the base record.
    /// Afterward it fills the fields every record shares. The keg test sits inside the food branch,
    /// so a KegInstance is only recognised when it is also a FoodInstance.
    /// </summary>
    private ItemInstanceSave ItemInstanceToSave(ItemInstance itemInstance)
    {
        ItemInstanceSave itemInstanceSave;

        // Create save file
        FoodInstance foodInstance;
        KegInstance kegInstance;
        if ((foodInstance = itemInstance as FoodInstance) != null)
        {
            if ((kegInstance = itemInstance as KegInstance) != null)
            {
                itemInstanceSave = KegInstanceToSave(kegInstance);
            }
            else
            {
                itemInstanceSave = new FoodInstanceSave();
            }
            
            // Both the keg and the plain food record are FoodInstanceSave, so this cast succeeds
            // on either branch and the custom name and ingredients are written for both.
            FoodInstanceSave foodInstanceSave = itemInstanceSave as FoodInstanceSave;
            foodInstanceSave.customName = foodInstance.CustomName;
            
            // Set FoodInstance Specific
            if (foodInstance.Ingredients != null && foodInstance.Ingredients.Count > 0)
            {
                // Writes null ingredients as 0. For example, an ingredient set [12, null, 7] is
                // saved as [12, 0, 7]. An empty or null set leaves ingredientsID null.
                foodInstanceSave.ingredientsID = foodInstance.Ingredients.Select(x => (x == null) ? 0 : x.id).ToArray();
            }
        }
        else
        {
            BeerInstance beerInstance;
            if ((beerInstance = itemInstance as BeerInstance) != null)
            {
                // Saves the keg recursively through this same method.
                itemInstanceSave = new BeerInstanceSave { kegSource = ItemInstanceToSave(beerInstance.kegSource) as KegInstanceSave };
            }
            else
            {
                itemInstanceSave = new ItemInstanceSave();
            }
        }

        // Set Shared
        itemInstanceSave.itemID = itemInstance.GetItem().id;
        itemInstanceSave.quality = itemInstance.quality; // Save quality for items for legacy save

        return itemInstanceSave;
    }

    /// <summary>
    /// Rebuilds the item instance from the record and copies stack and quality. If the item id is
    /// not in the database, the slot ends up with a null itemInstance but still receives the saved
    /// stack count and is flagged dirty.
    /// </summary>
    private void SlotSaveToSlot(SlotSave slotSave, Slot slot)
    {
        // Create ItemInstance
        slot.itemInstance = ItemInstanceLoad(slotSave.itemInstanceSave);

        if (slot.itemInstance != null)
        {
            slot.itemInstance.quality = slotSave.itemInstanceSave.quality; // Load quality for items for legacy save
        }
        
        // Set Shared
        slot.Stack = slotSave.stack;
        slot.isDirty = true;
    }

    /// <summary>
    /// Looks up the item and lets the item create its own instance type. The restoring branch
    /// therefore follows the created instance, not the saved record. Returns null and logs when the
    /// id is unknown.
    /// </summary>
    private ItemInstance ItemInstanceLoad(ItemInstanceSave save)
    {
        Item item = ItemDatabaseAccessor.instance.GetItem(save.itemID);

        if (item == null)
        {
            Debug.Log("Could not find item with id: " + save.itemID + " in the database!");
            return null;
        }

        ItemInstance itemInstance = item.CreateItemInstance();

        FoodInstance foodInstance;
        if ((foodInstance = itemInstance as FoodInstance) != null)
        {
            // Expects save to be a FoodInstanceSave; a plain base record cast with as reaches
            // FoodInstanceLoad as null.
            FoodInstanceLoad(foodInstance, save as FoodInstanceSave);

            KegInstance kegInstance;
            if ((kegInstance = itemInstance as KegInstance) != null)
            {
                // Checked after the food data is loaded, because a keg instance is also a food
                // instance and needs both parts.
                KegInstanceLoad(kegInstance, save as KegInstanceSave);
            }
        }
        else
        {
            BeerInstance beerInstance;
            if ((beerInstance = itemInstance as BeerInstance) != null)
            {
                // Restores the source keg recursively. The as-casts leave kegSource null when the
                // nested record or the created instance is not a keg.
                beerInstance.kegSource = ItemInstanceLoad((save as BeerInstanceSave).kegSource) as KegInstance;
            }
        }

        return itemInstance;
    }

    /// <summary>
    /// Returns null when the looked-up item is missing or is not an Ingredient, because of the
    /// as-cast.
    /// </summary>
    private Ingredient GetIngredientFromSave(int[] ingredientIDs, int index)
    {
        int id = Utils.ArrayGetValue(ingredientIDs, index);
        Item item = ItemDatabaseAccessor.instance.GetItem(id);

        return (item as Ingredient);
    }

    /// <summary>
    /// Writes the keg-only count and the food fields onto a new keg record. ItemInstanceToSave then
    /// sets itemID and quality on it like any other record.
    /// </summary>
    private KegInstanceSave KegInstanceToSave(KegInstance kegInstance)
    {
        KegInstanceSave kegInstanceSave = new KegInstanceSave();

        // Save KegInstance Specific
        kegInstanceSave.beersLeft = kegInstance.beersLeft;

        // Save FoodInstance Specific
        kegInstanceSave.customName = kegInstance.CustomName;
        if (kegInstance.Ingredients != null && kegInstance.Ingredients.Count > 0)
        {
            kegInstanceSave.ingredientsID = kegInstance.Ingredients.Select(x => (x == null) ? 0 : x.id).ToArray();
        }

        return kegInstanceSave;
    }

    /// <summary>
    /// Rebuilds up to three ingredients from the first three saved ids into a HashSet, so
    /// duplicates collapse. For example, ids [5, 5, 9] give the set {5, 9}, while the modifiers are
    /// still built from all three raw values (5, 5, 9). A null or empty id array leaves the
    /// instance's ingredients and modifiers untouched.
    /// </summary>
    private void FoodInstanceLoad(FoodInstance foodInstance, FoodInstanceSave foodInstanceSave)
    {
        // Load FoodInstance Specific
        foodInstance.CustomName = foodInstanceSave.customName;
        if (foodInstanceSave.ingredientsID != null && foodInstanceSave.ingredientsID.Length != 0)
        {
            Ingredient ingredient1 = GetIngredientFromSave(foodInstanceSave.ingredientsID, 0);
            Ingredient ingredient2 = GetIngredientFromSave(foodInstanceSave.ingredientsID, 1);
            Ingredient ingredient3 = GetIngredientFromSave(foodInstanceSave.ingredientsID, 2);

            foodInstance.Ingredients = new HashSet<Ingredient>
            {
                ingredient1,
                ingredient2,
                ingredient3
            };

            // A HashSet holds at most one null, so a single Remove clears every missing
            // ingredient.
            if (foodInstance.Ingredients.Contains(null))
            {
                foodInstance.Ingredients.Remove(null);
            }

            foodInstance.Modifiers = ModifierUI.instance.CreateModifiers(ingredient1, ingredient2, ingredient3);
        }
    }

    /// <summary>
    /// Food data is already restored by FoodInstanceLoad, so this only restores the beer count.
    /// </summary>
    private void KegInstanceLoad(KegInstance kegInstance, KegInstanceSave kegInstanceSave)
    {
        // Load KegInstance Specific
        kegInstance.beersLeft = kegInstanceSave.beersLeft;
    }

    /// <summary>
    /// Saves every enabled top-level placeable in the scene. Items sitting on a surface are skipped
    /// because their parent records them in itemsOnSurface. Records with itemID 0, which
    /// PlaceableToPlaceItemSave returns when the ItemSetup has no item, are dropped. Each placeable
    /// is handled in its own try.
    /// </summary>
    public void SavePlacedItems()
    {
        List<PlacedItemSave> itemsSaveList = new List<PlacedItemSave>();

        foreach (Placeable placeable in UnityEngine.Object.FindObjectsOfType<Placeable>())
        {
            try
            {
                if (placeable.enabled == false)
                {
                    continue;
                }

                if (placeable.currentSurface != null)
                {
                    continue;
                }

                // Get PlacedItemSave
                PlacedItemSave itemSave = PlaceableToPlaceItemSave(placeable);

                if (itemSave.itemID == 0)
                {
                    continue;
                }

                itemsSaveList.Add(itemSave);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        placedItemsSave = itemsSaveList.ToArray();
    }

    /// <summary>
    /// Returns null for a null surface; otherwise it returns one record per enabled placeable on
    /// the surface, recursing through PlaceableToPlaceItemSave. Destroyed or component-less
    /// transforms are skipped. Unlike the top-level pass, records with itemID 0 are not filtered
    /// here.
    /// </summary>
    private PlacedItemSave[] SurfaceToPlacedItemSaves(SurfaceSortOrder surface)
    {
        if (surface == null)
        {
            return null;
        }

        List<PlacedItemSave> placedItemsSave = new List<PlacedItemSave>();

        foreach (Transform t in surface.transformsOnSurface)
        {
            try
            {
                if (t != null)
                {
                    Placeable placeable = t.GetComponent<Placeable>();

                    if (placeable != null)
                    {
                        if (placeable.enabled == true)
                        {
                            placedItemsSave.Add(PlaceableToPlaceItemSave(placeable));
                        }
                    }
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        return placedItemsSave.ToArray();
    }

    /// <summary>
    /// Works in two passes. The first destroys every enabled top-level placeable, freeing its item
    /// space before the object goes. The second instantiates each saved record and registers it in
    /// CommonReferences.currentPlaceables. A null placedItemsSave throws in the second loop, and
    /// LoadGame's catch logs it.
    /// </summary>
    public void LoadPlacedItems()
    {
        foreach (Placeable p in UnityEngine.Object.FindObjectsOfType<Placeable>())
        {
            try
            {
                if (p.enabled == false)
                {
                    continue;
                }

                if (p.currentSurface != null)
                {
                    continue;
                }

                if (p.itemSpace != null)
                {
                    // Marks the space as free so it does not stay occupied after its object is
                    // destroyed.
                    p.itemSpace.SetOccupied(false);
                }
                UnityEngine.Object.Destroy(p.gameObject);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                // Even when clean-up throws, the object is still destroyed so it does not sit
                // alongside the loaded copy.
                if (p != null)
                {
                    UnityEngine.Object.Destroy(p.gameObject);
                }
            }
        }

        foreach (PlacedItemSave pis in placedItemsSave)
        {
            try
            {
                GameObject newGO = Instantiate(pis);
                if (newGO == null)
                {
                    Debug.Log("Failed to find prefab: " + pis.itemID);
                    continue;
                }

                Placeable placeable = newGO.GetComponent<Placeable>();

                // Only top-level objects are registered here. Objects rebuilt onto surfaces go
                // through LoadPlaceItemSavesToSurface and are not added to this list.
                CommonReferences.instance.currentPlaceables.Add(placeable);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// Instantiates each saved child and attaches it, first by adding its transform to the surface
    /// and then by telling the placeable which surface it rests on. Does nothing for a null or
    /// empty array or a null surface.
    /// </summary>
    private void LoadPlaceItemSavesToSurface(SurfaceSortOrder surface, PlacedItemSave[] itemSaves)
    {
        if (itemSaves == null || itemSaves.Length == 0 || surface == null)
        {
            return;
        }

        foreach (PlacedItemSave itemSave in itemSaves)
        {
            try
            {
                // Instantiate a new game object from save
                GameObject newGO = Instantiate(itemSave);
                if (newGO != null)
                {
                    surface.AddToSurface(newGO.transform);
                    newGO.GetComponent<Placeable>().SetUpSurface(surface);
                }
                else
                {
                    Debug.Log("Failed to find prefab: " + itemSave.itemID);
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// Builds the save for one placed object: a subtype record for the first matching component,
    /// then surface children, container slots and the shared transform and sprite data. Seats are
    /// pulled out of their table while their directions are read, then tucked back in at the end.
    /// </summary>
    private PlacedItemSave PlaceableToPlaceItemSave(Placeable placeable)
    {
        ItemSetup itemSetup = placeable.GetComponent<ItemSetup>();

        // Returns a plain record whose itemID stays 0, which tells SavePlacedItems to drop it.
        if (itemSetup.item == null)
        {
            Debug.Log("Placed item has no item setup component: " + placeable.gameObject.name);
            return new PlacedItemSave();
        }

        // The component tests form an else-if chain in the order Sitable, Crafter, Table,
        // Fireplace, NPCBed, so an object is saved with only the first subtype it matches. If a
        // branch throws before its last assignment, this plain base record is kept.
        PlacedItemSave specificSave = new PlacedItemSave();

        // Seat specific
        if (placeable.GetComponent<Sitable>() != null)
        {
            try
            {
                PlacedItemSeatSave seatSave = new PlacedItemSeatSave();

                List<Direction> seatDirections = new List<Direction>();

                // Each seat is untucked with TuckOutOfTable(false) before its direction is read;
                // the loop near the end of this method tucks them back in.
                foreach (Seat s in placeable.GetComponent<Sitable>().seats)
                {
                    // Add the seat direction to the list
                    s.TuckOutOfTable(false);
                    seatDirections.Add(s.seatDirection);
                }

                // Add the seat information to the save
                seatSave.seatDirections = seatDirections.ToArray();

                specificSave = seatSave;
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
        else if (placeable.GetComponent<Crafter>() != null)
        {
            try
            {
                PlacedItemCrafterSave crafterSave = new PlacedItemCrafterSave();

                Crafter crafter = placeable.GetComponent<Crafter>();

                // Left at 0 when nothing is crafting, which the loader reads as "restore fuel
                // only".
                if (crafter.currentCrafting)
                {
                    crafterSave.currentCraftingID = crafter.currentCrafting.id;
                }

                // Save the crafting fuel
                crafterSave.fuel = crafter.Fuel;

                // Save the crafting ingredients
                if (crafter.ingredientsAdded != null && crafter.ingredientsAdded.Length != 0)
                {
                    // Each added ingredient instance goes through the full item conversion, so
                    // food ingredients keep their own ingredients and names.
                    List<ItemInstanceSave> ingredientsSave = new List<ItemInstanceSave>();
                    foreach (ItemInstance ii in crafter.ingredientsAdded)
                    {
                        ingredientsSave.Add(ItemInstanceToSave(ii));
                    }

                    crafterSave.ingredientsAdded = ingredientsSave.ToArray();
                }

                // Save the custom craft name
                crafterSave.customOutputName = crafter.customOutputName;

                // Save the time started
                crafterSave.startedMin = crafter.timer.dateStartedMin;

                specificSave = crafterSave;
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
        else if (placeable.GetComponent<Table>() != null)
        {
            try
            {
                PlacedItemTableSave tableSave = new PlacedItemTableSave();

                tableSave.dirtiness = placeable.GetComponent<Table>().Dirtiness;

                specificSave = tableSave;
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
        else if (placeable.GetComponent<Fireplace>() != null)
        {
            try
            {
                PlacedItemFirePlaceSave firePlaceSave = new PlacedItemFirePlaceSave();

                Fireplace firePlace = placeable.GetComponent<Fireplace>();

                firePlaceSave.on = firePlace.On;

                // Save the fuel slot item save
                if (firePlace.fuelSlot != null)
                {
                    if (firePlace.fuelSlot.itemInstance != null)
                    {
                        firePlaceSave.fuelItem = SlotToSlotSave(firePlace.fuelSlot);
                    }
                }

                // Save the currentFuel float
                firePlaceSave.currentFuelLevel = firePlace.currentFuel;

                specificSave = firePlaceSave;
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
        else if (placeable.GetComponent<NPCBed>() != null)
        {
            try
            {
                PlacedItemBedSave bedSave = new PlacedItemBedSave();

                bedSave.bedMade = placeable.GetComponent<NPCBed>().BedMade;

                specificSave = bedSave;
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        // specificSave is never null at this point; this check only guards the
        // assignments below.
        if (specificSave == null)
        {
            specificSave = new PlacedItemSave();
        }

        // Save items on surface
        try
        {
            // Recurses into objects resting on this one; a null placeableSurface gives null.
            specificSave.itemsOnSurface = SurfaceToPlacedItemSaves(placeable.placeableSurface);
        }
        catch (Exception e) { Debug.Log(e.Message); }

        // Save slots
        Container container = placeable.GetComponent<Container>();

        // Slots are saved only when the object has a Container, leaving slots null otherwise.
        if (container != null)
        {
            try
            {
                specificSave.slots = SaveSlots(container.slots);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        // Save shared information
        specificSave.itemID = itemSetup.item.id;
        // activeSelf records the object's own active flag, independent of its parents.
        specificSave.active = placeable.gameObject.activeSelf;
        specificSave.alternative = itemSetup.Alternative;
        specificSave.direction = placeable.direction;
        // Position is in world space, rotation as euler angles and scale as localScale;
        // Instantiate uses them the same way.
        specificSave.position = Vector3ToVector3Save(placeable.transform.position);
        specificSave.rotation = Vector3ToVector3Save(placeable.transform.rotation.eulerAngles);
        specificSave.scale = Vector3ToVector3Save(placeable.transform.localScale);

        // Flips default to false when the object has no SpriteRenderer.
        SpriteRenderer spriteRenderer = placeable.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            specificSave.flipX = spriteRenderer.flipX;
            specificSave.flipY = spriteRenderer.flipY;
        }

        // Tuck seat back in
        try
        {
            // Undoes the TuckOutOfTable calls made when the seat directions were read.
            if (placeable.GetComponent<Sitable>() != null)
            {
                foreach (Seat s in placeable.GetComponent<Sitable>().seats)
                {
                    s.TuckIntoTable();
                }
            }
        }
        catch (Exception e) { Debug.Log(e.Message); }

        return specificSave;
    }

    /// <summary>
    /// Creates a placed object from a record and restores its state. If the item or its prefab is
    /// missing, nothing is created and null is returned. Shared data comes first (transform, flips,
    /// active flag, sprite, slots, direction, surface children), then the one subtype branch the
    /// record's runtime type selects, and last JoinerPlaced for joiners.
    /// </summary>
    private GameObject Instantiate(PlacedItemSave save)
    {
        GameObject placeableGO = null;

        Item item = ItemDatabaseAccessor.instance.GetItem(save.itemID);

        if (item != null)
        {
            GameObject prefab = item.prefab;

            if (prefab != null)
            {
                Placeable p = prefab.GetComponent<Placeable>();
                // A rotated prefab is used only when the prefab has one and the facing is Right or
                // Down. For example, a saved Down facing with a rotatedPrefab set spawns that
                // prefab, while Left or Up spawns the normal one.
                bool isRotatedPrefab = p != null && p.rotatedPrefab != null && (save.direction == Direction.Right || save.direction == Direction.Down);

                if (isRotatedPrefab)
                {
                    prefab = p.rotatedPrefab;
                }

                placeableGO = UnityEngine.Object.Instantiate(prefab, Vector3SaveToVector3(save.position), Quaternion.Euler(Vector3SaveToVector3(save.rotation)));
                placeableGO.transform.localScale = Vector3SaveToVector3(save.scale);

                SpriteRenderer sr = placeableGO.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.flipX = save.flipX;
                    sr.flipY = save.flipY;
                }

                // Applies the saved active flag after position, scale and flips are set.
                placeableGO.SetActive(save.active);

                // The sprite alternative is restored only for the normal prefab; a rotated prefab
                // keeps its own sprite.
                if (!isRotatedPrefab)
                {
                    placeableGO.GetComponent<ItemSetup>().Alternative = save.alternative;
                    placeableGO.GetComponent<ItemSetup>().SetSprite();
                }

                // Load slots from save
                if (save.slots != null && save.slots.Length != 0 && placeableGO.GetComponent<Container>() != null)
                {
                    // createInstances is set to false before the saved slots are written into the
                    // container.
                    placeableGO.GetComponent<Container>().createInstances = false;
                    LoadSlots(save.slots, ref placeableGO.GetComponent<Container>().slots);
                }

                Placeable placeable = placeableGO.GetComponent<Placeable>();

                // Taken from the record rather than the prefab, so a normal prefab facing Left
                // keeps Left.
                placeable.direction = save.direction;

                // Load items on surface
                LoadPlaceItemSavesToSurface(placeable.placeableSurface, save.itemsOnSurface);

                if (placeable.itemSpace != null)
                {
                    // Uses only the x component of the restored scale.
                    placeable.itemSpace.SetScale(placeableGO.transform.localScale.x);
                }

                // Specific
                PlacedItemSeatSave seatSave;
                if ((seatSave = save as PlacedItemSeatSave) != null)
                {
                    Sitable sitable = placeableGO.GetComponent<Sitable>();

                    if (sitable != null)
                    {
                        // Restores directions by index. If the save has more directions than the
                        // prefab has seats, only the extra indices fail, each logged on its own.
                        for (int i = 0; i < seatSave.seatDirections.Length; i++)
                        {
                            try
                            {
                                sitable.seats[i].seatDirection = seatSave.seatDirections[i];
                            }
                            catch (Exception e) { Debug.Log(e.Message); }
                        }
                    }
                }
                else
                {
                    PlacedItemCrafterSave crafterSave;
                    if ((crafterSave = save as PlacedItemCrafterSave) != null)
                    {
                        try
                        {
                            Crafter crafter = placeableGO.GetComponent<Crafter>();

                            // Loading the crafting fuel
                            crafter.Fuel = crafterSave.fuel;

                            // Loading the crafting ingredients
                            if (crafterSave.currentCraftingID != 0)
                            {
                                Recipe currentCrafting = RecipeDatabaseAccessor.instance.GetRecipe(crafterSave.currentCraftingID);

                                Dictionary<IngredientModifier, List<Ingredient>> metaDataModifiers = null;

                                ItemInstance[] metaData = null;

                                if (crafterSave.ingredientsAdded != null && crafterSave.ingredientsAdded.Length != 0)
                                {
                                    List<ItemInstance> metaDataList = new List<ItemInstance>();

                                    foreach (ItemInstanceSave iis in crafterSave.ingredientsAdded)
                                    {
                                        metaDataList.Add(ItemInstanceLoad(iis));
                                    }

                                    metaData = metaDataList.ToArray();

                                    // Recreate the modifier
                                    Ingredient ingredient1 = Utils.ArrayGetValue(metaData, 0)?.GetItem() as Ingredient;
                                    Ingredient ingredient2 = Utils.ArrayGetValue(metaData, 1)?.GetItem() as Ingredient;
                                    Ingredient ingredient3 = Utils.ArrayGetValue(metaData, 2)?.GetItem() as Ingredient;

                                    metaDataModifiers = ModifierUI.instance.CreateModifiers(ingredient1, ingredient2, ingredient3);
                                }

                                crafter.LoadCrafting(currentCrafting, metaData, metaDataModifiers, crafterSave.customOutputName, crafterSave.startedMin);
                            }
                        }
                        catch (Exception e) { Debug.Log(e.Message); }
                    }
                    else
                    {
                        PlacedItemTableSave tableSave;
                        if ((tableSave = save as PlacedItemTableSave) != null)
                        {
                            try
                            {
                                placeableGO.GetComponent<Table>().loadedDirtiness = tableSave.dirtiness;
                            }
                            catch (Exception e) { Debug.Log(e.Message); }
                        }
                        else
                        {
                            PlacedItemFirePlaceSave firePlaceSave;
                            if ((firePlaceSave = save as PlacedItemFirePlaceSave) != null)
                            {
                                try
                                {
                                    Fireplace firePlace = placeableGO.GetComponent<Fireplace>();

                                    firePlace.currentFuel = firePlaceSave.currentFuelLevel;

                                    // A stack of 0 means the fuel slot was empty when saved, so
                                    // the slot is left as the prefab made it.
                                    if (firePlaceSave.fuelItem.stack != 0)
                                    {
                                        SlotSaveToSlot(firePlaceSave.fuelItem, firePlace.fuelSlot);
                                    }

                                    // The On flag is applied after the fuel level and fuel item
                                    // have been restored.
                                    firePlace.On = firePlaceSave.on;
                                }
                                catch (Exception e) { Debug.Log(e.Message); }
                            }
                            else
                            {
                                PlacedItemBedSave bedSave;
                                if ((bedSave = save as PlacedItemBedSave) != null)
                                {
                                    try
                                    {
                                        placeableGO.GetComponent<NPCBed>().BedMade = bedSave.bedMade;
                                    }
                                    catch (Exception e) { Debug.Log(e.Message);  }
                                }
                            }
                        }
                    }
                }

                // Runs after every other part of the object is restored.
                if (placeableGO.GetComponent<Joiner>() != null)
                {
                    try
                    {
                        placeableGO.GetComponent<Joiner>().JoinerPlaced();
                    }
                    catch (Exception e) { Debug.Log(e.Message); }
                }
            }
        }

        return placeableGO;
    }

    /// <summary>
    /// Stores the bar's surface items and its container slots, reusing a placed-item record for the
    /// two arrays.
    /// </summary>
    private void SaveBar()
    {
        BarManager barManager = UnityEngine.Object.FindObjectOfType<BarManager>();

        barSave = new PlacedItemSeatSave();

        barSave.itemsOnSurface = SurfaceToPlacedItemSaves(barManager.barSurface);

        barSave.slots = SaveSlots(barManager.GetComponent<Container>().slots);
    }

    /// <summary>
    /// Clears enabled placeables from the bar surface, both detaching and destroying them, then
    /// rebuilds them from barSave and restores the bar container's slots by index.
    /// </summary>
    private void LoadBar()
    {
        BarManager barManager = UnityEngine.Object.FindObjectOfType<BarManager>();

        // Destroy current placed items on surface
        foreach (Transform t in barManager.barSurface.transformsOnSurface)
        {
            try
            {
                Placeable placeable = t.GetComponent<Placeable>();

                if (placeable != null)
                {
                    if (placeable.enabled == true)
                    {
                        barManager.barSurface.RemoveFromSurface(placeable.transform);
                        UnityEngine.Object.Destroy(placeable.gameObject);
                    }
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        LoadPlaceItemSavesToSurface(barManager.barSurface, barSave.itemsOnSurface);

        // Load slots
        LoadSlots(barSave.slots, ref barManager.GetComponent<Container>().slots);
    }

    private void SaveCurrentTime()
    {
        currentTime = WorldTime.instance.CurrentGameDate;
    }

    private void LoadCurrentTime()
    {
        WorldTime.instance.CurrentGameDate = currentTime;
    }

    /// <summary>
    /// Copies the learnt talent ids and builds new SkillPoints values for the points left and for
    /// the progress toward the next point.
    /// </summary>
    private void SaveTalents()
    {
        talentsLearntIDs = TalentUI.instance.talentsLearntID.ToArray();

        skillPoints = new SkillPoints(SkillPointSystem.instance.SkillPoints.physical, SkillPointSystem.instance.SkillPoints.mental, SkillPointSystem.instance.SkillPoints.nature); // Save the amount of skill points left
        skillPointsProgress = new SkillPoints(SkillPointSystem.instance.PhysicalExpProgress, SkillPointSystem.instance.MentalExpProgress, SkillPointSystem.instance.NatureExpProgress); // Save progress into next skill point 
    }

    /// <summary>
    /// Replaces the learnt set and adds the recipes of every learnt talent to
    /// TalentAdditions.knownRecipes; ids that the database no longer has are skipped. Points are
    /// always restored, while progress is restored only when present.
    /// </summary>
    private void LoadTalents()
    {
        TalentUI.instance.talentsLearntID = new HashSet<int>(talentsLearntIDs);

        foreach (int id in TalentUI.instance.talentsLearntID)
        {
            Talent t = TalentDatabaseAccessor.instance.GetTalent(id);

            if (t != null)
            {
                foreach (Recipe r in t.recipes)
                {
                    // Add in all the recipes associated
                    TalentAdditions.instance.knownRecipes.Add(r);
                }
            }
        }

        SkillPointSystem.instance.SkillPoints = new SkillPoints(skillPoints.physical, skillPoints.mental, skillPoints.nature); // Load the amount of skill points left

        if (skillPointsProgress != null) // If it has been saved in the new version load it, otherwise skip it
        {
            SkillPointSystem.instance.PhysicalExpProgress = skillPointsProgress.physical;
            SkillPointSystem.instance.MentalExpProgress = skillPointsProgress.mental; // Load progress into next skill point
            SkillPointSystem.instance.NatureExpProgress = skillPointsProgress.nature; // Load progress into next skill point
        }
    }

    /// <summary>
    /// Records every DroppedItem in the scene as an item record, its amount as the stack, and its
    /// world position. An item that fails to convert is logged and left out.
    /// </summary>
    private void SaveDroppedItems()
    {
        List<DroppedItemSave> droppedItemSaves = new List<DroppedItemSave>();

        foreach (DroppedItem item in UnityEngine.Object.FindObjectsOfType<DroppedItem>())
        {
            try
            {
                SlotSave slotSave;

                slotSave.itemInstanceSave = ItemInstanceToSave(item.itemInstance);
                slotSave.stack = item.amount;

                DroppedItemSave dis;
                dis.droppedItem = slotSave;
                dis.droppedItemLocation = Vector3ToVector3Save(item.transform.position);

                droppedItemSaves.Add(dis);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        this.droppedItemSaves = droppedItemSaves.ToArray();
    }

    /// <summary>
    /// Destroys every dropped item in the scene before respawning the saved ones, so nothing is
    /// left doubled. An id that is no longer in the database respawns with a null instance.
    /// </summary>
    private void LoadDroppedItems()
    {
        // Destroy existing dropped items
        foreach (DroppedItem item in UnityEngine.Object.FindObjectsOfType<DroppedItem>())
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        // Load saves
        foreach (DroppedItemSave save in droppedItemSaves)
        {
            try
            {
                // Create ItemInstance
                ItemInstance itemInstance = ItemInstanceLoad(save.droppedItem.itemInstanceSave);

                DroppedItem.SpawnDroppedItem(Vector3SaveToVector3(save.droppedItemLocation), itemInstance, save.droppedItem.stack, Vector3.zero);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// Reads the milestone and the experience within it; both are restored together by
    /// LoadTavernRep.
    /// </summary>
    private void SaveTavernRep()
    {
        tavernRep = TavernReputation.instance.Milestone;
        tavernProgress = TavernReputation.instance.ReputationExp;
    }

    private void LoadTavernRep()
    {
        TavernReputation.instance.LoadTavernRep(tavernRep, tavernProgress);
    }

    /// <summary>
    /// For each exp modifier slot UI, counts how many of its increase buttons are learnt and stores
    /// the count with the slot's id. The tavern XP total is stored separately.
    /// </summary>
    private void SaveExp()
    {
        List<ExpSave> expSavesList = new List<ExpSave>();

        foreach (ExpModSlotUI ems in ExpModifierUI.instance.allExpModSlotUIs)
        {
            try
            {
                ExpSave expSave = new ExpSave();

                expSave.expModID = ems.id;

                expSave.learntSlots = 0;
                foreach (ExpModIncrease emi in ems.modIncreaseButtons)
                {
                    if (emi.learnt)
                    {
                        expSave.learntSlots++;
                    }
                }

                expSavesList.Add(expSave);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        // Save exp amount
        expAmount = TavernManager.instance.TavernXP;
        
        expSaves = expSavesList.ToArray();
    }

    /// <summary>
    /// Resets every button to unlearnt, then marks the first learntSlots buttons of the matching
    /// save as learnt. For example, buttons saved as [learnt, not, learnt] store 2, and on load the
    /// first two buttons are marked learnt. The tavern XP is restored last.
    /// </summary>
    private void LoadExp()
    {
        foreach (ExpModSlotUI expMod in ExpModifierUI.instance.allExpModSlotUIs)
        {
            try
            {
                // Set each exp mod to unlearnt
                foreach (ExpModIncrease emi in expMod.modIncreaseButtons)
                {
                    if (emi.learnt)
                    {
                        emi.UpdateUnlearnt();
                    }
                }

                // Get the correct save
                ExpSave[] expSaveResult = expSaves.Where(x => x.expModID == expMod.id).ToArray();
                // Only the first save with a matching id is used; slots with no save stay fully
                // unlearnt.
                if (expSaveResult != null && expSaveResult.Length >= 1)
                {
                    ExpSave expSave = expSaveResult[0];

                    if (expSave != null)
                    {
                        // Set the amount of learnt exp mod slots
                        for (int i = 0; i < expSave.learntSlots; i++)
                        {
                            ExpModIncrease emi = Utils.ArrayGetValue(expMod.modIncreaseButtons, i);

                            if (emi != null)
                            {
                                emi.UpdateLearnt();
                            }
                        }
                    }
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        TavernManager.instance.TavernXP = expAmount;
    }

    /// <summary>
    /// Stores sprite index, flips, position and rotation for every FloorDirt in the scene; a dirt
    /// whose SpriteRenderer is missing throws and is left out.
    /// </summary>
    private void SaveFloorDirt()
    {
        List<FloorDirtSave> floorDirtSavesList = new List<FloorDirtSave>();

        foreach (FloorDirt dirt in UnityEngine.Object.FindObjectsOfType<FloorDirt>())
        {
            try
            {
                FloorDirtSave fds;
                fds.spriteIndex = dirt.spriteIndex;
                fds.flipX = dirt.GetComponent<SpriteRenderer>().flipX;
                fds.flipY = dirt.GetComponent<SpriteRenderer>().flipY;
                fds.position = Vector3ToVector3Save(dirt.transform.position);
                fds.rotation = Vector3ToVector3Save(dirt.transform.rotation.eulerAngles);

                floorDirtSavesList.Add(fds);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        floorDirtSaves = floorDirtSavesList.ToArray();
    }

    /// <summary>
    /// Destroys all current dirt, then instantiates dirtPrefab at each saved transform. It turns
    /// randomise off and restores the saved sprite index and flips on the new component.
    /// </summary>
    private void LoadFloorDirt()
    {
        // Destroy existing dirt
        foreach (FloorDirt dirt in UnityEngine.Object.FindObjectsOfType<FloorDirt>())
        {
            UnityEngine.Object.Destroy(dirt.gameObject);
        }

        // Instantiate dirt
        foreach (FloorDirtSave save in floorDirtSaves)
        {
            try
            {
                FloorDirt dirt = UnityEngine.Object.Instantiate(CommonReferences.instance.dirtPrefab, Vector3SaveToVector3(save.position), Quaternion.Euler(Vector3SaveToVector3(save.rotation))).GetComponent<FloorDirt>();

                dirt.randomise = false;
                dirt.spriteIndex = save.spriteIndex;
                dirt.GetComponent<SpriteRenderer>().flipX = save.flipX;
                dirt.GetComponent<SpriteRenderer>().flipY = save.flipY;
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// Stores every FertileSoil tile, including empty ones, with the planted crop's id and grow
    /// state when something is planted.
    /// </summary>
    private void SaveCrops()
    {
        List<CropSave> cropSavesList = new List<CropSave>();

        foreach (FertileSoil soil in UnityEngine.Object.FindObjectsOfType<FertileSoil>())
        {
            try
            {
                CropSave cs;

                cs.position = Vector3ToVector3Save(soil.transform.position);
                if (soil.plantedGO != null)
                {
                    cs.cropID = soil.plantedGO.GetComponent<CropSetter>().Crop.id;
                    cs.growstage = soil.plantedGO.GetComponent<Growable>().CurrentGrowState;
                }
                else
                {
                    cs.cropID = 0;
                    cs.growstage = 0;
                }

                cropSavesList.Add(cs);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        cropSaves = cropSavesList.ToArray();
    }

    /// <summary>
    /// Destroys every soil tile and recreates the tiles from tilledEarthPrefab using the prefab's
    /// rotation, not a saved one.
    /// </summary>
    private void LoadCrops()
    {
        // Destroy existing soils
        foreach (FertileSoil soil in UnityEngine.Object.FindObjectsOfType<FertileSoil>())
        {
            UnityEngine.Object.Destroy(soil.gameObject);
        }

        // Load crop saves
        foreach (CropSave save in cropSaves)
        {
            try
            {
                FertileSoil soil = UnityEngine.Object.Instantiate(CommonReferences.instance.tilledEarthPrefab, Vector3SaveToVector3(save.position), CommonReferences.instance.tilledEarthPrefab.transform.rotation).GetComponent<FertileSoil>();

                // For a planted tile, the crop prefab is spawned as a child of the soil, and its
                // crop and grow state are set from the save.
                if (save.cropID != 0)
                {
                    soil.plantedGO = UnityEngine.Object.Instantiate(CommonReferences.instance.cropPrefab, soil.transform);
                    soil.plantedGO.GetComponent<CropSetter>().Crop = CropDatabaseAccessor.instance.GetCrop(save.cropID);
                    soil.plantedGO.GetComponent<Growable>().CurrentGrowState = save.growstage;
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// Reads the player name from PlayerInfo.playerName and, for each of the fourteen parts, the
    /// ReskinAnimation sprite sheet name and the renderer colour. Every part field on the creator
    /// must be assigned or this throws.
    /// </summary>
    public CharacterSave SaveCharacter(CharacterCreator creator)
    {
        CharacterSave save;

        save.name = PlayerInfo.playerName;

        save.eyebrows = creator.eyebrows.GetComponent<ReskinAnimation>().spriteSheetName;
        save.eyebrowsColor = ColorToColorSave(creator.eyebrows.color);

        save.hair = creator.hair.GetComponent<ReskinAnimation>().spriteSheetName;
        save.hairColor = ColorToColorSave(creator.hair.color);

        save.facialHair = creator.facialHair.GetComponent<ReskinAnimation>().spriteSheetName;
        save.facialHairColor = ColorToColorSave(creator.facialHair.color);

        save.eyes = creator.eyes.GetComponent<ReskinAnimation>().spriteSheetName;
        save.eyesColor = ColorToColorSave(creator.eyes.color);

        save.skin = creator.skin.GetComponent<ReskinAnimation>().spriteSheetName;
        save.skinColor = ColorToColorSave(creator.skin.color);

        save.arms = creator.arms.GetComponent<ReskinAnimation>().spriteSheetName;
        save.armsColor = ColorToColorSave(creator.arms.color);

        save.shirt = creator.shirt.GetComponent<ReskinAnimation>().spriteSheetName;
        save.shirtColor = ColorToColorSave(creator.shirt.color);

        save.body = creator.body.GetComponent<ReskinAnimation>().spriteSheetName;
        save.bodyColor = ColorToColorSave(creator.body.color);

        save.legs = creator.legs.GetComponent<ReskinAnimation>().spriteSheetName;
        save.legsColor = ColorToColorSave(creator.legs.color);

        save.feet = creator.feet.GetComponent<ReskinAnimation>().spriteSheetName;
        save.feetColor = ColorToColorSave(creator.feet.color);

        save.back = creator.back.GetComponent<ReskinAnimation>().spriteSheetName;
        save.backColor = ColorToColorSave(creator.back.color);

        save.cloak = creator.cloak.GetComponent<ReskinAnimation>().spriteSheetName;
        save.cloakColor = ColorToColorSave(creator.cloak.color);

        save.hip = creator.hip.GetComponent<ReskinAnimation>().spriteSheetName;
        save.hipColor = ColorToColorSave(creator.hip.color);

        save.hat = creator.hat.GetComponent<ReskinAnimation>().spriteSheetName;
        save.hatColor = ColorToColorSave(creator.hat.color);

        return save;
    }

    /// <summary>
    /// Sets the player name, applies each part's sprite sheet and colour, and calls
    /// CharacterHasChanged once after all parts are set.
    /// </summary>
    public void LoadCharacter(CharacterSave characterSave, CharacterCreator creator)
    {
        PlayerInfo.playerName = characterSave.name;

        CharacterCreator.SetSpriteSheet(creator.eyebrows.gameObject, characterSave.eyebrows);
        creator.eyebrows.color = ColorSaveToColor(characterSave.eyebrowsColor);

        CharacterCreator.SetSpriteSheet(creator.hair.gameObject, characterSave.hair);
        creator.hair.color = ColorSaveToColor(characterSave.hairColor);

        CharacterCreator.SetSpriteSheet(creator.facialHair.gameObject, characterSave.facialHair);
        creator.facialHair.color = ColorSaveToColor(characterSave.facialHairColor);

        CharacterCreator.SetSpriteSheet(creator.eyes.gameObject, characterSave.eyes);
        creator.eyes.color = ColorSaveToColor(characterSave.eyesColor);

        CharacterCreator.SetSpriteSheet(creator.skin.gameObject, characterSave.skin);
        creator.skin.color = ColorSaveToColor(characterSave.skinColor);

        CharacterCreator.SetSpriteSheet(creator.arms.gameObject, characterSave.arms);
        creator.arms.color = ColorSaveToColor(characterSave.armsColor);

        CharacterCreator.SetSpriteSheet(creator.shirt.gameObject, characterSave.shirt);
        creator.shirt.color = ColorSaveToColor(characterSave.shirtColor);

        CharacterCreator.SetSpriteSheet(creator.body.gameObject, characterSave.body);
        creator.body.color = ColorSaveToColor(characterSave.bodyColor);

        CharacterCreator.SetSpriteSheet(creator.legs.gameObject, characterSave.legs);
        creator.legs.color = ColorSaveToColor(characterSave.legsColor);

        CharacterCreator.SetSpriteSheet(creator.feet.gameObject, characterSave.feet);
        creator.feet.color = ColorSaveToColor(characterSave.feetColor);

        CharacterCreator.SetSpriteSheet(creator.back.gameObject, characterSave.back);
        creator.back.color = ColorSaveToColor(characterSave.backColor);

        CharacterCreator.SetSpriteSheet(creator.cloak.gameObject, characterSave.cloak);
        creator.cloak.color = ColorSaveToColor(characterSave.cloakColor);

        CharacterCreator.SetSpriteSheet(creator.hip.gameObject, characterSave.hip);
        creator.hip.color = ColorSaveToColor(characterSave.hipColor);

        CharacterCreator.SetSpriteSheet(creator.hat.gameObject, characterSave.hat);
        creator.hat.color = ColorSaveToColor(characterSave.hatColor);

        creator.CharacterHasChanged();
    }

    private void SaveKeybinds()
    {
    }

    private void LoadKeybinds()
    {
    }

    /// <summary>
    /// Copies type, date and description of each tavern event. A failure is logged as an error, and
    /// that event is left out.
    /// </summary>
    private void SaveEvents()
    {
        List<EventSave> eventsSavesList = new List<EventSave>();

        foreach (TavernEvent tavernEvent in TavernEventManager.instance.tavernEvents)
        {
            try
            {
                EventSave es;
                es.eventType = tavernEvent.eventType;
                es.eventDate = tavernEvent.eventDate;
                es.eventDescription = tavernEvent.eventDescription;

                eventsSavesList.Add(es);
            }
            catch (Exception e) { Debug.LogError(e.Message); }
        }

        this.eventSaves = eventsSavesList.ToArray();
    }

    /// <summary>
    /// Clears the manager's events before adding the saved ones, so events are not duplicated.
    /// </summary>
    private void LoadEvents()
    {
        TavernEventManager.instance.ClearAllEvents();

        foreach (EventSave eventSave in eventSaves)
        {
            try
            {
                TavernEvent te = new TavernEvent(eventSave.eventType, eventSave.eventDate, eventSave.eventDescription);

                TavernEventManager.instance.tavernEvents.Add(te);
            }
            catch (Exception e) { Debug.LogError(e.Message); }
        }

        // Runs once after every event is back, so events dated today are checked against the full
        // list.
        TavernEventManager.instance.CheckTodaysEvents();
    }

    /// <summary>
    /// Saves database quests (id not 0) with their progress, then hands the random order quests (id
    /// 0) to SaveRandomOrderQuests. A throw in the first part does not stop the second.
    /// </summary>
    private void SaveQuests()
    {
        // Save normal quests
        try { questSaves = QuestManager.instance.currentQuests.Where(aq => aq != null && aq.quest != null && aq.quest.id != 0).Select(aq => new QuestSave(aq.quest.id, aq.currentAmount)).ToArray(); }
        catch (Exception e) { Debug.LogError(e.Message); }

        // Save the random order quests
        SaveRandomOrderQuests();
    }

    /// <summary>
    /// Converts each active quest with id 0 into a full description; one quest that fails is logged
    /// and skipped.
    /// </summary>
    private void SaveRandomOrderQuests()
    {
        // Save all the random order quests
        List<RandomOrderQuestSave> allRandomOrderQuestSavesList = new List<RandomOrderQuestSave>();

        try
        {
            // Get all the random order quests currently active
            foreach (ActiveQuest q in QuestManager.instance.currentQuests.Where(q => q != null && q.quest != null && q.quest.id == 0))
            {
                try
                {
                    allRandomOrderQuestSavesList.Add(RandomOrderQuestSaveInfo(q));
                }
                catch (Exception e) { Debug.LogError(e.Message); }
            }
        }
        catch (Exception e) { Debug.LogError(e.Message); }

        randomOrderQuestInfoSaves = allRandomOrderQuestSavesList.ToArray();
    }

    /// <summary>
    /// Re-adds each saved database quest with its saved progress, then rebuilds the random order
    /// quests. Entries with id 0 are skipped.
    /// </summary>
    private void LoadQuests()
    {
        // Load normal quests
        foreach (QuestSave q in questSaves)
        {
            try
            {
                if (q.questID != 0)
                {
                    Quest quest = QuestDatabaseAccessor.instance.GetQuest(q.questID);
                    QuestManager.instance.AddQuest(quest, q.questProgress);
                }
            }
            catch (Exception e) { Debug.LogError(e.Message); }
        }

        LoadRandomOrderQuests();
    }

    /// <summary>
    /// Each quest is recreated from its stored definition and added with progress 0, since no
    /// progress is kept for these quests.
    /// </summary>
    private void LoadRandomOrderQuests()
    {
        // Load the random order quests
        foreach (RandomOrderQuestSave ro in randomOrderQuestInfoSaves)
        {
            try
            {
                // Create the random order quests from the info
                Quest q = RandomOrderQuest.instance.CreateQuest(RandomOrderSaveToInfo(ro));

                QuestManager.instance.AddQuest(q, 0);
            }
            catch (Exception e) { Debug.LogError(e.Message); }
        }
    }

    /// <summary>
    /// Only a CraftItemTypeQuest is described. Any other quest type yields a default record with
    /// null name and no reward items. Ingredient ids of 0 are left out.
    /// </summary>
    private RandomOrderQuestSave RandomOrderQuestSaveInfo(ActiveQuest activeQuest)
    {
        RandomOrderQuestSave save;
        save = new RandomOrderQuestSave();

        CraftItemTypeQuest quest;
        if ((quest = activeQuest.quest as CraftItemTypeQuest) != null)
        {
            save.name = quest.name;
            save.description = quest.GetDescription();
            save.rewardSave = RewardToRewardSave(quest.reward);
            save.requiredAmount = quest.requiredAmount;

            if (quest.item != null)
            {
                save.itemID = quest.item.id;
            }

            save.tags = quest.tags;
            save.ingredientType = quest.ingredientType;

            if (quest.ingredients != null)
            {
                save.ingredientIDs = quest.ingredients.Where(i => i.id != 0).Select(i => i.id).ToArray();
            }

            save.modifiers = quest.modifiers;
        }

        return save;
    }

    /// <summary>
    /// Mirrors RandomOrderQuestSaveInfo: ids of 0 are treated as "none", and other ids are looked
    /// up in the item database. Ingredients that are not Ingredient items become null through the
    /// as-cast.
    /// </summary>
    private RandomOrderQuestInfo RandomOrderSaveToInfo(RandomOrderQuestSave save)
    {
        RandomOrderQuestInfo info;
        info = new RandomOrderQuestInfo();

        info.name = save.name;
        info.description = save.description;
        info.reward = RewardSaveToReward(save.rewardSave);
        info.requiredAmount = save.requiredAmount;

        if (save.itemID != 0)
        {
            info.item = ItemDatabaseAccessor.instance.GetItem(save.itemID);
        }

        info.tags = save.tags;
        info.ingredientType = save.ingredientType;

        if (save.ingredientIDs != null)
        {
            info.ingredients = save.ingredientIDs.Where(id => id != 0).Select(id => ItemDatabaseAccessor.instance.GetItem(id) as Ingredient).ToArray();
        }

        info.modifiers = save.modifiers;

        return info;
    }

    /// <summary>
    /// Copies the experience and converts item rewards to id and amount pairs, leaving out entries
    /// whose item is null.
    /// </summary>
    private RewardSave RewardToRewardSave(Reward reward)
    {
        RewardSave save;
        save = new RewardSave();

        save.exp = reward.exp;

        if (reward.itemsReward != null)
        {
            save.itemAmountSaves = reward.itemsReward.Where(ia => ia.item != null).Select(ia => new ItemAmountSave(ia.item.id, ia.amount)).ToArray();
        }

        return save;
    }

    /// <summary>
    /// Rebuilds the item rewards by looking up each id. The amount is kept even when the lookup
    /// finds nothing.
    /// </summary>
    private Reward RewardSaveToReward(RewardSave rewardSave)
    {
        Reward reward;
        reward = new Reward();

        reward.exp = rewardSave.exp;

        if (rewardSave.itemAmountSaves != null)
        {
            reward.itemsReward = rewardSave.itemAmountSaves.Select(save => new ItemAmount(ItemDatabaseAccessor.instance.GetItem(save.id), save.amount)).ToArray();
        }

        return reward;
    }

    /// <summary>
    /// Copies both pop-up id sets into arrays.
    /// </summary>
    private void SaveTutorialPopUps()
    {
        tutorialPopUpIDs = CommonReferences.instance.seenPopUps.ToArray();

        popUpsToReloadIDs = CommonReferences.instance.popUpsToReload.ToArray();
    }

    /// <summary>
    /// Replaces the seen set only when the save has ids, so an empty save keeps the current set.
    /// Each id to reload is matched against TutorialPopUps.nonAutoSetUp, and SetUp is called on the
    /// first match.
    /// </summary>
    private void LoadTutorialPopUps()
    {
        if (tutorialPopUpIDs != null && tutorialPopUpIDs.Length != 0)
        {
            try
            {
                CommonReferences.instance.seenPopUps = new HashSet<int>(tutorialPopUpIDs);
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        // Reload specific stuff
        if (popUpsToReloadIDs != null && popUpsToReloadIDs.Length != 0)
        {
            CommonReferences.instance.popUpsToReload = new HashSet<int>(popUpsToReloadIDs);

            foreach (int popUpID in CommonReferences.instance.popUpsToReload)
            {
                try
                {
                    var searchResult = TutorialPopUps.nonAutoSetUp.Where(p => p.ID == popUpID);

                    if (searchResult.Any())
                    {
                        searchResult.First().SetUp();
                    }
                }
                catch (Exception e) { Debug.Log(e.Message); }
            }
        }
    }

    /// <summary>
    /// Saves only rooms that are not vacant, with each room's number and customer appearance.
    /// </summary>
    private void SaveRentedRoom()
    {
        List<RentedRoomSave> rentedRoomSavesList = new List<RentedRoomSave>();

        foreach (RentedRoom r in RentingRoomsManager.instance.rentedRooms)
        {
            try
            {
                if (r.Vacant == false)
                {
                    rentedRoomSavesList.Add(new RentedRoomSave(r.roomNumber, r.characterSave));
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }

        rentedRoomSaves = rentedRoomSavesList.ToArray();
    }

    /// <summary>
    /// For each saved room, puts the customer back into the room at index roomNumber − 1 and calls
    /// ReadyToLeave. Everything runs in a single try, so one failing room stops the rest.
    /// </summary>
    private void LoadRentedRoom()
    {
        if (rentedRoomSaves != null)
        {
            try
            {
                foreach (RentedRoomSave rrs in rentedRoomSaves)
                {
                    RentingRoomsManager.instance.rentedRooms[rrs.roomNumber - 1].SetCustomerInRoom(rrs.customer);

                    RentingRoomsManager.instance.rentedRooms[rrs.roomNumber - 1].ReadyToLeave();
                }
            }
            catch (Exception e) { Debug.Log(e.Message); }
        }
    }

    /// <summary>
    /// With no cat in the scene, catSave is left as it was before this save.
    /// </summary>
    private void SaveCat()
    {
        if (CommonReferences.instance.catNPC != null)
        {
            catSave = new CatSave(CommonReferences.instance.catNPC.relationshipSystem.Relationship);
        }
    }

    /// <summary>
    /// Always destroys the current cat, then spawns a new one at catSpawn with the saved
    /// relationship only if catSave exists.
    /// </summary>
    private void LoadCat()
    {
        // Destroy current cat
        if (CommonReferences.instance.catNPC != null)
        {
            UnityEngine.Object.Destroy(CommonReferences.instance.catNPC.gameObject);
        }

        if (catSave != null)
        {
            CommonReferences.instance.catNPC = UnityEngine.Object.Instantiate(CommonReferences.instance.catPrefab, CommonReferences.instance.catSpawn.transform.position, Quaternion.identity).GetComponent<CatNPC>();
            CommonReferences.instance.catNPC.relationshipSystem.Relationship = catSave.relationship;
        }
    }

    /// <summary>
    /// Converts the current and next food, drink and ingredient trend lists to ids and copies the
    /// days left until the swap.
    /// </summary>
    private void SaveTrends()
    {
        // Convert items into ids for saving
        foodTrendsCurrent = ItemListToIDs(Trends.instance.current.foodTends);
        drinkTrendsCurrent = ItemListToIDs(Trends.instance.current.drinkTrends);
        ingredientTrendsCurrent = ItemListToIDs(Trends.instance.current.ingredientsTrends);

        foodTrendsNext = ItemListToIDs(Trends.instance.next.foodTends);
        drinkTrendsNext = ItemListToIDs(Trends.instance.next.drinkTrends);
        ingredientTrendsNext = ItemListToIDs(Trends.instance.next.ingredientsTrends);

        daysToNextTrend = Trends.instance.daysToNextSwap;
    }

    /// <summary>
    /// Restores the six lists only when all six arrays are present. The swap countdown and the
    /// TrendsLoaded call happen either way.
    /// </summary>
    private void LoadTrends()
    {
        if (foodTrendsCurrent != null && drinkTrendsCurrent != null && ingredientTrendsCurrent != null && foodTrendsNext != null && drinkTrendsNext != null && ingredientTrendsNext != null)
        {
            // Turn all the ids back into items
            IDsToItemList(foodTrendsCurrent, ref Trends.instance.current.foodTends);
            IDsToItemList(drinkTrendsCurrent, ref Trends.instance.current.drinkTrends);
            IDsToItemList(ingredientTrendsCurrent, ref Trends.instance.current.ingredientsTrends);

            IDsToItemList(foodTrendsNext, ref Trends.instance.next.foodTends);
            IDsToItemList(drinkTrendsNext, ref Trends.instance.next.drinkTrends);
            IDsToItemList(ingredientTrendsNext, ref Trends.instance.next.ingredientsTrends);
        }

        Trends.instance.daysToNextSwap = daysToNextTrend <= 0 ? 4 : daysToNextTrend;
        Trends.instance.TrendsLoaded();
    }

    /// <summary>
    /// Drops null entries, so the id array can be shorter than the list.
    /// </summary>
    private int[] ItemListToIDs(List<Item> itemList)
    {
        return itemList.Where(i => i != null).Select(i => i.id).ToArray();
    }

    /// <summary>
    /// Replaces the referenced list with a new one built from the ids. Ids are not filtered, so
    /// each lookup result is kept as returned.
    /// </summary>
    private void IDsToItemList(int[] ids, ref List<Item> itemList)
    {
        itemList = ids.Select(id => ItemDatabaseAccessor.instance.GetItem(id)).ToList();
    }

    [Serializable]
    private struct Vector3Save
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>
    /// Defaults to true; LoadGame disables the tutorial only when the stored value is false.
    /// </summary>
    private bool tutorialEnabled = true;

    /// <summary>
    /// Copies the four channels of a Color into a ColorSave, field by field.
    /// </summary>
    private ColorSave ColorToColorSave(Color color)
    {
        ColorSave save;
        save.r = color.r;
        save.g = color.g;
        save.b = color.b;
        save.a = color.a;
        return save;
    }

    private Color ColorSaveToColor(ColorSave save)
    {
        return new Color(save.r, save.g, save.b, save.a);
    }

    /// <summary>
    /// Copies the three components of a Vector3 into a Vector3Save.
    /// </summary>
    private Vector3Save Vector3ToVector3Save(Vector3 vector3)
    {
        return new Vector3Save { x = vector3.x, y = vector3.y, z = vector3.z };
    }

    private Vector3 Vector3SaveToVector3(Vector3Save vector3Save)
    {
        return new Vector3(vector3Save.x, vector3Save.y, vector3Save.z);
    }
}
