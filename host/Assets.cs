/*
 * Creates every ScriptableObject asset, input action and animator controller the scene wires in,
 * and keeps each one in a public static field so Scene and other code can reach it by name. Build
 * runs the sections in a fixed order because later sections read fields that earlier ones fill.
 * Every asset is made through Make.Asset, so it joins the list that Make.Defaults later walks. Ids
 * are set by hand, and each database's nextID is one past the highest id it holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using static Host.Make;

namespace Host
{
    /// <summary>
    /// The game's assets as the project would hold them: items, recipes, crops, quests, talents, languages,
    /// reputation rewards, their databases, the input actions with their default keys and the animator
    /// controllers. Ids are the ones src/ names.
    /// </summary>
    public static class Assets
    {
        // items (ids in Items())
        public static Fuel Log;                                           // 1
        public static Ingredient Barley, Oats, Hops, Yeast, Malt, Wort, WaterBucket, Berries;
        public static Seed BarleySeed, HopSeed;
        public static Mop Mop; public static Spade Spade; public static Sickle Sickle;
        public static Item Table, Chair, Candle, Bed, EmptyBucket, CatBed, Water, CookingPot, Fireplace;
        public static Beer Grog;
        public static Keg GrogKeg;                                        // 84
        public static Food Porridge, Ale;
        public static Recipe MaltRecipe, WortRecipe, PorridgeRecipe, KegRecipe, WaterRecipe; // ids 25, 26, 74, 27, 28
        public static Crop BarleyCrop, HopCrop;
        public static Quest ServeQuest, PorridgeQuest, StockQuest, MaltQuest, BrewQuest, UnlockQuest, RepQuest, HarvestQuest, GuestQuest; // 9, 11, 7, 10, 12..16
        public static Talent Brewing, Farming, Haggling;
        public static Language English, French;
        /// <summary>
        /// LanguageList holds English and French in that order, and Scene builds one language
        /// button per entry in the same order.
        /// </summary>
        public static Languages LanguageList;
        public static ReputationReward RepRandomOrders, RepStaff, RepRooms, RepTrends, RepXPUpgrades, RepBrewingCooking;
        /// <summary>
        /// RepRewards is ordered by repNumber, 1 to 6; the six single fields point at the same
        /// assets so callers can name one reward directly.
        /// </summary>
        public static List<ReputationReward> RepRewards;
        public static ItemDatabase ItemDatabase;
        public static RecipeDatabase RecipeDatabase;
        public static CropDatabase CropDatabase;
        public static QuestDatabase QuestDatabase;
        public static TalentDatabase TalentDatabase;

        // input actions (default keys)
        public static InputActionReference Move, BuildModeKey, OpenTavern, Rotate, ClosePopUp, InventoryKey, QuestLogKey, TalentsKey,
            OrderKey, CalendarKey, HireKey, PauseKey, VisionKey, ExpModKey, OrderQuestsKey, CompleteOrdersKey;
        /// <summary>
        /// KeyboardActions holds Move, the thirteen menu keys and the nine action-bar keys, 23 in
        /// all. ActionBarKeys holds those nine again in slot order. AlwaysOnActions holds only
        /// ClosePopUp. Rotate is in none of the three lists.
        /// </summary>
        public static List<InputActionReference> KeyboardActions, AlwaysOnActions, ActionBarKeys;

        /// <summary>
        /// CustomerController and CatController drive the state-machine Animators on the customer
        /// and cat roots. CharacterController drives the body Animator that every character look
        /// gets under its Sprites child in Scene.
        /// </summary>
        public static AnimatorController CustomerController, CatController, CharacterController;

        public static void Build()
        {
            Items();
            // Recipes reads the item fields and also sets BarleySeed.crop and HopSeed.crop, so it
            // must run after Items.
            Recipes();
            Quests();
            // Talents lists KegRecipe and HopCrop, so it must run after Recipes.
            Talents();
            Languages();
            Input();
            // Rewards must run after Input: Rew stores HireKey, CalendarKey, ExpModKey and
            // TalentsKey, which would otherwise still be null, or still the previous build's
            // actions.
            Rewards();
            Controllers();
        }

        /// <summary>
        /// Shared item setup. The asset and its sprites are looked up by name (the icon under name
        /// + " icon"), so two items with the same name would share sprites. Prices are silver only:
        /// silver 2 gives Price(0, 2, 0). An item is buyable exactly when silver is above 0, though
        /// Items later turns buyable off for made goods whatever their price.
        /// </summary>
        static T I<T>(int id, string name, Category category, int silver, params Tag[] tags) where T : Item
        {
            var item = Asset<T>(name);
            item.id = id;
            item.nameId = name;
            item.icon = Sprite(name + " icon");
            item.sprite = Sprite(name);
            item.category = category;
            item.price = new Price(0, silver, 0);
            item.buyable = silver > 0;
            item.tags = tags;
            return item;
        }

        static Ingredient Ingr(int id, string name, IngredientType type, int silver, IngredientModifier[] mods, params Tag[] tags)
            => Ingr<Ingredient>(id, name, type, silver, mods, tags);

        /// <summary>
        /// The category comes from the ingredient type: Seed goes to Farming and every other type
        /// to Brewing, so the bucket of water (type Herb) lands in Brewing. The modifier array is
        /// stored as given; every caller here passes an array, and an empty one when there are no
        /// modifiers.
        /// </summary>
        static T Ingr<T>(int id, string name, IngredientType type, int silver, IngredientModifier[] mods, params Tag[] tags) where T : Ingredient
        {
            var i = I<T>(id, name, type == IngredientType.Seed ? Category.Farming : Category.Brewing, silver, tags);
            i.ingredientType = type;
            i.modifiers = mods;
            return i;
        }

        static void Items()
        {
            // Only fields that belong to a subtype or vary by item (fuelAmount, comfort, maxBeers)
            // are set after the shared setup.
            Log = I<Fuel>(1, "Log", Category.Misc, 2);
            Log.fuelAmount = 5;
            Barley = Ingr(2, "Barley", IngredientType.Grain, 3, new[] { IngredientModifier.Starchy });
            BarleySeed = Ingr<Seed>(3, "Barley seed", IngredientType.Seed, 1, new IngredientModifier[0]);
            Oats = Ingr(4, "Oats", IngredientType.Grain, 2, new[] { IngredientModifier.Starchy });
            Hops = Ingr(5, "Hops", IngredientType.Hop, 4, new[] { IngredientModifier.Hoppy, IngredientModifier.Bitter });
            Yeast = Ingr(6, "Yeast", IngredientType.Herb, 2, new IngredientModifier[0], Tag.Yeast);
            Mop = I<Mop>(7, "Mop", Category.Tools, 5);
            Spade = I<Spade>(8, "Spade", Category.Tools, 5);
            Sickle = I<Sickle>(9, "Sickle", Category.Tools, 5);
            // Scene.PlaceablePrefab reads comfort: any item with comfort above 0 gets a
            // Comfortable component on its prefab. Here that is Table, Chair, Candle and Bed.
            Table = I<Item>(10, "Table", Category.Furniture, 20, Tag.Table);
            Table.comfort = 5;
            Chair = I<Item>(11, "Chair", Category.Furniture, 10, Tag.Chair);
            Chair.comfort = 5;
            // Grog is the beer that Scene's beer tap pours. The keg that holds it, GrogKeg, is a
            // separate item, made by KegRecipe.
            Grog = I<Beer>(12, "Grog", Category.Brewing, 2, Tag.Beer, Tag.Drink);
            HopSeed = Ingr<Seed>(13, "Hop seed", IngredientType.Seed, 2, new IngredientModifier[0]);
            Berries = Ingr(14, "Berries", IngredientType.Fruit, 2, new[] { IngredientModifier.Fruity, IngredientModifier.Sweet });
            Porridge = I<Food>(15, "Porridge", Category.Food, 3);
            // Ale is a Food item that carries the Ale and Drink tags rather than a Beer. Scene
            // starts the bar with five of them.
            Ale = I<Food>(16, "Ale", Category.Brewing, 4, Tag.Ale, Tag.Drink);
            CookingPot = I<Item>(17, "Cooking pot", Category.Crafters, 30);
            Fireplace = I<Item>(18, "Fireplace", Category.Furniture, 30);
            Wort = Ingr(19, "Wort", IngredientType.Grain, 5, new IngredientModifier[0], Tag.Wort);
            Malt = Ingr(20, "Malt", IngredientType.Grain, 4, new[] { IngredientModifier.Caramel }, Tag.Malt);
            Candle = I<Item>(23, "Candle", Category.Decorations, 2);
            Candle.comfort = 2;
            Bed = I<Item>(29, "Bed", Category.Furniture, 40);
            Bed.comfort = 10;
            EmptyBucket = I<Item>(31, "Empty bucket", Category.Misc, 2);
            // GrogKeg carries both the Keg and Beer tags. Scene's beer tap starts with one in its
            // keg slot.
            GrogKeg = I<Keg>(84, "Grog keg", Category.Brewing, 30, Tag.Keg, Tag.Beer);
            GrogKeg.maxBeers = 20;
            WaterBucket = Ingr(86, "Bucket of water", IngredientType.Herb, 2, new IngredientModifier[0]);
            // Cup of water is poured, four at a time, from a bucket by WaterRecipe.
            Water = I<Food>(324, "Cup of water", Category.Food, 1, Tag.Drink);
            CatBed = I<Item>(327, "Cat bed", Category.Furniture, 10);
            // made, poured or fetched, not ordered
            foreach (var made in new Item[] { Grog, Porridge, Wort, Malt, WaterBucket, Water }) made.buyable = false;
            ItemDatabase = Asset<ItemDatabase>("ItemDatabase");
            // Every item field above appears here once. An item left out of this array would exist
            // but could not be found in ItemDatabase.
            ItemDatabase.items = new Item[] { Log, Barley, BarleySeed, Oats, Hops, Yeast, Mop, Spade, Sickle, Table, Chair, Grog, HopSeed, Berries,
                Porridge, Ale, CookingPot, Fireplace, Wort, Malt, Candle, Bed, EmptyBucket, GrogKeg, WaterBucket, Water, CatBed };
            // 328 is one past the highest id, CatBed's 327. Ids in between, such as 21, 22 and 24,
            // stay unused.
            ItemDatabase.nextID = 328;
        }

        static ItemAmount A(Item item, int amount) => new ItemAmount(item, amount);
        /// <summary>
        /// T(0, 2, 0) is two hours, T(1, 0, 0) one day and T(0, 0, 30) half an hour.
        /// </summary>
        static GameDate.Time T(int days, int hours, int minutes) => new GameDate.Time { days = days, hours = hours, minutes = minutes };

        /// <summary>
        /// Fills every recipe field in one call. talent is true only for KegRecipe, which is also
        /// the one recipe a Talent lists. Both modifier-type arrays start empty, so only a recipe
        /// that sets them afterwards, like PorridgeRecipe, has any.
        /// </summary>
        static Recipe R(int id, string name, ItemAmount[] ingredients, int fuel, GameDate.Time time, ItemAmount[] outputs, SkillPoints exp, bool talent = false)
        {
            var r = Asset<Recipe>(name);
            r.id = id; r.nameId = name; r.ingredients = ingredients; r.fuel = fuel; r.time = time; r.outputs = outputs; r.exp = exp; r.talent = talent;
            r.modiferTypes = new IngredientType[0];
            r.modiferNeeded = new IngredientType[0];
            return r;
        }

        /// <summary>
        /// The three growth sprites are named name + 0 to 2, e.g. "Barley crop0". A harvest always
        /// yields three of the given item, and every crop grants SkillPoints(0, 0, 10).
        /// </summary>
        static Crop C(int id, string name, Item harvest, GameDate.Time time)
        {
            var c = Asset<Crop>(name);
            c.id = id; c.nameId = name; c.growingSprites = Sprites(name, 3); c.harvestedItems = new[] { A(harvest, 3) }; c.time = time;
            c.exp = new SkillPoints(0, 0, 10);
            return c;
        }

        static void Recipes()
        {
            // Brewing chain: 2 Barley make 1 Malt in two hours with no fuel; Malt and a bucket of
            // water make Wort in one hour for 5 fuel; Wort, Hops and Yeast make a Grog keg in one
            // day for 5 fuel. Each step grants SkillPoints in the second component, 10 or 20.
            MaltRecipe = R(25, "Malt", new[] { A(Barley, 2) }, 0, T(0, 2, 0), new[] { A(Malt, 1) }, new SkillPoints(0, 10, 0));
            WortRecipe = R(26, "Wort", new[] { A(Malt, 1), A(WaterBucket, 1) }, 5, T(0, 1, 0), new[] { A(Wort, 1) }, new SkillPoints(0, 10, 0));
            KegRecipe = R(27, "Grog keg", new[] { A(Wort, 1), A(Hops, 1), A(Yeast, 1) }, 5, T(1, 0, 0), new[] { A(GrogKeg, 1) }, new SkillPoints(0, 20, 0), true);
            // Porridge yields two from one Oats and one bucket in 30 minutes, and is the only
            // recipe here that grants the first SkillPoints component.
            PorridgeRecipe = R(74, "Porridge", new[] { A(Oats, 1), A(WaterBucket, 1) }, 5, T(0, 0, 30), new[] { A(Porridge, 2) }, new SkillPoints(10, 0, 0));
            // Porridge alone takes modifier ingredients, of Fruit or Honey type. Berries (Fruit)
            // is the only such ingredient among the items.
            PorridgeRecipe.modiferTypes = new[] { IngredientType.Fruit, IngredientType.Honey };
            // One bucket gives four cups of water in ten minutes, with no fuel and no experience.
            WaterRecipe = R(28, "Cup of water", new[] { A(WaterBucket, 1) }, 0, T(0, 0, 10), new[] { A(Water, 4) }, new SkillPoints(0, 0, 0));
            RecipeDatabase = Asset<RecipeDatabase>("RecipeDatabase");
            RecipeDatabase.recipes = new[] { MaltRecipe, WortRecipe, KegRecipe, PorridgeRecipe, WaterRecipe };
            // 75 is one past the highest recipe id, PorridgeRecipe's 74; recipe ids are not in
            // creation order.
            RecipeDatabase.nextID = 75;

            // Crops have their own id series starting at 1. Barley grows in two days and hops in
            // three, each giving three of its item.
            BarleyCrop = C(1, "Barley crop", Barley, T(2, 0, 0));
            HopCrop = C(2, "Hop crop", Hops, T(3, 0, 0));
            // The seed-to-crop links are set here rather than in Items because the crops did not
            // exist yet when the seeds were made.
            BarleySeed.crop = BarleyCrop;
            HopSeed.crop = HopCrop;
            CropDatabase = Asset<CropDatabase>("CropDatabase");
            CropDatabase.Crops = new[] { BarleyCrop, HopCrop };
            // 3 is one past HopCrop's id 2.
            CropDatabase.nextID = 3;
        }

        /// <summary>
        /// Shared quest setup. The key is both the asset name and nameId, and the description
        /// field, set by name, gets key + "Desc". linkedQuests starts as an empty array, so quests
        /// with no follow-up still hold an array. The reward carries exp and the given items, which
        /// may be none.
        /// </summary>
        static T Q<T>(int id, string key, int required, int exp, params ItemAmount[] items) where T : Quest
        {
            var q = Asset<T>(key);
            q.id = id; q.nameId = key; q.requiredAmount = required;
            q.reward = new Reward { exp = exp, itemsReward = items };
            q.linkedQuests = new Quest[0];
            Set(q, "description", key + "Desc");
            return q;
        }

        static void Quests()
        {
            // The welcome quest needs 3, pays 50 exp and five logs, and cannot be abandoned.
            var serve = Q<ServeCustomerQuest>(9, "questWelcome", 3, 50, A(Log, 5));
            serve.abandonable = false;
            ServeQuest = serve;
            var porridge = Q<CraftItemTypeQuest>(11, "questMakePorridge", 1, 50, A(Oats, 2));
            porridge.item = Porridge;
            PorridgeQuest = porridge;
            // StockQuest reuses PorridgeQuest's key, so both get nameId "questMakePorridge" and
            // the same description key. They differ in id (7 against 11), required amount (3
            // against 1) and reward.
            var stock = Q<CraftItemTypeQuest>(7, "questMakePorridge", 3, 100, A(Berries, 2));
            stock.item = Porridge;
            StockQuest = stock;
            var malt = Q<CraftItemTypeQuest>(10, "questMalt", 1, 50, A(Barley, 2));
            malt.item = Malt;
            MaltQuest = malt;
            var brew = Q<CraftItemTypeQuest>(12, "questBrewBeer", 1, 100, A(Hops, 2));
            brew.item = GrogKeg;
            BrewQuest = brew;
            var unlock = Q<UnlockContentQuest>(13, "questCraftingRoom", 1, 100);
            // Names ContentLockID.CraftingRoom, the lock that Scene pairs with RepRandomOrders,
            // the milestone 1 reward.
            unlock.contentLockID = ContentLockID.CraftingRoom;
            UnlockQuest = unlock;
            var rep = Q<ReachRepMilestone>(14, "questReputation", 1, 100);
            // Milestone 2 is the one whose reward is RepStaff.
            rep.requiredRepMilestone = 2;
            RepQuest = rep;
            var harvest = Q<FarmCropQuest>(15, "questFarm", 3, 50, A(HopSeed, 2));
            HarvestQuest = harvest;
            GuestQuest = Q<ImportantCustomerQuest>(16, "questGuest", 1, 200);
            // Quests are linked only after all of them exist. Two chains result: Serve → Unlock →
            // Rep → Guest, with Harvest also following Unlock; and Porridge → Stock → Malt → Brew.
            // Scene's SaveUI.firstQuests names Serve and Porridge, the heads of the two chains.
            ServeQuest.linkedQuests = new[] { UnlockQuest };
            PorridgeQuest.linkedQuests = new[] { StockQuest };
            StockQuest.linkedQuests = new[] { MaltQuest };
            MaltQuest.linkedQuests = new[] { BrewQuest };
            UnlockQuest.linkedQuests = new[] { RepQuest, HarvestQuest };
            RepQuest.linkedQuests = new[] { GuestQuest };
            QuestDatabase = Asset<QuestDatabase>("QuestDatabase");
            // Database order differs from id order. 17 is one past GuestQuest's id 16.
            QuestDatabase.quests = new[] { StockQuest, ServeQuest, MaltQuest, PorridgeQuest, BrewQuest, UnlockQuest, RepQuest, HarvestQuest, GuestQuest };
            QuestDatabase.nextID = 17;
        }

        static Talent Tal(int id, string name, SkillPoints cost, Recipe[] recipes, Crop[] crops)
        {
            var t = Asset<Talent>(name);
            t.id = id; t.nameId = name; t.cost = cost; t.recipes = recipes; t.crops = crops;
            return t;
        }

        static void Talents()
        {
            // Each talent costs one point of a single SkillPoints component. Brewing costs the
            // second and brings KegRecipe. Hop farming costs the third and brings HopCrop, which
            // Scene's FarmingManager does not list at start. Haggling brings neither a recipe nor
            // a crop.
            Brewing = Tal(1, "Brewing", new SkillPoints(0, 1, 0), new[] { KegRecipe }, new Crop[0]);
            Farming = Tal(2, "Hop farming", new SkillPoints(0, 0, 1), new Recipe[0], new[] { HopCrop });
            Haggling = Tal(3, "Haggling", new SkillPoints(1, 0, 0), new Recipe[0], new Crop[0]);
            TalentDatabase = Asset<TalentDatabase>("TalentDatabase");
            TalentDatabase.talents = new[] { Brewing, Farming, Haggling };
            TalentDatabase.nextID = 4;
        }

        /// <summary>
        /// column is stored as spreadSheetIndex. The flag and TMP font are looked up by language
        /// name, e.g. "English flag", and a new Font is made under the name + " font".
        /// </summary>
        static Language Lang(int id, string name, int column)
        {
            var l = Asset<Language>(name);
            l.id = id; l.spreadSheetIndex = column; l.flag = Sprite(name + " flag");
            l.textMeshFont = new Font(name + " font");
            l.textMeshProFont = Asset<TMPro.TMP_FontAsset>(name + " TMP font");
            return l;
        }

        static void Languages()
        {
            // English has id 0 and column 1; French has id 1 and column 2.
            English = Lang(0, "English", 1);
            French = Lang(1, "Français", 2);
            LanguageList = Asset<Languages>("Languages");
            LanguageList.languages = new List<Language> { English, French };
        }

        /// <summary>
        /// repNumber is the milestone number. title, description and inputAction are set by field
        /// name, and input stays null for rewards that carry no key.
        /// </summary>
        static ReputationReward Rew(int rep, string key, InputActionReference input = null)
        {
            var r = Asset<ReputationReward>(key);
            r.repNumber = rep;
            Set(r, "title", key);
            Set(r, "description", key + "Desc");
            Set(r, "inputAction", input);
            return r;
        }

        // element i is the reward of milestone i + 1; one more than the last milestone (5) for NextReward
        static void Rewards()
        {
            RepRandomOrders = Rew(1, "repRewardRandomOrders");
            // Four rewards carry an input action: staff carries HireKey, trends CalendarKey,
            // upgrades ExpModKey, and brewing and cooking TalentsKey.
            RepStaff = Rew(2, "repRewardStaff", HireKey);
            RepRooms = Rew(3, "repRewardRooms");
            RepTrends = Rew(4, "repRewardTrends", CalendarKey);
            RepXPUpgrades = Rew(5, "repRewardXPUpgrades", ExpModKey);
            RepBrewingCooking = Rew(6, "repRewardBrewingCooking", TalentsKey);
            RepRewards = new List<ReputationReward> { RepRandomOrders, RepStaff, RepRooms, RepTrends, RepXPUpgrades, RepBrewingCooking };
        }

        /// <summary>
        /// Adds one transition per source state, all with the same target and trigger. From(c,
        /// "Despawn", "Despawning", "Spawning") adds the single transition Spawning → Despawning.
        /// </summary>
        static void From(AnimatorController c, string trigger, string to, params string[] from)
        {
            foreach (var f in from) c.AddTransition(f, to, trigger);
        }

        /// <summary>
        /// The state names given to AddState are the same strings that the transitions and From
        /// calls use, so renaming a state means renaming it in every transition as well.
        /// </summary>
        static void Controllers()
        {
            // the customer: a state per Customer*State, entered by the triggers the states and Customer set
            var c = CustomerController = new AnimatorController { name = "Customer" };
            // Each customer state is a ScriptableObject of its own type, made through Make.Asset,
            // so Make.Defaults fills its serialized fields too.
            c.AddState("Spawning", Asset<CustomerSpawningState>("Spawning"));
            c.AddState("HeadingToBar", Asset<CustomerStateHeadingToBar>("HeadingToBar"));
            c.AddState("WaitingAtBar", Asset<CustomerWaitingAtBarState>("WaitingAtBar"));
            c.AddState("WaitingForBarSpot", Asset<CustomerWaitingForBarSpotState>("WaitingForBarSpot"));
            c.AddState("HeadingToSeat", Asset<CustomerHeadingToSeatState>("HeadingToSeat"));
            c.AddState("EatingAtTable", Asset<CustomerEatingAtTableState>("EatingAtTable"));
            c.AddState("BeingANuisance", Asset<CustomerBeingANuisanceState>("BeingANuisance"));
            c.AddState("RentRoom", Asset<CustomerRentRoomState>("RentRoom"));
            c.AddState("Leaving", Asset<CustomerLeavingState>("Leaving"));
            c.AddState("Despawning", Asset<CustomerDespawningState>("Despawning"));
            // a guest leaving a rented room is spawned with Leave set (RentedRoom.VacateRoom): it enters Leaving
            c.AddTransition(AnimatorController.Entry, "Leaving", "Leave");
            // Leave reaches Leaving from every customer state except Leaving itself and
            // Despawning.
            From(c, "Leave", "Leaving", "Spawning", "HeadingToBar", "WaitingAtBar", "WaitingForBarSpot", "HeadingToSeat", "EatingAtTable", "BeingANuisance", "RentRoom");
            // HeadToBar leaves Spawning, and also leaves WaitingForBarSpot for a customer that had
            // to wait for a free spot.
            From(c, "HeadToBar", "HeadingToBar", "Spawning", "WaitingForBarSpot");
            From(c, "Despawn", "Despawning", "Spawning");
            From(c, "WaitAtBar", "WaitingAtBar", "HeadingToBar");
            From(c, "HeadToSeat", "HeadingToSeat", "HeadingToBar", "WaitingAtBar");
            // WaitForBarSpot can be entered from three states: heading to the bar, heading to a
            // seat, or eating at a table.
            From(c, "WaitForBarSpot", "WaitingForBarSpot", "HeadingToBar", "HeadingToSeat", "EatingAtTable");
            From(c, "EatAtTable", "EatingAtTable", "HeadingToSeat");
            From(c, "Nuisance", "BeingANuisance", "EatingAtTable");
            // RentRoom is reached only from WaitingAtBar; the trigger and the state share the name
            // RentRoom.
            From(c, "RentRoom", "RentRoom", "WaitingAtBar");

            // the cat: waits to be petted at its spawn, then wanders, goes to bed at night and sleeps
            var cat = CatController = new AnimatorController { name = "Cat" };
            cat.AddState("Spawning", Asset<CatStateSpawning>("CatSpawning"));
            cat.AddState("WalkAround", Asset<CatWalkAroundState>("CatWalkAround"));
            cat.AddState("HeadToBed", Asset<HeadToBed>("CatHeadToBed"));
            cat.AddState("Sleep", Asset<CatStateSleep>("CatSleep"));
            // Walk is added with null as its source. No other transition here has Spawning as its
            // source.
            cat.AddTransition(null, "WalkAround", "Walk");
            // Bed is accepted from WalkAround, from HeadToBed itself and from Sleep. Sleep is
            // reached only from HeadToBed.
            From(cat, "Bed", "HeadToBed", "WalkAround", "HeadToBed", "Sleep");
            From(cat, "Sleep", "Sleep", "HeadToBed");

            // a character (player, customers, staff): idle/walk, the tool swing with its timed events, sitting, drinking
            var ch = CharacterController = new AnimatorController { name = "Character" };
            ch.AddState("Idle");
            ch.AddState("Walk");
            // ToolRight plays once and lasts 0.5 s. The three events at 0.05, 0.3 and 0.45 s all
            // lie inside that length.
            var tool = ch.AddState("ToolRight");
            tool.loop = false;
            tool.length = 0.5f;
            ch.AddEvent("ToolRight", 0.05f, "ToolStart");
            ch.AddEvent("ToolRight", 0.3f, "ToolHit");
            ch.AddEvent("ToolRight", 0.45f, "ToolEnd");
            ch.AddState("Sit");
            var drink = ch.AddState("Drink");
            drink.loop = false;
            // Idle and Walk switch on the Moving bool alone, in both directions.
            ch.AddTransition("Idle", "Walk", a => a.GetBool("Moving"));
            ch.AddTransition("Walk", "Idle", a => !a.GetBool("Moving"));
            ch.AddTransition(null, "ToolRight", "ToolRight");
            // normalizedTime reaches 1 once the 0.5 s tool clip has played through, and only then
            // does the character return to Idle. Drink below leaves to Sit in the same way.
            ch.AddTransition("ToolRight", "Idle", a => a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
            // Three triggers, one per facing, lead to the single Sit state. Stand leads back to
            // Idle.
            foreach (var sit in new[] { "SitDown", "SitUp", "SitRight" }) ch.AddTransition(null, "Sit", sit);
            ch.AddTransition("Sit", "Idle", "Stand");
            ch.AddTransition(null, "Drink", "Drink");
            ch.AddTransition("Drink", "Sit", a => a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);   // drinks seated
            // the frames (CharacterAnimator.fullBodyIndex into the 9-frame sheets of Scene.CharacterSheets): stand 0,
            // walk 1-4, sit 5, the cup raised 6, the tool raised 7 and down 8 (its hit at 0.3 s)
            void Frames(string state, float frameTime, params int[] frames) => ch.AddKeys(state, typeof(CharacterAnimator), "fullBodyIndex", frameTime, frames);
            Frames("Idle", 1, 0);
            // Walk's four frames at 0.25 s each take one second.
            Frames("Walk", 0.25f, 1, 2, 3, 4);
            Frames("Sit", 1, 5);
            // Drink's frames 5, 6, 6, 5 at 0.25 s each make a one-second clip with the cup raised
            // for the middle half. The clip starts and ends on the sitting frame, matching the Sit
            // state it returns to.
            Frames("Drink", 0.25f, 5, 6, 6, 5);
            // Frame 7 shows from 0 to 0.25 s and frame 8 from 0.25 to 0.5 s, so the ToolHit event
            // at 0.3 s falls on frame 8.
            Frames("ToolRight", 0.25f, 7, 8);
        }

        /// <summary>
        /// Makes a button action bound to one keyboard key at the path "&lt;Keyboard&gt;/" + key,
        /// so "escape" gives "&lt;Keyboard&gt;/escape". It wraps the action in a reference and
        /// appends that reference to the given list.
        /// </summary>
        static InputActionReference Key(string name, string key, List<InputActionReference> list)
        {
            var action = new InputAction(name, InputActionType.Button, "<Keyboard>/" + key);
            var reference = InputActionReference.Create(action);
            list.Add(reference);
            return reference;
        }

        static void Input()
        {
            KeyboardActions = new List<InputActionReference>();
            AlwaysOnActions = new List<InputActionReference>();
            // Move is a Value action with two 2D-vector composites, one on WASD and one on the
            // arrow keys; both feed the same vector.
            var move = new InputAction("Move", InputActionType.Value);
            move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s").With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            move.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            Move = InputActionReference.Create(move);
            KeyboardActions.Add(Move);
            BuildModeKey = Key("Build mode", "b", KeyboardActions);
            OpenTavern = Key("Open tavern", "o", KeyboardActions);
            InventoryKey = Key("Inventory", "i", KeyboardActions);
            QuestLogKey = Key("Quest log", "q", KeyboardActions);
            TalentsKey = Key("Talents", "t", KeyboardActions);
            OrderKey = Key("Order", "p", KeyboardActions);
            CalendarKey = Key("Calendar", "c", KeyboardActions);
            HireKey = Key("Hire staff", "h", KeyboardActions);
            VisionKey = Key("Tavern vision", "v", KeyboardActions);
            ExpModKey = Key("Upgrades", "u", KeyboardActions);
            OrderQuestsKey = Key("Orders", "j", KeyboardActions);
            CompleteOrdersKey = Key("Deliver orders", "k", KeyboardActions);
            PauseKey = Key("Pause", "escape", KeyboardActions);
            ActionBarKeys = new List<InputActionReference>();
            // Keys "1" to "9". Key puts each reference into KeyboardActions, and this line puts it
            // into ActionBarKeys in slot order, so slot i + 1 uses ActionBarKeys[i].
            for (int i = 1; i <= 9; i++) ActionBarKeys.Add(Key("Action bar " + i, i.ToString(), KeyboardActions));
            // Rotate goes into a list that is thrown away, so it is reachable only through the
            // Rotate field. Scene hands it to PlayerInputs.rotateAction.
            Rotate = Key("Rotate", "r", new List<InputActionReference>());
            // ClosePopUp alone goes to AlwaysOnActions, which Scene gives to PlayerInputs
            // separately from the keyboard actions.
            ClosePopUp = Key("Close pop-up", "space", AlwaysOnActions);
        }
    }
}
