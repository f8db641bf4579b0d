/*
 * Builds the playable scene in code. It resets shared state, makes the assets, registers the
 * character sprite sheets, then creates every object between StandIn.BeginLoad and
 * StandIn.EndLoad, and finishes with Make.Defaults and Make.Validate. Builder steps hand objects
 * to each other through static fields, so their order in Build carries meaning. The public statics
 * are the objects that other code reaches directly. Prefab templates sit under a Prefabs root
 * placed far below the map.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;
using static Host.Make;

namespace Host
{
    /// <summary>
    /// The main scene, built as Unity's scene load would: assets first, then every object with its serialized
    /// fields between StandIn.BeginLoad and EndLoad. A new game then starts by itself (SaveUI.Start).
    /// World: half-unit tiles; the tavern x -6..4, y -2..4 (door at x -0.5, y -2: travel zones to the road),
    /// the bedroom, hallway and rented room above it (y 4.5..8), the road below (y -6..-2.5), the farm to the
    /// right (x 6..12, y -2.5..1). The UI sits away from the world (x 40 on), each window in its own place.
    /// </summary>
    public static class Scene
    {
        // positions tests need
        public static readonly Vector3 PlayerStart = new Vector3(1.25f, 0.75f);
        /// <summary>
        /// Every position here is the centre of a half-unit tile: values ending in .25 or .75 sit
        /// in the middle of the cells that Area fills.
        /// </summary>
        public static readonly Vector3 BedPosition = new Vector3(-5.25f, 7.25f);
        /// <summary>
        /// WellPosition lies in the road area, below y -2.5, just left of the farm.
        /// </summary>
        public static readonly Vector3 WellPosition = new Vector3(5.25f, -3.25f);
        public static readonly Vector3 FarmTile = new Vector3(7.25f, -1.25f);      // centre of a farmable tile
        /// <summary>
        /// Place puts the cooking pot's prefab root at this tile's lower-left corner, (3, 3).
        /// </summary>
        public static readonly Vector3 CrafterPosition = new Vector3(3.25f, 3.25f);
        /// <summary>
        /// The cat bed stands in the tavern's west end; the cat itself spawns two tiles lower, at
        /// (-5.25, -1.25).
        /// </summary>
        public static readonly Vector3 CatBedPosition = new Vector3(-5.25f, 1.25f);
        /// <summary>
        /// The centre of the single rented-room door tile that Tiles lays at x 0..0.5, y 5..5.5.
        /// </summary>
        public static readonly Vector3 RoomDoorPosition = new Vector3(0.25f, 5.25f);

        // handles
        public static GameObject Player;
        public static PlayerController PlayerController;
        public static CommonReferences Common;
        public static GameManager GameManager;
        public static Sound Sound;
        public static AudioMixer Mixer;
        public static Camera Camera;
        public static BarManager Bar;
        public static Container BarContainer;
        public static BeerTap Tap;
        public static Crafter Crafter;
        public static Well Well;
        public static WaterBowl WaterBowl;
        public static Bed Bed;
        public static RentedRoom Room;
        public static Door RoomDoor;
        public static NPCBed RoomBed;
        public static CatBed CatBed;
        /// <summary>
        /// Tables, Seats, Locks and TalentSlots are filled during Build and cleared at its start,
        /// so a second Build does not keep the first build's entries.
        /// </summary>
        public static List<Table> Tables = new List<Table>();
        public static List<Seat> Seats = new List<Seat>();
        public static NPCSpawner SpawnerLeft, SpawnerRight;
        public static TravelZone DoorOutside, DoorInside;
        public static Tilemap FunctionalMap, LocationMap, MaterialMap;
        /// <summary>
        /// One lock per ContentLockID, filled in Outside.
        /// </summary>
        public static Dictionary<ContentLockID, ContentLock> Locks = new Dictionary<ContentLockID, ContentLock>();
        /// <summary>
        /// Parent of the prefab templates built here: placeables, text, row and save-slot
        /// templates. It sits at y -100, away from the map.
        /// </summary>
        public static GameObject Prefabs;
        public static MiscSetup MiscSetup;

        public static SpriteUI SpriteUI;
        public static YesNoDialogueUI YesNo;
        public static InventoryUI InventoryUI;
        public static ActionBarInventory ActionBar;
        public static Inventory Inventory;
        public static CraftingUI CraftingUI;
        public static ModifierUI ModifierUI;
        public static OrderUI OrderUI;
        public static Container DeliveryBox;
        public static QuestLogUI QuestLog;
        public static QuestTooltip QuestTooltip;
        public static TalentUI TalentUI;
        /// <summary>
        /// In build order: Brewing, Haggling, then Hop farming.
        /// </summary>
        public static List<TalentSlotUI> TalentSlots = new List<TalentSlotUI>();
        public static ExpModifierUI ExpModifierUI;
        public static PauseMenuUI PauseMenu;
        public static VolumeSliderUI SfxSlider, MusicSlider;
        public static Keybinds BuildModeKeybind;
        /// <summary>
        /// In LanguageList order.
        /// </summary>
        public static LanguageSelectUI[] LanguageButtons;
        public static LocaliseText SampleText;
        public static SaveUI SaveUI;
        public static HireStaffUI HireStaffUI;
        public static RentRoomUI RentRoomUI;
        public static CalendarUI CalendarUI;
        public static TavernUI TavernUI;
        public static TutorialManager Tutorial;
        public static SpriteButton ToolbarButton;

        /// <summary>
        /// Every map object hangs under world and every UI object under ui. ui sits at x 40, so the
        /// UI never overlaps the map.
        /// </summary>
        static Transform world, ui;
        /// <summary>
        /// Gives each window its own column, 12 units wide, in the UI area. Window, the quest log,
        /// the quest tooltip and the reputation rewards each take the next column.
        /// </summary>
        static int windowCount;

        // Set when the game asks for its scene (build index 1) again, as SaveUI does to load a save; the title
        // screen (0) is not built here.
        public static bool Reload;

        public static void Build()
        {
            Reload = false;
            // A request for scene "1" only sets Reload instead of rebuilding; any other scene name
            // is written to the output.
            StandIn.LoadScene = name => { if (name == "1") Reload = true; else StandIn.Output("[scene] LoadScene " + name); };
            StandIn.Reset();
            InputStandIn.Reset();
            Make.Reset();
            // All shared state is reset before any asset is made, so the lists, caches and window
            // columns start empty on every Build.
            Tables.Clear(); Seats.Clear(); Locks.Clear(); TalentSlots.Clear(); windowCount = 0;
            // The tile caches must be cleared too. Otherwise Area would reuse the previous build's
            // tile assets, which Make.Reset has already dropped from its list.
            locationTiles.Clear(); materialTiles.Clear();
            // Assets come first because the object builders below read its fields.
            Assets.Build();
            // The character sheets must be registered before any character's ReskinAnimation names
            // them.
            CharacterSheets();
            PlayerInfo.playerName = "Innkeeper"; // named before the game starts (the save file names carry it)

            StandIn.BeginLoad();
            world = Go("World", Vector3.zero).transform;
            ui = Go("UI", new Vector3(40, 0)).transform;
            Prefabs = StandIn.MakePrefab(Go("Prefabs", new Vector3(0, -100))); // prefab assets that are not roots of their own
            // Order matters. Core makes Common, Camera and the sound objects. The player must
            // exist before Windows, whose shirt colour button reads its CharacterCreator. Managers
            // makes MiscSetup before Windows hands it to TalentUI. Windows makes OrderUI before
            // Tavern gives it the delivery box. Tavern builds Room before Outside gives it a
            // content lock.
            Core();
            Tiles();
            Player = BuildPlayer();
            Managers();
            Windows();
            Tavern();
            Outside();
            // PlayerInputs was made in Core; passing true finds it even if it is inactive. It
            // receives the whole KeyboardActions list, action-bar keys included.
            Set(Object.FindObjectOfType<PlayerInputs>(true), "keyboardActions", Assets.KeyboardActions);
            // Last is created after every other object, just as First is created before them in
            // Core.
            Add<Last>(Go("Last", Vector3.zero));
            // Defaults runs before Validate, so OnValidate sees empty strings and collections
            // instead of nulls, including on the cloned furniture and cat that Track recorded.
            Defaults();
            Validate();
            StandIn.EndLoad();
        }

        // ---------------------------------------------------------------- character sprite sheets

        static readonly string[] parts = { "Eyebrows", "Hair", "FacialHair", "Eyes", "Skin", "Arms", "Shirt", "Body", "Legs", "Feet", "Back", "Cloak", "Hip", "Hat" };

        /// <summary>
        /// Registers 28 resources, one per part and look (14 parts × A and B). Each holds nine
        /// sprites named part + look + index, so "Characters/Hair/B" holds HairB0 to HairB8.
        /// </summary>
        static void CharacterSheets()
        {
            foreach (var part in parts)
                foreach (var look in new[] { "A", "B" })
                    StandIn.AddResource($"Characters/{part}/{look}", Sprites($"{part}{look}", 9));
        }

        // ---------------------------------------------------------------- first objects: engine-side singletons

        static void Core()
        {
            // First is the first component made during the load.
            var go = Go("First", Vector3.zero);
            Add<First>(go);
            // The camera sits at z -10, in front of the z 0 plane that everything else uses.
            var camera = Go("Main Camera", new Vector3(0, 0, -10));
            camera.tag = "MainCamera";
            Camera = Add<Camera>(camera);
            GameManager = Add<GameManager>(Go("GameManager", Vector3.zero));

            // CommonReferences before the mouse readers (its Update refreshes mouseWorldPosition)
            Common = Add<CommonReferences>(Go("CommonReferences", Vector3.zero));
            Common.mainCamera = Camera;

            // sound
            var sound = Go("Sound", Vector3.zero);
            Sound = Add<Sound>(sound);
            // The mixer is created directly rather than through Make, so Make does not record it.
            Sound.audioMixer = Mixer = new AudioMixer { name = "Mixer" };
            Set(Sound, "sfxSource", Add<AudioSource>(Child(sound, "SFX")));
            Set(Sound, "uiSource", Add<AudioSource>(Child(sound, "UI")));
            // Every AudioClip[] field of Sound gets a one-clip array named after the field: 60 s
            // long for fields whose name starts with "music", 1 s for the rest. A new clip field
            // added to Sound is covered without changing this loop.
            foreach (var f in typeof(Sound).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (f.FieldType == typeof(AudioClip[])) f.SetValue(Sound, Clips(f.Name, f.Name.StartsWith("music") ? 60 : 1));
            var music = Add<AudioSource>(Go("Music", Vector3.zero));
            music.volume = 0.5f;
            Add<MusicController>(music);
            var ambience = Go("Ambience", Vector3.zero);
            // The ambience root holds the small-room source and its Crowded child holds the
            // crowded one. Both loop, and the controller's crowdedSource is the child's source.
            var small = Add<AudioSource>(ambience);
            small.loop = true;
            var crowded = Add<AudioSource>(Child(ambience, "Crowded"));
            crowded.loop = true;
            Add<TavernAmbienceController>(ambience);
            Set(ambience.GetComponent<TavernAmbienceController>(), "crowdedSource", crowded);
            // The looping sources, in order: music, small ambience and crowded ambience.
            Set(Sound, "loopSources", new[] { music, small, crowded });

            var loc = Add<LocalisationSystem>(Go("LocalisationSystem", Vector3.zero));
            Set(loc, "defaultLanguage", Assets.English);

            var mouse = Go("Mouse", Vector3.zero);
            Add<InteractObject>(mouse);
            Add<SelectObject>(mouse);
            // The mouse hint sits in the UI area at (40, -8), level with the HUD row.
            var context = Add<MouseContext>(Go("MouseContext", new Vector3(40, -8), ui));
            var left = Child(context, "Left hint");
            var right = Child(context, "Right hint", 1);
            Set(context, "leftHint", left);
            Set(context, "leftText", Text(left, "Left text"));
            Set(context, "rightHint", right);
            Set(context, "rightText", Text(right, "Right text"));
            var cursor = Add<CursorManager>(Go("CursorManager", Vector3.zero));
            // The cursor draws on the UI layer at order 1000, above every other UI renderer built
            // here; the next highest is the mouse slot at 300.
            Set(cursor, "cursorRenderer", Renderer(Child(cursor, "Cursor"), 0.2f, 0.2f, "UI", 1000));
            Set(cursor, "cursorSprites", new[] { Sprite("Pointer"), Sprite("Mouse") });

            var inputs = Add<PlayerInputs>(Go("PlayerInputs", Vector3.zero));
            inputs.rotateAction = Assets.Rotate;
            Set(inputs, "alwaysOnActions", Assets.AlwaysOnActions);

            var db = Go("Databases", Vector3.zero);
            // All five database accessors share one object, and each gets the database that Assets
            // built.
            Add<ItemDatabaseAccessor>(db).itemDatabase = Assets.ItemDatabase;
            Add<RecipeDatabaseAccessor>(db).recipeDatabase = Assets.RecipeDatabase;
            Add<CropDatabaseAccessor>(db).cropDatabase = Assets.CropDatabase;
            Add<QuestDatabaseAccessor>(db).questDatabase = Assets.QuestDatabase;
            Add<TalentDatabaseAccessor>(db).talentDatabase = Assets.TalentDatabase;
            var quality = Add<ItemQuality>(db);
            // Six quality sprites, Quality0 to Quality5.
            Set(quality, "qualitySprites", Sprites("Quality", 6));
        }

        // ---------------------------------------------------------------- tiles

        static FunctionalTile floor, wall, road, farm, counter;
        /// <summary>
        /// Location tiles are cached per (location, index) and material tiles per ground type, so
        /// Area calls with the same values share one tile asset. Rented room 1 (index 1) gets a
        /// location tile of its own.
        /// </summary>
        static readonly Dictionary<(Locations, int), LocationTile> locationTiles = new Dictionary<(Locations, int), LocationTile>();
        static readonly Dictionary<GroundType, MaterialTile> materialTiles = new Dictionary<GroundType, MaterialTile>();

        /// <summary>
        /// Flags by kind: floor is path and buildable; road is path only; farmland is path and
        /// farmable; wall and counter are walls only.
        /// </summary>
        static FunctionalTile Functional(string name, bool path, bool buildable, bool isWall, bool farmable)
        {
            var t = Asset<FunctionalTile>(name);
            t.tileSprite = Sprite(name);
            t.isPath = path; t.buildable = buildable; t.wall = isWall; t.farmable = farmable;
            return t;
        }

        // Fills the half-unit tiles of x0..x1, y0..y1 (world units, exclusive ends).
        static void Area(float x0, float y0, float x1, float y1, FunctionalTile functional, Locations location, GroundType ground, int index = 0)
        {
            if (!locationTiles.TryGetValue((location, index), out var lt))
            {
                lt = locationTiles[(location, index)] = Asset<LocationTile>(location + " " + index);
                lt.location = location; lt.index = index; lt.tileSprite = Sprite("Location");
            }
            if (!materialTiles.TryGetValue(ground, out var mt))
            {
                mt = materialTiles[ground] = Asset<MaterialTile>(ground.ToString());
                mt.groundType = ground; mt.tileSprite = Sprite(ground.ToString());
            }
            // Steps 0.5 at a time from x0 and y0. The 0.01 margin keeps float drift from reaching
            // the exclusive end. Area(-6, -2, 4, 4) covers x -6..3.5 and y -2..3.5, which is 20 ×
            // 12 tiles.
            for (float x = x0; x < x1 - 0.01f; x += 0.5f)
                for (float y = y0; y < y1 - 0.01f; y += 0.5f)
                {
                    // A tile's lower-left corner times two gives its cell, since cells are 0.5
                    // units wide: corner (7, -1.5) becomes cell (14, -3), the tile that holds
                    // FarmTile.
                    var cell = new Vector3Int(Mathf.RoundToInt(x * 2), Mathf.RoundToInt(y * 2), 0);
                    // Each cell gets all three layers at once, and a later Area call replaces all
                    // three for the cells it covers.
                    FunctionalMap.SetTile(cell, functional);
                    LocationMap.SetTile(cell, lt);
                    MaterialMap.SetTile(cell, mt);
                }
        }

        static void Tiles()
        {
            var grid = Go("Grid", Vector3.zero, world);
            Add<Grid>(grid).cellSize = new Vector3(0.5f, 0.5f, 0);
            FunctionalMap = Add<Tilemap>(Child(grid, "Functional"));
            LocationMap = Add<Tilemap>(Child(grid, "Locations"));
            MaterialMap = Add<Tilemap>(Child(grid, "Materials"));
            floor = Functional("Floor", true, true, false, false);
            wall = Functional("Wall", false, false, true, false);
            road = Functional("Road", true, false, false, false);
            farm = Functional("Farmland", true, false, false, true);
            counter = Functional("Counter", false, false, true, false);

            // Later areas overwrite earlier ones, so order matters. The building's wall block is
            // laid first and the floors, counter and doors are then cut out of it. A floor area
            // moved before the wall block would be turned back into wall.
            Area(-12, -6, 12, -2.5f, road, Locations.Outside, GroundType.Grass);           // the road and the yard
            Area(6, -2.5f, 12, 1, farm, Locations.Farm, GroundType.Dirt);                  // the farm
            Area(-6.5f, -2.5f, 4.5f, 8.5f, wall, Locations.Tavern, GroundType.Wood);       // the building's walls...
            // One half-unit wall row stays around the floor, including y -2.5..-2 along the front.
            // The front door has no floor tile; the travel zones in Outside sit on either side of
            // that row.
            Area(-6, -2, 4, 4, floor, Locations.Tavern, GroundType.Wood);                  // ...the tavern floor
            // The counter replaces floor at x -5..-1, y 2.5..3; the Bar object in Tavern covers
            // exactly these tiles.
            Area(-5, 2.5f, -1, 3, counter, Locations.Tavern, GroundType.Wood);             // the bar counter
            Area(-6, 4.5f, -2.5f, 8, floor, Locations.Bedroom, GroundType.Wood);           // the player's bedroom
            Area(-2, 4.5f, 0, 8, floor, Locations.Hallway, GroundType.Wood);               // the hallway
            Area(0.5f, 4.5f, 4, 8, floor, Locations.RentedRoom, GroundType.Wood, 1);       // rented room 1
            // The stairs are one tile in the wall row at y 4..4.5, linking the tavern floor to the
            // hallway.
            Area(-1.5f, 4, -1, 4.5f, floor, Locations.Hallway, GroundType.Wood);           // stairs tavern - hallway
            // The bedroom and rented-room doors are single tiles cut into the half-unit walls on
            // each side of the hallway. The rented-room door tile counts as Hallway.
            Area(-2.5f, 5, -2, 5.5f, floor, Locations.Bedroom, GroundType.Wood);           // bedroom door
            Area(0, 5, 0.5f, 5.5f, floor, Locations.Hallway, GroundType.Wood);             // rented room door
            // A back yard tile row outside the west wall, reached through a one-tile back door at
            // x -6.5..-6.
            Area(-8, 0, -6.5f, 0.5f, road, Locations.Outside, GroundType.Grass);           // the back yard...
            Area(-6.5f, 0, -6, 0.5f, floor, Locations.Tavern, GroundType.Wood);            // ...and the back door

            // GameTileMaps gets one tilemap of each kind. The second and third Set calls find the
            // component that Add has just put on the grid.
            Set(Add<GameTileMaps>(grid), "functionalTilemaps", new[] { FunctionalMap });
            Set(grid.GetComponent<GameTileMaps>(), "locationTilemaps", new[] { LocationMap });
            Set(grid.GetComponent<GameTileMaps>(), "materialTilemaps", new[] { MaterialMap });
            // A 24 × 15 guide renderer over the grid, carrying DisableOnPlay.
            Add<DisableOnPlay>(Renderer(Child(grid, "Editor grid guide"), 24, 15));
        }

        // ---------------------------------------------------------------- characters

        /// <summary>A character's look: CharacterCreator with its 14 parts under a "Sprites" child (SortingGroup,
        /// the character Animator and CharacterAnimator), and CharacterAnimation on the root.</summary>
        static CharacterAnimation Character(GameObject go, bool randomLooks)
        {
            var creator = Add<CharacterCreator>(go);
            var sprites = Child(go, "Sprites");
            Add<SortingGroup>(sprites);
            // This Animator plays the body animation from Assets.CharacterController. Customers
            // and the cat get a second Animator on their root for the state machine.
            var animator = Add<Animator>(sprites);
            animator.runtimeAnimatorController = Assets.CharacterController;
            var charAnimator = Add<CharacterAnimator>(sprites);
            // Sorting orders, paired by index with parts: Eyebrows 11, Hair 12, Skin 1, Hat 13,
            // and so on. A part added to parts needs an entry at the same index here.
            int[] orders = { 11, 12, 11, 11, 1, 10, 4, 3, 2, 2, 5, 6, 3, 13 };
            var reskins = new List<ReskinAnimation>();
            var options = new CharacterCreator.PartOptions[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                var part = Child(sprites, parts[i]);
                var sr = Add<SpriteRenderer>(part);
                sr.sortingOrder = orders[i];
                var reskin = Add<ReskinAnimation>(part);
                // Every part starts on its A sheet; the A and B paths match the resources that
                // CharacterSheets registered.
                reskin.spriteSheetName = $"Characters/{parts[i]}/A";
                reskins.Add(reskin);
                // The part's renderer goes into CharacterCreator's public field named after the
                // part with its first letter lower-cased ("FacialHair" becomes facialHair).
                // GetField finds only public instance fields; a missing field returns null, and
                // SetValue on null throws.
                typeof(CharacterCreator).GetField(char.ToLowerInvariant(parts[i][0]) + parts[i].Substring(1)).SetValue(creator, sr);
                options[i] = new CharacterCreator.PartOptions
                {
                    spriteSheets = new[] { $"Characters/{parts[i]}/A", $"Characters/{parts[i]}/B" },
                    colors = new[] { Color.white, new Color(0.8f, 0.6f, 0.4f, 1), new Color(0.4f, 0.3f, 0.2f, 1) }
                };
            }
            // With randomLooks false (the player and the settings preview) there are no part
            // options. Customers and workers get the full options.
            Set(creator, "partOptions", randomLooks ? options : new CharacterCreator.PartOptions[0]);
            charAnimator.reskins = reskins.ToArray();
            charAnimator.reskinExtras = new ReskinAnimation[0];
            var anim = Add<CharacterAnimation>(go);
            Set(anim, "animator", animator);
            anim.characterAnimator = charAnimator;
            anim.sprites = sprites;
            return anim;
        }

        static GameObject BuildPlayer()
        {
            var go = Go("Player", PlayerStart, world);
            go.tag = "Player";
            var anim = Character(go, false);
            // A 0.3 × 0.3 collider with a kinematic Rigidbody2D: physics does not push the player,
            // which moves only where code sets it.
            Box(go, 0.3f, 0.3f);
            Add<Rigidbody2D>(go).isKinematic = true;
            PlayerController = Add<PlayerController>(go);
            PlayerController.moveAction = Assets.Move;
            PlayerController.characterAnimation = anim;
            var steps = Add<Footsteps>(go);
            // Footsteps plays through an AudioSource on the player's root.
            Set(steps, "audioSource", Add<AudioSource>(go));
            Add<PlayerInventory>(go);
            // HeldTools gets three child objects, one per tool: the mop, the sickle and the spade
            // held to the right.
            var held = Add<HeldTools>(Child(go, "Held tools"));
            held.mop = Child(held, "Mop");
            held.sickle = Child(held, "Sickle");
            held.spadeRight = Child(held, "Spade right");
            return go;
        }

        /// <summary>
        /// A template root at the origin, outside the world root, marked by MakePrefab. Templates
        /// made with Child(Prefabs, …) sit under the Prefabs root instead.
        /// </summary>
        static GameObject Prefab(string name)
        {
            var go = Go(name, Vector3.zero);
            StandIn.MakePrefab(go);
            return go;
        }

        static GameObject CustomerPrefab()
        {
            var go = Prefab("Customer");
            // A clickable body half a unit wide and one unit high.
            Clickable(go, 0.5f, 1f, "Default", 0);
            var npc = Add<NPC>(go);
            var anim = Character(go, true);
            npc.characterAnimation = anim;
            // The customer state machine (Assets.CustomerController) runs on this Animator on the
            // root, separate from the body Animator on the Sprites child.
            var stateMachine = Add<Animator>(go);
            stateMachine.runtimeAnimatorController = Assets.CustomerController;
            var customer = Add<Customer>(go);
            customer.stateMachine = stateMachine;
            customer.characterAnimation = anim;
            var bubble = Add<ItemBubble>(Child(go, "Bubble", 0, 1.2f));
            // The want bubble shows one slot 1.2 above the customer, drawn on the Default layer at
            // order 50. It cannot be clicked, and its slot is marked singleItem.
            bubble.slotUI = SlotUI<SlotUI>(bubble.gameObject, "Want", 0, 0, "Default", 50);
            bubble.slotUI.nonInteractable = true;
            var wantSlot = NewSlot();
            wantSlot.singleItem = true;
            Set(bubble.slotUI, "slot", wantSlot);
            customer.bubbleWant = bubble;
            Set(customer, "heldItemRenderer", Renderer(Child(go, "Held item", 0.2f, 0.4f), 0.3f, 0.3f, "Default", 20));
            // The rep-text template sits under Prefabs rather than under the customer; the
            // customer keeps a reference to its RepText.
            var repText = Go("RepText", Vector3.zero, Prefabs.transform);
            Set(Add<RepText>(repText), "repText", Outlined(repText, "Text"));
            Set(customer, "repTextPrefab", repText.GetComponent<RepText>());
            var speech = Add<CustomerSpeech>(go);
            customer.customerSpeech = speech;
            // The chat box sits 1.5 above the customer, and its bubble starts hidden.
            var chat = Add<ChatBox>(Child(go, "ChatBox", 0, 1.5f));
            var chatBubble = Child(chat, "Bubble", 0, 0, false);
            Set(chat, "bubble", chatBubble);
            Set(chat, "chatText", Text(chatBubble, "Chat text"));
            Set(speech, "chatBox", chat);
            return go;
        }

        /// <summary>
        /// The same clickable body, NPC and random look as a customer, without the state machine,
        /// bubble or speech. T adds the worker's own component, Barworker or TavernFloorWorker.
        /// </summary>
        static GameObject WorkerPrefab<T>(string name) where T : Component
        {
            var go = Prefab(name);
            Clickable(go, 0.5f, 1f);
            var npc = Add<NPC>(go);
            npc.characterAnimation = Character(go, true);
            Add<T>(go);
            return go;
        }

        static GameObject CatPrefab()
        {
            var go = Prefab("Cat");
            Clickable(go, 0.5f, 0.5f, "Default", 1);
            var sprite = Child(go, "Sprite");
            // The cat also has two Animators: CatAnimation's on the Sprite child, and the state
            // machine on the root using Assets.CatController.
            var visual = Add<CatAnimation>(go);
            Set(visual, "animator", Add<Animator>(sprite));
            var stateMachine = Add<Animator>(go);
            stateMachine.runtimeAnimatorController = Assets.CatController;
            var relationship = Add<CatRelationship>(go);
            // The heart and emote renderers start hidden, with five sprites each: Heart0 to Heart4
            // and Emote0 to Emote4.
            Set(relationship, "relationshipHeart", Renderer(Child(go, "Heart", 0, 0.6f, false), 0.3f, 0.3f, "Default", 30));
            Set(relationship, "heartSprites", Sprites("Heart", 5));
            var emoter = Add<Emoter>(Child(go, "Emoter", 0, 0.8f));
            Set(emoter, "emoteRenderer", Renderer(Child(emoter, "Emote", 0, 0, false), 0.3f, 0.3f, "Default", 30));
            Set(emoter, "emoteSprites", Sprites("Emote", 5));
            Add<CatNPC>(go);
            return go;
        }

        // ---------------------------------------------------------------- small UI pieces

        static OutlinedText Outlined(GameObject parent, string name, float x = 0, float y = 0)
        {
            // Three text children: two TextMesh layers, Outline and Background, and one
            // TextMeshPro.
            var go = Child(parent, name, x, y);
            var o = Add<OutlinedText>(go);
            Set(o, "outlineText", TextMesh(go, "Outline"));
            Set(o, "backgroundText", TextMesh(go, "Background"));
            Set(o, "tmProText", Text(go, "TMP"));
            return o;
        }

        /// <summary>A slot view: icon (with quality badge), stack count, keg progress bar, three ingredient badges, initials.</summary>
        static T SlotUI<T>(GameObject parent, string name, float x, float y, string layer = "UI", int order = 10) where T : SlotUI
        {
            var go = Child(parent, name, x, y);
            // Sorting within a slot: the slot draws at order, the icon at order + 1, and the
            // quality and modifier badges at order + 2. With the default 10 that is 10, 11 and 12,
            // so the badges draw over the icon.
            Clickable(go, 0.5f, 0.5f, layer, order);
            var slotUI = Add<T>(go);
            var icon = Add<Icon>(Child(go, "Icon"));
            Renderer(icon.gameObject, 0.4f, 0.4f, layer, order + 1);
            Set(icon, "qualitySR", Renderer(Child(icon, "Quality", 0.15f, -0.15f), 0.1f, 0.1f, layer, order + 2));
            slotUI.icon = icon;
            // The stack count sits at the lower right, at the same offset as the quality badge.
            slotUI.stackText = TextMesh(go, "Stack", 0.15f, -0.15f);
            var bar = Add<ProgressBar>(Child(go, "Progress", 0, -0.2f));
            Set(bar, "progressGO", Child(bar, "Fill"));
            Set(slotUI, "progressBar", bar);
            // The modifier badges mod1 to mod3 sit along the top at x -0.1, 0 and 0.1.
            for (int i = 1; i <= 3; i++) Set(slotUI, "mod" + i, Renderer(Child(go, "Mod" + i, -0.2f + 0.1f * i, 0.2f), 0.1f, 0.1f, layer, order + 2));
            Set(slotUI, "topRightText", Outlined(go, "Initials", 0.2f, 0.2f));
            // Type-specific parts: recipe slots get a hidden red box and action-bar slots a key
            // label; a plain SlotUI gets neither.
            if (slotUI is SlotUIRecipe) Set(slotUI, "redBox", Child(go, "Red box", 0, 0, false));
            if (slotUI is SlotActionBarUI bar2) bar2.keyBindText = Text(go, "Key", -0.2f, 0.2f);
            return slotUI;
        }

        static SpriteButton Button(GameObject parent, string name, float x, float y, float w = 0.8f, float h = 0.4f, int order = 20)
        {
            var go = Child(parent, name, x, y);
            Clickable(go, w, h, "UI", order);
            var button = Add<SpriteButton>(go);
            // A fresh UnityEvent, so callers can call AddListener on the returned button straight
            // away.
            button.OnInteract = new UnityEngine.Events.UnityEvent();
            return button;
        }

        /// <summary>A window: its component on a root in the UI area, a "Content" child (Start closes it) and its key.</summary>
        static T Window<T>(string name, InputActionReference key = null) where T : UIWindow
        {
            // Window n sits at ui + (12 n, 0): the first window built, YesNoDialogue, at (40, 0),
            // and the inventory at (52, 0). windowCount keeps growing for the whole build, so
            // every window keeps its own column.
            var go = Go(name, ui.position + new Vector3(12 * windowCount++, 0), ui);
            var window = Add<T>(go);
            var content = Child(go, "Content");
            // The content renderer is 8 × 6, narrower than the 12-unit column, so neighbouring
            // windows do not overlap.
            Renderer(content, 8, 6, "UI", 5);
            Set(window, "content", content);
            // key is null for the windows built without one: YesNo, Crafting, Modifiers,
            // ColorPicker, Save and RentRoom.
            window.toggleAction = key;
            return window;
        }

        /// <summary>
        /// Finds the child named exactly "Content". That works for windows built by Window and for
        /// hand-built ones that give their content the same name.
        /// </summary>
        static GameObject Content(Component window) => window.transform.Find("Content").gameObject;

        // ---------------------------------------------------------------- managers

        static void Managers()
        {
            // The templates that CommonReferences holds are the customer, cat, crop, dropped item,
            // arrow, floor dirt and tilled earth. All of them are made by Prefab, so their roots
            // sit at the origin.
            var go = Go("Managers", Vector3.zero);
            // CommonReferences: scene points and prefabs
            Common.nPCPrefab = CustomerPrefab();
            Common.catPrefab = CatPrefab();
            var crop = Prefab("Crop");
            Clickable(crop, 0.5f, 0.5f, "Default", 2);
            Add<Growable>(crop);
            Add<CropSetter>(crop);
            Common.cropPrefab = crop;
            var dropped = Prefab("DroppedItem");
            var droppedItem = Add<DroppedItem>(dropped);
            droppedItem.spriteRenderer = Renderer(dropped, 0.3f, 0.3f, "Default", 5);
            // The dropped item's body has drag 10. Its trigger collider is on a separate 0.3 × 0.3
            // child, so the root carries no trigger.
            Add<Rigidbody2D>(dropped).drag = 10;
            var trigger = Child(dropped, "Trigger");
            Box(trigger, 0.3f, 0.3f, true);
            Set(droppedItem, "trigger", trigger);
            Common.droppedItemPrefab = dropped;
            var arrow = Prefab("Arrow");
            Renderer(arrow, 0.3f, 0.3f, "UI", 200);
            Common.arrowPointPrefab = arrow;
            var dirt = Prefab("FloorDirt");
            Clickable(dirt, 0.5f, 0.5f, "Default", 1);
            Set(Add<FloorDirt>(dirt), "sprites", Sprites("Dirt", 3));
            // The dirt component is added inside the Set call and fetched back with GetComponent.
            Common.dirtPrefab = dirt.GetComponent<FloorDirt>();
            var soil = Prefab("TilledEarth");
            Clickable(soil, 0.5f, 0.5f, "Default", 1);
            Common.tilledEarthPrefab = Add<FertileSoil>(soil);
            Common.defaultBagIcon = Sprite("Bag");

            Add<QuestManager>(go);
            Add<TalentAdditions>(go);
            var farming = Add<FarmingManager>(go);
            // Only barley is known at start; hops are listed only by the Hop farming talent in
            // Assets.
            farming.knownCrops = new List<Crop> { Assets.BarleyCrop };
            var time = Add<WorldTime>(go);
            // The game date starts at hour 8, and the other GameDate fields keep their defaults.
            Set(time, "startDate", new GameDate { hour = 8 });
            var light = Go("Global light", Vector3.zero);
            Add<Light2D>(light);
            var gradient = new Gradient();
            // Three colour keys: the same dark blue at 0 and at 1, and white at the midpoint, so
            // the gradient starts and ends on one colour.
            gradient.colorKeys = new[] { new GradientColorKey(new Color(0.2f, 0.2f, 0.4f, 1), 0), new GradientColorKey(Color.white, 0.5f), new GradientColorKey(new Color(0.2f, 0.2f, 0.4f, 1), 1) };
            Set(Add<DayLight>(light), "gradient", gradient);

            var tavern = Add<TavernManager>(go);
            tavern.openTavernAction = Assets.OpenTavern;
            var rep = Add<TavernReputation>(go);
            // The reputation display sits in the HUD row at (44, -8), between the mouse hint at x
            // 40 and the money and skills at 46 and 48.
            var repUI = Go("Reputation", new Vector3(44, -8), ui);
            Set(rep, "milestoneText", Text(repUI, "Milestone"));
            Set(rep, "progressBar", ProgressBar(repUI, "Progress"));
            var unlocks = Add<RepUnlocksManager>(go);
            // The full ordered list, plus five of the rewards by name. RepRooms is not given to
            // this manager; Outside uses it for a content lock.
            unlocks.allReputationRewards = Assets.RepRewards;
            unlocks.repUnlockRandomOrders = Assets.RepRandomOrders;
            unlocks.repUnlockStaff = Assets.RepStaff;
            unlocks.repUnlockTrends = Assets.RepTrends;
            unlocks.repUnlockXPUpgrades = Assets.RepXPUpgrades;
            unlocks.repUnlockBrewingCooking = Assets.RepBrewingCooking;
            var trends = Add<Trends>(go);
            // The trend pools split food, drinks and ingredients. The drink pool holds the keg
            // item rather than Grog.
            Set(trends, "foodPool", new List<Item> { Assets.Porridge, Assets.Water });
            Set(trends, "drinkPool", new List<Item> { Assets.GrogKeg, Assets.Ale });
            Set(trends, "ingredientPool", new List<Item> { Assets.Berries, Assets.Hops, Assets.Oats });
            Add<TavernEventManager>(go);
            Add<TavernSeatingManager>(go);
            Add<ContentLocksManager>(go);
            var rooms = Add<RentingRoomsManager>(go);
            rooms.customerRequestIcon = Sprite("Room request");
            var road = Add<NPCRoadManager>(go);
            var vision = Add<TavernVisionManager>(go);
            vision.activateVisionAction = Assets.VisionKey;
            Set(vision, "visionOverlay", Child(vision, "Vision overlay", 0, 0, false));
            Add<BuildMode>(go).buildModeAction = Assets.BuildModeKey;
            var random = Add<RandomOrderQuest>(go);
            // Random orders draw from porridge, malt, wort and the grog keg.
            Set(random, "orderItems", new Item[] { Assets.Porridge, Assets.Malt, Assets.Wort, Assets.GrogKeg });

            var money = Add<Money>(Go("Money", new Vector3(46, -8), ui));
            // The starting balance is Price(1, 0, 0). Item prices in Assets use only the middle,
            // silver, component.
            money.balance = new MoneyCalc(new Price(1, 0, 0));
            var balance = Text(money.gameObject, "Balance");
            Set(money, "balanceText", balance);
            // The shadow text sits 0.02 to the right of and below the balance, and CopyText keeps
            // it copying the balance text.
            Add<CopyText>(Text(money.gameObject, "Balance shadow", 0.02f, -0.02f)).sourceText = balance;
            var moneyText = Go("MoneyText", Vector3.zero, Prefabs.transform);
            Set(money, "moneyTextPrefab", Add<TextMeshPro>(moneyText));

            var skills = Add<SkillPointSystem>(Go("Skills", new Vector3(48, -8), ui));
            // One skill point of each kind at start.
            Set(skills, "skillPoints", new SkillPoints(1, 1, 1));
            foreach (var kind in new[] { "physical", "mental", "nature" })
            {
                var progress = Add<SkillProgressUI>(Child(skills, kind));
                Set(progress, "expBar", ProgressBar(progress.gameObject, "Bar"));
                // Fields are set by composed names: physicalProgressUI and physicalPointsText, and
                // the same for mental and nature. Renaming those fields means changing the strings
                // here.
                Set(skills, kind + "ProgressUI", progress);
                Set(skills, kind + "PointsText", Text(progress.gameObject, "Points"));
            }
            var gems = new List<GameObject>();
            foreach (var kind in new[] { "Physical gem", "Mental gem", "Nature gem" })
            {
                var gem = Go(kind, Vector3.zero, Prefabs.transform);
                Renderer(gem, 0.2f, 0.2f, "Default", 40);
                gems.Add(gem);
            }
            // The gem templates go under Prefabs, in physical, mental, nature order.
            Set(skills, "expGemPrefabs", gems);

            var tutorial = Go("Tutorial", new Vector3(52, -6), ui);
            Tutorial = Add<TutorialManager>(tutorial);
            Add<SortingGroup>(tutorial);
            var box = Child(tutorial, "Box");
            Set(Tutorial, "tutorialBoxParent", box);
            // The tutorial box uses UI orders 150 to 160, above the window contents at 5 and the
            // slots from 10.
            var background = Renderer(Child(box, "Background"), 4, 2, "UI", 150);
            background.drawMode = SpriteDrawMode.Sliced;
            Set(Tutorial, "tutorialBoxBackground", background);
            Set(Tutorial, "tutorialBoxText", Text(box, "Text"));
            Set(Tutorial, "closeButtonRoot", Child(tutorial, "Close button root", 3, 2));
            var close = Button(box, "Close", 2, 1, 0.3f, 0.3f, 160);
            // The close button calls ClosePopUp; the toggle writes the setting through
            // TutorialManager.instance.
            close.OnInteract.AddListener(() => Tutorial.ClosePopUp());
            Set(Tutorial, "closeButton", close.gameObject);
            Set(Tutorial, "dimBackground", Child(tutorial, "Dim", 0, 0, false));
            var toggleParent = Child(box, "Toggle", -2, -1);
            Set(Tutorial, "toggleParent", toggleParent);
            var toggle = Add<ToggleButton>(toggleParent);
            Clickable(toggleParent, 0.3f, 0.3f, "UI", 160);
            Set(toggle, "onSprite", Sprite("Toggle on"));
            Set(toggle, "offSprite", Sprite("Toggle off"));
            Set(Tutorial, "toggle", toggle);
            toggle.OnToggle.AddListener(on => TutorialManager.instance.TutorialEnabled = on);
            Set(Tutorial, "leftArrow", Button(box, "Left arrow", -2.2f, 0, 0.3f, 0.3f, 160).gameObject);
            Set(Tutorial, "rightArrow", Button(box, "Right arrow", 2.2f, 0, 0.3f, 0.3f, 160).gameObject);
            // The arrow buttons made above are found again by path under Box to wire them, so
            // these paths must match the names given to Button.
            Tutorial.transform.Find("Box/Left arrow").GetComponent<SpriteButton>().OnInteract.AddListener(() => Tutorial.ScrollLeft());
            Tutorial.transform.Find("Box/Right arrow").GetComponent<SpriteButton>().OnInteract.AddListener(() => Tutorial.ScrollRight());
            Set(Tutorial, "minimisedObjects", Child(box, "Minimised"));
            Set(Tutorial, "closePopUpText", Text(box, "Continue", 0, -0.8f));
            // Shares Assets.ClosePopUp, the one action in AlwaysOnActions.
            Set(Tutorial, "closePopUpAction", Assets.ClosePopUp);

            // MiscSetup is made here, before Windows, because Talents hands it to TalentUI.
            MiscSetup = Add<MiscSetup>(Go("MiscSetup", Vector3.zero));
            Add<FPS>(Go("FPS", Vector3.zero));
        }

        static ProgressBar ProgressBar(GameObject parent, string name)
        {
            // The fill is a child named Fill, the same layout SlotUI uses for its keg progress
            // bar.
            var bar = Add<ProgressBar>(Child(parent, name));
            Set(bar, "progressGO", Child(bar, "Fill"));
            return bar;
        }

        // ---------------------------------------------------------------- windows and the HUD

        static Slot NewSlot(Item item = null, int stack = 0)
        {
            // The three lists start empty rather than null.
            var slot = new Slot { bannedTags = new List<Tag>(), bannedItems = new List<Item>(), allowedItems = new List<string>() };
            if (item != null)
            {
                // With an item, the slot holds a new instance of it and stack is set by name, so
                // NewSlot(Assets.Log, 1) is one log. Without an item the slot stays empty and
                // stack keeps its default.
                slot.itemInstance = item.CreateItemInstance();
                Set(slot, "stack", stack);
            }
            return slot;
        }

        static SpriteButton Tip(SpriteButton button)
        {
            button.displayToolTip = true;
            return button;
        }

        static SpriteButton WithListener(SpriteButton button, UnityEngine.Events.UnityAction action)
        {
            button.OnInteract.AddListener(action);
            return button;
        }

        static void Windows()
        {
            // SpriteUI, the yes/no dialogue and error texts
            SpriteUI = Add<SpriteUI>(Go("SpriteUI", ui.position, ui));
            // YesNoDialogue is the first Window built, so it takes column 0 at (40, 0).
            YesNo = Window<YesNoDialogueUI>("YesNoDialogue");
            var yn = Content(YesNo);
            YesNo.yesButton = Button(yn, "Yes", -1, -1);
            YesNo.noButton = Button(yn, "No", 1, -1);
            YesNo.boxText = Text(yn, "Question", 0, 1);
            SpriteUI.yesNoDialogue = YesNo;
            // The error-text template is built under Prefabs, and SpriteUI holds its ErrorText.
            var error = Go("ErrorText", Vector3.zero, Prefabs.transform);
            var errorText = Add<ErrorText>(error);
            errorText.textBox = Text(error, "Text");
            errorText.backgroundTextBox = Text(error, "Background");
            Set(SpriteUI, "errorTextPrefab", errorText);

            // tooltip, mouse slot, action bar (HUD at y -8 of the UI area)
            var tooltip = Add<ItemTooltip>(Go("ItemTooltip", ui.position + new Vector3(0, -12), ui));
            var tipContent = Child(tooltip, "Content");
            Set(tooltip, "content", tipContent);
            Set(tooltip, "titleText", Text(tipContent, "Title"));
            Set(tooltip, "bodyText", Text(tipContent, "Body", 0, -0.3f));
            Set(tooltip, "offset", new Vector3(0.5f, -0.5f));
            // Like the item tooltip above, the mouse slot sits below the HUD at y -12 and takes no
            // window column.
            var mouseSlot = Add<MouseSlot>(Go("MouseSlot", ui.position + new Vector3(2, -12), ui));
            var mouseSlotUI = SlotUI<SlotUI>(mouseSlot.gameObject, "Slot", 0, 0, "UI", 300);
            mouseSlotUI.nonInteractable = true;
            mouseSlotUI.GetComponent<BoxCollider2D>().enabled = false; // it follows the mouse: clicks go through
            Set(mouseSlot, "slotUI", mouseSlotUI);

            ActionBar = Add<ActionBarInventory>(Go("ActionBar", ui.position + new Vector3(0, -10), ui));
            var barSlots = new List<Slot>();
            var barUIs = new List<SlotActionBarUI>();
            // Start items and counts pair by index: one each of mop, spade and sickle, 5 barley
            // seeds, 2 empty buckets, 10 logs and 3 oats. Slots 8 and 9 start empty, with a null
            // item and count 0.
            Item[] start = { Assets.Mop, Assets.Spade, Assets.Sickle, Assets.BarleySeed, Assets.EmptyBucket, Assets.Log, Assets.Oats, null, null };
            int[] counts = { 1, 1, 1, 5, 2, 10, 3, 0, 0 };
            for (int i = 0; i < 9; i++)
            {
                barSlots.Add(NewSlot(start[i], counts[i]));
                // Slot UIs sit 0.6 apart along x, slot i at i × 0.6.
                barUIs.Add(SlotUI<SlotActionBarUI>(ActionBar.gameObject, "Slot " + (i + 1), i * 0.6f, 0));
            }
            ActionBar.slots = barSlots.ToArray();
            Set(ActionBar, "slotUIs", barUIs);
            Set(ActionBar, "selectSlotActions", Assets.ActionBarKeys);
            // The selector draws at order 9, just under the slots' order of 10.
            Set(ActionBar, "selector", Renderer(Child(ActionBar, "Selector"), 0.55f, 0.55f, "UI", 9).gameObject);

            // inventory window
            InventoryUI = Window<InventoryUI>("Inventory", Assets.InventoryKey);
            // The Inventory component shares the window's root object rather than its content.
            Inventory = Add<Inventory>(InventoryUI.gameObject);
            var invSlots = new List<Slot>();
            var invUIs = new List<SlotUI>();
            for (int i = 0; i < 18; i++)
            {
                invSlots.Add(NewSlot());
                // Six columns by three rows relative to the content: slot i sits at x -2.5 + (i %
                // 6) × 0.6 and y 1 - (i / 6) × 0.6, so slot 8 (i = 7) is at (-1.9, 0.4).
                invUIs.Add(SlotUI<SlotUI>(Content(InventoryUI), "Slot " + (i + 1), -2.5f + i % 6 * 0.6f, 1 - i / 6 * 0.6f));
            }
            Inventory.slots = invSlots.ToArray();
            Set(Inventory, "slotUIs", invUIs);

            // Each builder adds its windows in turn, so this call order also fixes each window's
            // column.
            Crafting();
            Ordering();
            Quests();
            Talents();
            Settings();
            Staff();
            Other();
            Hud();
        }

        static void Crafting()
        {
            CraftingUI = Window<CraftingUI>("Crafting");
            var content = Content(CraftingUI);
            var recipes = new List<SlotUIRecipe>();
            // Six recipe slots in a row, 0.6 apart.
            for (int i = 0; i < 6; i++) recipes.Add(SlotUI<SlotUIRecipe>(content, "Recipe " + (i + 1), -2.5f + i * 0.6f, 1));
            Set(CraftingUI, "recipeSlotUIs", recipes);
            Set(CraftingUI, "cancelButton", Button(content, "Cancel", 2, -2));
            var fuelGo = Child(content, "Fuel", -2, -1);
            var fuel = Add<FuelUI>(fuelGo);
            Set(fuel, "amountText", Text(fuelGo, "Amount", 1, 0));
            var element = SlotUI<FuelElementUI>(fuelGo, "Log", 0, 0);
            element.fuelText = TextMesh(element.gameObject, "Fuel text");
            // The fuel element shows a slot holding one log.
            Set(element, "slot", NewSlot(Assets.Log, 1));
            Set(fuel, "fuelSlotUIs", new[] { element });
            Set(fuel, "fuelWindowUIGO", Child(content, "Fuel window", -2, -1.5f));
            CraftingUI.fuelUI = fuel;

            ModifierUI = Window<ModifierUI>("Modifiers");
            var mods = Content(ModifierUI);
            var display = Child(mods, "Requirements", 0, 1.5f);
            Add<TextMeshPro>(display);
            ModifierUI.displayRequirements = display;
            var modSlots = new List<SlotUI>();
            // Three modifier slots, 0.6 apart.
            for (int i = 0; i < 3; i++) modSlots.Add(SlotUI<SlotUI>(mods, "Modifier " + (i + 1), -0.6f + i * 0.6f, 0.5f));
            Set(ModifierUI, "modifierSlotUIs", modSlots);
            Set(ModifierUI, "craftButton", Button(mods, "Craft", 0, -1));
        }

        static void Ordering()
        {
            OrderUI = Window<OrderUI>("Order", Assets.OrderKey);
            var content = Content(OrderUI);
            var tabs = new List<OrderTab>();
            var categories = new[] { Category.All, Category.Brewing, Category.Food, Category.Farming, Category.Tools, Category.Furniture };
            for (int i = 0; i < categories.Length; i++)
            {
                // Tab i sits at x -3 + i. The tab buttons draw at order 15, above the window
                // content.
                var tab = Button(content, categories[i] + " tab", -3 + i * 1.0f, 2.5f, 0.9f, 0.4f, 15);
                Add<OrderTab>(tab).category = categories[i];
                tabs.Add(tab.GetComponent<OrderTab>());
            }
            Set(OrderUI, "tabs", tabs);
            // Eight catalogue rows at x -3 and six basket rows at x 1.5.
            Set(OrderUI, "catalogueElements", Elements(content, "Catalogue", -3, 8, false));
            Set(OrderUI, "basketElements", Elements(content, "Basket", 1.5f, 6, true));
            var catalogueScroll = Add<ScrollArea>(Child(content, "Catalogue scroll", -3, 0.1f));
            var basketScroll = Add<ScrollArea>(Child(content, "Basket scroll", 1.5f, 0.6f));
            Clickable(catalogueScroll.gameObject, 2.5f, 4.5f, "UI", 6);   // the wheel scrolls the list under the mouse
            Clickable(basketScroll.gameObject, 2.5f, 3.3f, "UI", 6);
            Set(OrderUI, "catalogueScroll", catalogueScroll);
            Set(OrderUI, "basketScroll", basketScroll);
            Set(OrderUI, "checkoutButton", Button(content, "Checkout", 2.5f, -2.5f));
            // The total texts run right to left: gold at x 1, silver at 1.5 and copper at 2.
            Set(OrderUI, "totalCopperText", Text(content, "Total copper", 2, -2));
            Set(OrderUI, "totalSilverText", Text(content, "Total silver", 1.5f, -2));
            Set(OrderUI, "totalGoldText", Text(content, "Total gold", 1, -2));
        }

        static List<OrderElementUI> Elements(GameObject content, string name, float x, int count, bool basket)
        {
            var list = new List<OrderElementUI>();
            // Rows are 0.55 apart from y 2, row i at 2 - 0.55 i, so the eighth catalogue row sits
            // at -1.85. Each row is clickable at order 8, above the scroll areas' 6.
            for (int i = 0; i < count; i++)
            {
                var go = Child(content, name + " " + (i + 1), x, 2 - i * 0.55f);
                Clickable(go, 2.5f, 0.5f, "UI", 8);
                var element = Add<OrderElementUI>(go);
                element.slotUI = SlotUI<SlotUI>(go, "Slot", 0, 0);
                // The row's own slot UI cannot be clicked and holds an empty slot of its own.
                element.slotUI.nonInteractable = true;
                Set(element.slotUI, "slot", NewSlot());
                element.itemName = Text(go, "Name", 0.6f);
                element.goldText = Text(go, "Gold", 1.4f);
                element.silverText = Text(go, "Silver", 1.7f);
                element.copperText = Text(go, "Copper", 2f);
                element.basketItem = basket;
                // The star starts hidden.
                Set(element, "star", Child(go, "Star", -0.3f, 0.2f, false));
                list.Add(element);
            }
            return list;
        }

        static void Quests()
        {
            // The quest log and its tooltip are built by hand rather than with Window: their
            // content has no backing renderer, and the log's toggleAction is set by name. They
            // still take the next two window columns.
            QuestLog = Add<QuestLogUI>(Go("QuestLog", ui.position + new Vector3(12 * windowCount++, 0), ui));
            var content = Child(QuestLog, "Content");
            Set(QuestLog, "content", content);
            Set(QuestLog, "toggleAction", Assets.QuestLogKey);
            // The quest arrow starts hidden.
            QuestLog.questArrow = Child(content, "Arrow", -2, 2, false);
            var parent = Child(content, "Quests", 0, 2);
            Set(QuestLog, "questItemsParent", parent.transform);
            // The row template is built under Prefabs; questItemsParent is the Quests child of the
            // content.
            Set(QuestLog, "questItemPrefab", QuestItem(Prefabs, "QuestItem"));

            QuestTooltip = Add<QuestTooltip>(Go("QuestTooltip", ui.position + new Vector3(12 * windowCount++, 0), ui));
            var tip = Child(QuestTooltip, "Content");
            Set(QuestTooltip, "content", tip);
            Set(QuestTooltip, "questNameText", Text(tip, "Name", 0, 1));
            Set(QuestTooltip, "questDescriptionText", Text(tip, "Description", 0, 0.5f));
            Set(QuestTooltip, "xpRewardText", Text(tip, "XP", 0, 0));
            var icons = new List<Icon>();
            var amounts = new List<TextMeshPro>();
            for (int i = 0; i < 3; i++)
            {
                // Three reward icons at x -1, 0 and 1, each with an amount text at its lower
                // right.
                var icon = Add<Icon>(Child(tip, "Reward " + (i + 1), -1 + i, -0.6f));
                Renderer(icon.gameObject, 0.4f, 0.4f, "UI", 60);
                Set(icon, "qualitySR", Renderer(Child(icon, "Quality"), 0.1f, 0.1f, "UI", 61));
                icons.Add(icon);
                amounts.Add(Text(icon.gameObject, "Amount", 0.2f, -0.2f));
            }
            Set(QuestTooltip, "rewardIcons", icons);
            Set(QuestTooltip, "rewardAmountTexts", amounts);
            var header = Child(tip, "Complete", 0, 1.5f);
            Add<TextMeshPro>(header);
            // The header is localised through the textID "Quest complete!".
            Set(Add<LocaliseText>(header), "textID", "Quest complete!");
            Set(QuestTooltip, "completeHeader", header);
            Set(QuestTooltip, "closeButton", Button(tip, "Close", 1.5f, -1.2f, 0.6f, 0.3f, 70));

            // Three offers, each with an accept button, in rows at y 1, 0 and -1.
            var orders = Window<OrderQuestUI>("OrderQuests", Assets.OrderQuestsKey);
            var texts = new List<TextMeshPro>();
            var accept = new List<SpriteButton>();
            for (int i = 0; i < 3; i++)
            {
                texts.Add(Text(Content(orders), "Offer " + (i + 1), -1, 1 - i));
                accept.Add(Button(Content(orders), "Accept " + (i + 1), 2, 1 - i));
            }
            Set(orders, "offerTexts", texts);
            Set(orders, "acceptButtons", accept);
            var complete = Window<CompleteOrderQuestUI>("CompleteOrders", Assets.CompleteOrdersKey);
            var rows = new List<QuestItemUI>();
            var deliver = new List<SpriteButton>();
            for (int i = 0; i < 3; i++)
            {
                // The delivery rows reuse the quest-row layout, each with a deliver button beside
                // it.
                rows.Add(QuestItem(Content(complete), "Order " + (i + 1), -1, 1 - i));
                deliver.Add(Button(Content(complete), "Deliver " + (i + 1), 2, 1 - i));
            }
            Set(complete, "orderRows", rows);
            Set(complete, "deliverButtons", deliver);
        }

        /// <summary>
        /// A row holds the name, the progress at x 1.2 and an abandon button at x 1.6. The button
        /// is not stored in any field here.
        /// </summary>
        static QuestItemUI QuestItem(GameObject parent, string name, float x = 0, float y = 0)
        {
            var go = Child(parent, name, x, y);
            Clickable(go, 3, 0.35f, "UI", 30);
            var item = Add<QuestItemUI>(go);
            Set(item, "questNameText", Text(go, "Name"));
            Set(item, "questProgressText", Text(go, "Progress", 1.2f));
            Button(go, "Abandon", 1.6f, 0, 0.3f, 0.3f, 31);
            return item;
        }

        static void Talents()
        {
            TalentUI = Window<TalentUI>("Talents", Assets.TalentsKey);
            Set(TalentUI, "miscSetup", MiscSetup);
            var content = Content(TalentUI);
            var tabs = new List<TabUI>();
            // Talents per tab, paired by index with names: the Brewing tab holds Brewing and
            // Haggling, Cooking holds none, and Farming holds Hop farming.
            var talents = new[] { new[] { Assets.Brewing, Assets.Haggling }, new Talent[0], new[] { Assets.Farming } };
            string[] names = { "Brewing", "Cooking", "Farming" };
            for (int t = 0; t < names.Length; t++)
            {
                var tabGo = Child(content, names[t], -3 + t * 1.2f, 2.5f);
                Clickable(tabGo, 1, 0.4f, "UI", 15);
                var tab = Add<TabUI>(tabGo);
                tab.defaultSortOrder = 15; tab.selectedSortOrder = 16;
                // Only the first tab's talent parent starts active.
                var parent = Child(content, names[t] + " talents", 0, 0, t == 0);
                Set(tab, "talentsParent", parent);
                tabs.Add(tab);
                TalentSlotUI previous = null;
                for (int i = 0; i < talents[t].Length; i++)
                {
                    // Slot objects are named after the talent asset and sit 1.5 apart from x -2.
                    var go = Child(parent, talents[t][i].name, -2 + i * 1.5f, 1);
                    Clickable(go, 0.6f, 0.6f, "UI", 20);
                    var slot = Add<TalentSlotUI>(go);
                    slot.talent = talents[t][i];
                    // Only Haggling gets a parent: the slot made just before it in the same tab,
                    // Brewing. Every other slot gets an empty array.
                    slot.parents = previous != null && talents[t][i] == Assets.Haggling ? new[] { previous } : new TalentSlotUI[0];
                    Set(slot, "learntSprite", Sprite("Talent learnt"));
                    Set(slot, "unavailableSprite", Sprite("Talent unavailable"));
                    Set(slot, "unlearntSprite", Sprite("Talent unlearnt"));
                    Set(slot, "nameText", Text(go, "Name"));
                    slot.physicalText = Text(go, "Physical", -0.2f, -0.4f);
                    slot.mentalText = Text(go, "Mental", 0, -0.4f);
                    slot.natureText = Text(go, "Nature", 0.2f, -0.4f);
                    var joiners = Child(go, "Joiners", -0.75f, 0);
                    // A joiner renderer is added only for slots that have a parent.
                    if (slot.parents.Length > 0) Renderer(Child(joiners, "Joiner"), 0.5f, 0.1f, "UI", 19);
                    Set(slot, "joinersParent", joiners.transform);
                    TalentSlots.Add(slot);
                    previous = slot;
                }
            }
            TalentUI.currentSelectedTab = tabs[0];

            ExpModifierUI = Window<ExpModifierUI>("ExpModifiers", Assets.ExpModKey);
            // Three groups with their modifiers. Group i gets id i and the info key "expMod" +
            // group + "Info", e.g. "expModTradingInfo".
            var groups = new[] { ("Crafting", new[] { "Crafting speed", "Crafting yield" }), ("Farming", new[] { "Farming yield" }), ("Trading", new[] { "Buy price", "Haggle chance" }) };
            for (int i = 0; i < groups.Length; i++)
            {
                var go = Child(Content(ExpModifierUI), groups[i].Item1, -2, 2 - i * 0.8f);
                Clickable(go, 2, 0.5f, "UI", 15);
                var slot = Add<ExpModSlotUI>(go);
                slot.id = i;
                Set(slot, "info", "expMod" + groups[i].Item1 + "Info");
                // Every modifier starts at 1. The third argument is false only for "Buy price".
                slot.currentMods = groups[i].Item2.Select(m => new Modifier(m, 1, m != "Buy price")).ToList();
                var buttons = new List<ExpModIncrease>();
                for (int b = 0; b < 3; b++)
                {
                    var button = Child(go, "Increase " + (b + 1), 1.5f + b * 0.6f, 0);
                    Clickable(button, 0.5f, 0.5f, "UI", 16);
                    var inc = Add<ExpModIncrease>(button);
                    // The three increase buttons of a group cost 100, 200 and 300.
                    Set(inc, "cost", 100 * (b + 1));
                    Set(inc, "learntSprite", Sprite("Increase learnt"));
                    Set(inc, "unlearntSprite", Sprite("Increase unlearnt"));
                    buttons.Add(inc);
                }
                slot.modIncreaseButtons = buttons.ToArray();
            }
        }

        static VolumeSliderUI Slider(GameObject content, string name, float y)
        {
            var go = Child(content, name, -1, y);
            var slider = Add<VolumeSliderUI>(go);
            var fills = new List<GameObject>();
            // Ten fill segments, 0.2 apart, with Down to the left of them and Up to the right.
            // Both buttons allow repeated clicks through multiclick.
            for (int i = 0; i < 10; i++) fills.Add(Renderer(Child(go, "Fill " + (i + 1), i * 0.2f), 0.15f, 0.3f, "UI", 12).gameObject);
            slider.fills = fills.ToArray();
            WithListener(Button(go, "Down", -0.5f, 0, 0.3f, 0.3f), slider.DecrementLevel).multiclick = true;
            WithListener(Button(go, "Up", 2.3f, 0, 0.3f, 0.3f), slider.IncrementLevel).multiclick = true;
            return slider;
        }

        static void Settings()
        {
            PauseMenu = Window<PauseMenuUI>("PauseMenu", Assets.PauseKey);
            var content = Content(PauseMenu);
            SfxSlider = Slider(content, "SFX", 2);
            MusicSlider = Slider(content, "Music", 1.4f);
            Set(PauseMenu, "sfxSlider", SfxSlider);
            Set(PauseMenu, "musicSlider", MusicSlider);
            // key binding: build mode
            var bind = Child(content, "Build mode binding", -1, 0.6f);
            // A binding row for the build-mode action: its name text, its key text and a Rebind
            // button.
            var element = Add<KeybindElementUI>(bind);
            element.actionReference = Assets.BuildModeKey;
            element.keyNameText = Text(bind, "Name", -1);
            element.keyBindText = Text(bind, "Key", 1);
            BuildModeKeybind = Add<Keybinds>(Child(bind, "Rebind", 2));
            BuildModeKeybind.action = Assets.BuildModeKey;
            BuildModeKeybind.keyText = TextMesh(BuildModeKeybind.gameObject, "Key text");
            // The rebind button calls Keybinds.Rebind.
            WithListener(Button(BuildModeKeybind.gameObject, "Button", 0, 0, 0.6f, 0.3f), BuildModeKeybind.Rebind);
            // languages
            var languages = new List<LanguageSelectUI>();
            // One button per language in LanguageList order, 1 unit apart from x -1.
            for (int i = 0; i < Assets.LanguageList.languages.Count; i++)
            {
                var go = Child(content, Assets.LanguageList.languages[i].name, -1 + i, -0.2f);
                Clickable(go, 0.6f, 0.4f, "UI", 20);
                var select = Add<LanguageSelectUI>(go);
                Set(select, "language", Assets.LanguageList.languages[i]);
                languages.Add(select);
            }
            LanguageButtons = languages.ToArray();
            var title = Child(content, "Settings title", 0, 2.6f);
            Add<TextMeshPro>(title);
            // SampleText is a title localised through textID "Settings".
            SampleText = Add<LocaliseText>(title);
            Set(SampleText, "textID", "Settings");
            var outlined = Outlined(content, "Outlined title", 0, 2.9f);
            Set(outlined, "text", "Settings");
            // save and load
            WithListener(Button(content, "Save game", -1, -1), () => SaveUI.OpenForSaving());
            // Like the Save game button above, these lambdas read SaveUI, Tutorial and PauseMenu
            // when clicked. SaveUI is assigned only at the end of Settings, which works because no
            // button is clicked during the build.
            WithListener(Button(content, "Load game", 0, -1), () => SaveUI.OpenForLoading());
            WithListener(Button(content, "Disable tutorial", 1, -1), () => Tutorial.TutorialEnabled = false);
            WithListener(Button(content, "Title screen", 2, -1), () => PauseMenu.GoToTitleScreen());
            // credits: a panel shown and hidden by EnableOnInteract, with a link that OpenHyperlinks opens
            var credits = Child(content, "Credits", 0, -1.8f, false);
            var link = Text(credits, "Website", 0, 0, "<link=\"https://example.com/tavern\">Website</link>");
            link.fontSize = 3;
            Add<OpenHyperlinks>(link);
            // Show credits enables the hidden panel, and Close credits, inside that panel,
            // disables it again.
            EnableOnClick(Child(content, "Show credits", -2, -1), credits, true);
            EnableOnClick(Child(credits, "Close credits", 1.5f, 0), credits, false);
            // character colour
            var picker = Window<ColorPicker>("ColorPicker");
            var indicator = Add<ColorButton>(Child(Content(picker), "Indicator", 0, 1));
            // openPicker is set to false on the indicator and on every swatch, and is left as it
            // is on the shirt button.
            indicator.openPicker = false;
            Set(indicator, "currentColorSR", Renderer(indicator.gameObject, 0.5f, 0.5f, "UI", 20));
            picker.colorIndicator = indicator;
            var swatches = new List<ColorButton>();
            var colors = new[] { Color.white, Color.red, Color.green, Color.blue, new Color(0.5f, 0.3f, 0.1f, 1) };
            for (int i = 0; i < colors.Length; i++)
            {
                // Five swatches, 1 unit apart from x -2, each tinted with its colour and wired to
                // ToggleColorPicker.
                var button = Button(Content(picker), "Swatch " + (i + 1), -2 + i, 0, 0.5f, 0.5f);
                var swatch = Add<ColorButton>(button);
                swatch.openPicker = false;
                Set(swatch, "color", colors[i]);
                var sr = button.GetComponent<SpriteRenderer>();
                sr.color = colors[i];
                Set(swatch, "currentColorSR", sr);
                button.OnInteract.AddListener(swatch.ToggleColorPicker);
                swatches.Add(swatch);
            }
            Set(picker, "swatches", swatches);
            var shirt = Button(content, "Shirt colour", 2, 0.6f, 0.4f, 0.4f);
            var shirtColor = Add<ColorButton>(shirt);
            shirtColor.exampleColors = colors;
            // The shirt button edits the player's shirt renderer, the one that Character stored in
            // CharacterCreator.shirt.
            Set(shirtColor, "currentColorSR", Player.GetComponent<CharacterCreator>().shirt);
            shirt.OnInteract.AddListener(shirtColor.ToggleColorPicker);
            // The preview is a character look with no random options.
            Add<NPCShowOff>(Character(Child(content, "Preview", 3, 0.6f), false).gameObject); // a turning look preview

            SaveUI = Window<SaveUI>("Save");
            var save = Content(SaveUI);
            var slotsParent = Child(save, "Saves", 0, 2);
            Set(SaveUI, "saveSlotsParent", slotsParent.transform);
            // The save-slot template is built under Prefabs, with the innkeeper name, tavern name,
            // date and a cross button.
            var slotPrefab = Child(Prefabs, "SaveSlot");
            Clickable(slotPrefab, 3, 0.4f, "UI", 20);
            var saveSlot = Add<SaveSlotUI>(slotPrefab);
            Set(saveSlot, "innkeeperNameText", Text(slotPrefab, "Innkeeper", -1));
            Set(saveSlot, "tavernNameText", Text(slotPrefab, "Tavern", 0));
            Set(saveSlot, "gameDateText", Text(slotPrefab, "Date", 1));
            Button(slotPrefab, "Cross", 1.6f, 0, 0.3f, 0.3f, 21);
            Set(SaveUI, "saveSlotPrefab", saveSlot);
            Set(SaveUI, "newSaveButton", Button(save, "New save", 0, -2.5f));
            // Close only sets Open to false.
            WithListener(Button(save, "Close", 3.5f, 2.6f, 0.3f, 0.3f), () => SaveUI.Open = false);
            // The starting quests are the heads of the two quest chains in Assets.
            Set(SaveUI, "firstQuests", new[] { Assets.ServeQuest, Assets.PorridgeQuest });
        }

        static void EnableOnClick(GameObject go, GameObject target, bool enable)
        {
            // A clickable 0.8 × 0.4 area whose EnableOnInteract turns target on or off.
            Clickable(go, 0.8f, 0.4f, "UI", 20);
            var e = Add<EnableOnInteract>(go);
            e.go = target;
            e.enable = enable;
        }

        static void Staff()
        {
            HireStaffUI = Window<HireStaffUI>("HireStaff", Assets.HireKey);
            var content = Content(HireStaffUI);
            // The worker templates are built like customers without a state machine.
            Set(HireStaffUI, "barworkerPrefab", WorkerPrefab<Barworker>("Barworker"));
            Set(HireStaffUI, "floorWorkerPrefab", WorkerPrefab<TavernFloorWorker>("FloorWorker"));
            // The two roots sit in the world: one beyond the counter from the bar spaces, at
            // (-1.75, 3.25), and one on the floor at (2.25, -1.25).
            Set(HireStaffUI, "barworkerRoot", Go("Barworker root", new Vector3(-1.75f, 3.25f), world).transform);
            Set(HireStaffUI, "floorWorkerRoot", Go("Floor worker root", new Vector3(2.25f, -1.25f), world).transform);
            var barButton = Button(content, "Hire barworker", -1, 0);
            var floorButton = Button(content, "Hire floor worker", 1, 0);
            Set(HireStaffUI, "barworkerButton", barButton);
            Set(HireStaffUI, "floorWorkerButton", floorButton);
            Set(HireStaffUI, "barworkerText", Text(barButton.gameObject, "Text"));
            Set(HireStaffUI, "floorWorkerText", Text(floorButton.gameObject, "Text"));

            RentRoomUI = Window<RentRoomUI>("RentRoom");
            var rent = Content(RentRoomUI);
            var highlightGo = Child(rent, "Room 1", -1, 1);
            Clickable(highlightGo, 1, 1, "UI", 20);
            var highlight = Add<RentedRoomHighlightUI>(highlightGo);
            // roomNumber 1 matches Room.roomNumber, which Tavern sets.
            Set(highlight, "roomNumber", 1);
            Set(highlight, "highlight", Renderer(Child(highlightGo, "Highlight"), 1, 1, "UI", 21));
            Set(RentRoomUI, "roomHighlights", new[] { highlight });
            Set(RentRoomUI, "offerText", Text(rent, "Offer", 0, -0.5f));
            Set(RentRoomUI, "rentButton", Button(rent, "Rent", -1, -1.5f));
            Set(RentRoomUI, "haggleButton", Button(rent, "Haggle", 1, -1.5f));
        }

        static void Other()
        {
            CalendarUI = Window<CalendarUI>("Calendar", Assets.CalendarKey);
            var cal = Content(CalendarUI);
            Set(CalendarUI, "seasonText", Text(cal, "Season", 0, 2.5f));
            var days = new List<TextMeshPro>();
            // GameDate.DAY_IN_SEASON texts, seven per row, with rows 0.8 apart: the eighth day (i
            // = 7) sits at (-3, 1.2).
            for (int i = 0; i < GameDate.DAY_IN_SEASON; i++) days.Add(Text(cal, "Day " + (i + 1), -3 + i % 7, 2 - i / 7 * 0.8f));
            Set(CalendarUI, "dayTexts", days);
            Set(CalendarUI, "trendsText", Text(cal, "Trends", 0, -2));

            // reputation rewards (opened from the HUD)
            var rewardsGo = Go("RepRewards", ui.position + new Vector3(12 * windowCount++, 0), ui);
            var rewards = Add<RepRewardUI>(rewardsGo);
            // Built by hand like the quest log, and its content child starts inactive.
            var rc = Child(rewardsGo, "Content", 0, 0, false);
            Set(rewards, "content", rc);
            var slots = new List<RewardSlotUI>();
            for (int i = 0; i < 4; i++)
            {
                var go = Child(rc, "Reward " + (i + 1), -1.5f + i, 0);
                Clickable(go, 0.8f, 0.8f, "UI", 20);
                var slot = Add<RewardSlotUI>(go);
                Set(slot, "repNumberText", Text(go, "Number"));
                // Four slots with repNumber 1 to 4, 1 unit apart.
                Set(slot, "repNumber", i + 1);
                Set(slot, "currentRepSprite", Sprite("Current rep"));
                Set(slot, "learntFadedText", new Material { name = "Faded" });
                slots.Add(slot);
            }
            Set(rewards, "rewardSlots", slots);
            WithListener(Button(rc, "Up", -2.5f, 0, 0.3f, 0.3f), rewards.ScrollUpOptions);
            WithListener(Button(rc, "Down", 2.5f, 0, 0.3f, 0.3f), rewards.ScrollDownOptions);
            WithListener(Button(rc, "Close", 2.5f, 1, 0.3f, 0.3f), rewards.CloseUI);
            RepRewards = rewards;
        }

        public static RepRewardUI RepRewards;

        static void Hud()
        {
            // The HUD row sits at y -8 of the UI area, with buttons 1 unit apart from x 0.
            var hud = Go("HUD", ui.position + new Vector3(0, -8), ui);
            TavernUI = Add<TavernUI>(hud);
            // The first three buttons are handed to TavernUI as objects. The rest open their
            // windows through lambdas that read the fields, or OrderQuestUI.instance and
            // CompleteOrderQuestUI.instance, when clicked.
            TavernUI.openCloseButton = Tip(Button(hud, "Open or close the tavern", 0, 0)).gameObject;
            TavernUI.buildModeButton = Tip(Button(hud, "Build mode", 1, 0)).gameObject;
            TavernUI.tavernVisionButton = Tip(Button(hud, "Tavern vision", 2, 0)).gameObject;
            Set(TavernUI, "tavernStateText", Text(hud, "Tavern state", 0, 0.5f));
            ToolbarButton = WithListener(Tip(Button(hud, "Reputation", 3, 0)), () => RepRewards.OpenUI());
            var next = Child(hud, "Next reward", 4, 0);
            Clickable(next, 0.5f, 0.5f, "UI", 20);
            Add<NextReward>(next);
            WithListener(Tip(Button(hud, "Quests", 5, 0)), () => QuestLog.ToggleQuestLog());
            WithListener(Tip(Button(hud, "Talents", 6, 0)), () => TalentUI.ToggleUI());
            WithListener(Tip(Button(hud, "Upgrades", 7, 0)), () => ExpModifierUI.ToggleUI());
            WithListener(Tip(Button(hud, "Calendar", 8, 0)), () => CalendarUI.ToggleUI());
            WithListener(Tip(Button(hud, "Order goods", 9, 0)), () => OrderUI.ToggleUI());
            WithListener(Tip(Button(hud, "Orders", 10, 0)), () => OrderQuestUI.instance.ToggleUI());
            WithListener(Tip(Button(hud, "Deliver", 11, 0)), () => CompleteOrderQuestUI.instance.ToggleUI());
            WithListener(Tip(Button(hud, "Hire staff", 12, 0)), () => HireStaffUI.ToggleUI());
            WithListener(Tip(Button(hud, "Inventory", 13, 0)), () => InventoryUI.ToggleUI());
            WithListener(Tip(Button(hud, "Settings", 14, 0)), () => PauseMenu.ToggleUI());
            var help = Child(hud, "Help", 15, 0, false);      // shown a few seconds after the start
            Clickable(help, 0.4f, 0.4f, "UI", 20);
            // EnableTimer on the HUD enables the hidden Help button, with time 2. HoverEnable on
            // Help shows the 3 × 2 controls panel.
            var helpTimer = Add<EnableTimer>(hud);
            helpTimer.time = 2;
            helpTimer.goToEnable = help;
            Add<HoverEnable>(help).toEnable = new[] { Renderer(Child(help, "Controls", 0, 1.5f, false), 3, 2, "UI", 200).gameObject };
        }

        // ---------------------------------------------------------------- placed objects

        /// <summary>A placeable item's prefab (Item.prefab): the root stands on the lower-left corner of its first tile
        /// (build mode snaps it to the half-unit grid); renderer and collider cover its tiles; ItemSetup, Placeable,
        /// ItemSpace with one BuildSquare child per tile (tile offsets, centre of each tile).</summary>
        static Placeable PlaceablePrefab(Item item, int tilesHigh = 1)
        {
            // Templates are children of Prefabs and are named after the item.
            var go = Child(Prefabs, item.name);
            Clickable(go, 0.5f, 0.5f * tilesHigh, "Default", 1);
            // The box is 0.5 wide and 0.5 × tilesHigh tall, centred at (0.25, 0.25 × tilesHigh).
            // With the root on a tile's lower-left corner it covers exactly those tiles: a
            // two-tile bed has size 0.5 × 1 and offset (0.25, 0.5).
            go.GetComponent<BoxCollider2D>().offset = new Vector2(0.25f, 0.25f * tilesHigh);
            var setup = Add<ItemSetup>(go);
            setup.item = item;
            var placeable = Add<Placeable>(go);
            placeable.itemSetup = setup;
            var space = Add<ItemSpace>(go);
            // One BuildSquare per tile, at the tile's centre: (0.25, 0.25), then (0.25, 0.75) for
            // a second tile.
            for (int i = 0; i < tilesHigh; i++) Add<BuildSquare>(Child(go, "Square", 0.25f, 0.25f + 0.5f * i));
            placeable.itemSpace = space;
            if (item.comfort > 0) Add<Comfortable>(go);
            // Place clones Item.prefab, so Furniture must run before any Place call.
            item.prefab = go;
            return placeable;
        }

        static void Furniture()
        {
            var table = PlaceablePrefab(Assets.Table);
            Add<Table>(table);
            // The table's surface child sits 0.45 up, near the top of its tile.
            table.placeableSurface = Add<SurfaceSortOrder>(Child(table, "Surface", 0.25f, 0.45f));
            var chair = PlaceablePrefab(Assets.Chair);
            // The seat child sits at the tile centre and is the chair's main seat; Sitable lists
            // it as its only seat.
            var seat = Add<Seat>(Child(chair, "Seat", 0.25f, 0.25f));
            seat.placeable = chair;
            seat.mainSeat = true;
            Add<Sitable>(chair).seats = new List<Seat> { seat };
            var joiner = Add<Joiner>(chair);   // chairs side by side join into a bench (axis X)
            Set(joiner, "spacing", 0.5f);
            // The four bench sprites, for single, start, middle and end, are named "Bench " + the
            // part.
            foreach (var end in new[] { "single", "start", "middle", "end" }) Set(joiner, end + "Sprite", Sprite("Bench " + end));
            var candle = PlaceablePrefab(Assets.Candle);
            // The candle is a surface item with light level 5.
            Set(candle, "surfaceItem", true);
            Add<LightSource>(candle).lightLevel = 5;
            // The bed's prefab spans two tiles.
            Add<NPCBed>(PlaceablePrefab(Assets.Bed, 2));
            var catBed = PlaceablePrefab(Assets.CatBed);
            Add<CatBed>(catBed).sitLocation = Child(catBed, "Sit location", 0.25f, 0.3f);
            var pot = PlaceablePrefab(Assets.CookingPot);
            var crafter = Add<Crafter>(pot);
            // The pot's Crafter lists all five recipes.
            Set(crafter, "recipies", new[] { Assets.MaltRecipe, Assets.WortRecipe, Assets.KegRecipe, Assets.PorridgeRecipe, Assets.WaterRecipe });
            Set(crafter, "openSound", OpenSound.Metal);
            var progress = Child(Prefabs, "Progress");         // a progress circle: one sprite per step, the last for done
            var circle = Add<ProgressCircle>(progress);
            Set(circle, "spriteRenderer", Renderer(progress, 0.3f, 0.3f, "UI", 100));
            // Six circle sprites, Progress circle0 to Progress circle5.
            Set(circle, "states", Sprites("Progress circle", 6));
            // The circle template goes to the DoWork component found on the pot.
            Set(pot.GetComponent<DoWork>(), "progressorPrefab", progress);
            var fire = PlaceablePrefab(Assets.Fireplace);
            // Heat level 20. The fuel slot's allowedItems is just "Fuel", and the fuel slot UI and
            // fire start hidden.
            Add<HeatSource>(fire).heatLevel = 20;
            var fireplace = Add<Fireplace>(fire);
            fireplace.fuelSlot = NewSlot();
            fireplace.fuelSlot.allowedItems = new List<string> { "Fuel" };
            Set(fireplace, "fuelSlotUI", SlotUI<SlotUI>(Child(fire, "Fuel UI", 0, 1, false), "Fuel slot", 0, 0, "UI", 60));
            Set(fireplace, "fire", Child(fire, "Fire", 0, 0, false));
        }

        /// <summary>Puts a placeable item (an instance of its prefab) in the world, on the tile whose centre is given.</summary>
        public static T Place<T>(Item item, Vector3 tileCentre) where T : Component
        {
            // The clone's root goes to the tile's lower-left corner, removing the 0.25 offset:
            // CrafterPosition (3.25, 3.25) puts the pot's root at (3, 3). Track records the
            // clone's components for Defaults and Validate, since Instantiate does not go through
            // Add.
            var go = Track(Object.Instantiate(item.prefab, tileCentre - new Vector3(0.25f, 0.25f), Quaternion.identity, world));
            // Returns the first T on the clone or its children, e.g. the Seat on the chair's
            // child.
            return go.GetComponentInChildren<T>();
        }

        static Table TableAt(Vector3 position)
        {
            var table = Place<Table>(Assets.Table, position);
            Tables.Add(table);
            return table;
        }

        static Seat ChairAt(Vector3 position, Direction facing)
        {
            var seat = Place<Seat>(Assets.Chair, position);
            // The chair keeps its facing on the Seat, and Seats collects every chair placed.
            seat.seatDirection = facing;
            Seats.Add(seat);
            return seat;
        }

        /// <summary>
        /// A Container with count empty slots and its starting contents, plus an ItemContainer view
        /// whose hidden content shows four slot UIs per row: slot i sits at x -1 + (i % 4) × 0.6
        /// and y (i / 4) × 0.6, so eight slots make rows at y 0 and 0.6. Callers fetch the
        /// Container with GetComponent.
        /// </summary>
        static ItemContainer Containers(GameObject go, int count, ItemAmount[] start)
        {
            var container = Add<Container>(go);
            container.slots = Enumerable.Range(0, count).Select(_ => NewSlot()).ToArray();
            container.createInstances = true;
            Set(container, "startingContents", start);
            var items = Add<ItemContainer>(go);
            var content = Child(go, "Content", 0, 1, false);
            Set(items, "content", content);
            Set(items, "slotUIs", Enumerable.Range(0, count).Select(i => SlotUI<SlotUI>(content, "Slot " + (i + 1), -1 + i % 4 * 0.6f, i / 4 * 0.6f, "UI", 60)).ToArray());
            return items;
        }

        static void Tavern()
        {
            Furniture();
            // the bar: stock in its Container, a beer tap with a keg, the spaces where customers wait
            var barGo = Go("Bar", new Vector3(-3, 2.75f), world);
            // The bar's 4 × 0.5 area around (-3, 2.75) spans x -5..-1 and y 2.5..3, the same tiles
            // the counter area fills in Tiles.
            Clickable(barGo, 4, 0.5f, "Default", 1);
            Bar = Add<BarManager>(barGo);
            // The bar starts with 5 ale and 3 porridge in its 8 slots.
            Bar.barContents = Containers(barGo, 8, new[] { new ItemAmount(Assets.Ale, 5), new ItemAmount(Assets.Porridge, 3) });
            BarContainer = barGo.GetComponent<Container>();
            Bar.barSurface = Add<SurfaceSortOrder>(Child(barGo, "Bar surface", 0, 0.2f));
            // Three bar spaces just below the counter at y 2.25, each on a tile centre.
            Set(Bar, "barSpaces", new[] { -4.25f, -3.25f, -2.25f }.Select(x => Go("Bar space", new Vector3(x, 2.25f), world).transform).ToArray());
            var tapGo = Child(barGo, "Beer tap", -1.75f, 0.1f);
            Clickable(tapGo, 0.4f, 0.4f, "Default", 3);
            Tap = Add<BeerTap>(tapGo);
            Tap.id = 1;
            // The tap starts with one Grog keg. Its slot is singleItem with allowedItems "Keg",
            // and the tap's beer is Grog.
            Tap.kegSlot = NewSlot(Assets.GrogKeg, 1);
            Tap.kegSlot.singleItem = true;
            Tap.kegSlot.allowedItems = new List<string> { "Keg" };
            Set(Tap, "beer", Assets.Grog);
            var tapItems = Add<ItemContainer>(tapGo);
            var tapContent = Child(tapGo, "Content", 0, 1, false);
            Set(tapItems, "content", tapContent);
            // The tap's container view has no slot UIs of its own; its keg slot UI goes into the
            // same content.
            Set(tapItems, "slotUIs", new SlotUI[0]);
            Set(Tap, "kegSlotUI", SlotUI<SlotUI>(tapContent, "Keg slot", 0, 0, "UI", 60));
            Bar.beerTaps = new[] { Tap };

            // tables and chairs
            TableAt(new Vector3(0.25f, 0.25f));
            // Each table gets a chair on each side facing it: the left chair faces right and the
            // right chair faces left.
            ChairAt(new Vector3(-0.25f, 0.25f), Direction.Right);
            ChairAt(new Vector3(0.75f, 0.25f), Direction.Left);
            TableAt(new Vector3(2.25f, -0.75f));
            ChairAt(new Vector3(1.75f, -0.75f), Direction.Right);
            ChairAt(new Vector3(2.75f, -0.75f), Direction.Left);

            // the crafter and the fireplace
            Crafter = Place<Crafter>(Assets.CookingPot, CrafterPosition);
            // The fireplace stands in the tavern's west end, above the cat bed.
            Place<Fireplace>(Assets.Fireplace, new Vector3(-5.75f, 1.75f));

            // the cat's corner, the cat and the delivery box
            CatBed = Place<CatBed>(Assets.CatBed, CatBedPosition);
            var bowl = Go("Water bowl", new Vector3(-4.75f, -1.25f), world);
            Clickable(bowl, 0.4f, 0.3f, "Default", 1);
            WaterBowl = Add<WaterBowl>(bowl);
            Set(WaterBowl, "water", Renderer(Child(bowl, "Water"), 0.3f, 0.2f, "Default", 2));
            // The cat spawn point is set before the cat is cloned there, and the clone is tracked
            // like placed items.
            Common.catSpawn = Go("Cat spawn", new Vector3(-5.25f, -1.25f), world);
            Track(Object.Instantiate(Common.catPrefab, Common.catSpawn.transform.position, Quaternion.identity, world));
            var box = Go("Delivery box", new Vector3(3.25f, -1.75f), world);
            Clickable(box, 0.5f, 0.5f, "Default", 1);
            Containers(box, 8, new ItemAmount[0]);
            DeliveryBox = box.GetComponent<Container>();
            // OrderUI, built in Windows, gets this box as its delivery box.
            OrderUI.deliveryBox = DeliveryBox;

            // the player's bed
            var bedGo = Go("Player bed", BedPosition, world);
            Clickable(bedGo, 0.5f, 1, "Default", 1);
            Bed = Add<Bed>(bedGo);

            // rented room 1 with its door, bed, light, table and chair
            var roomGo = Go("Rented room 1", new Vector3(2.25f, 6.25f), world);
            // The room's block object starts hidden.
            Room = Add<RentedRoom>(roomGo);
            Room.roomNumber = 1;
            Set(Room, "roomBlock", Child(roomGo, "Room block", 0, 0, false));
            // The customer entry point is one tile right of the door, inside the room.
            Room.customerEnterLocation = Go("Room entry", new Vector3(1.25f, 5.25f), world).transform;
            var doorGo = Go("Room door", RoomDoorPosition, world);
            Clickable(doorGo, 0.88f, 1.28f, "Default", 2);
            RoomDoor = Add<Door>(doorGo);
            // The door starts closed: the open object and the blocker are hidden and the closed
            // object is shown.
            Set(RoomDoor, "openGameObjects", new List<GameObject> { Child(doorGo, "Open", 0, 0, false) });
            Set(RoomDoor, "closedGameObjects", new List<GameObject> { Child(doorGo, "Closed") });
            Set(RoomDoor, "doorBlocker", Child(doorGo, "Blocker", 0, 0, false));
            var plate = Add<NumberFont>(Child(doorGo, "Number plate", 0, 0.8f));   // the room number in digit sprites
            // Two digit renderers, the ones to the right and the tens to the left, drawing from
            // ten digit sprites, Digit0 to Digit9.
            plate.numberSR = new[] { Renderer(Child(plate, "Ones", 0.06f), 0.1f, 0.15f, "Default", 3), Renderer(Child(plate, "Tens", -0.06f), 0.1f, 0.15f, "Default", 3) };
            plate.numberFonts = Sprites("Digit", 10);
            plate.Number = Room.roomNumber;                    // as the editor's UpdateNumber context menu bakes it
            Room.door = RoomDoor;
            // The RentingRoomsManager made in Managers gets this room as its only rented room.
            RoomsManager().rentedRooms = new List<RentedRoom> { Room };
            RoomBed = Place<NPCBed>(Assets.Bed, new Vector3(3.25f, 6.75f));     // tiles y 6.5 and 7
            Place<LightSource>(Assets.Candle, new Vector3(3.25f, 5.75f));
            TableAt(new Vector3(1.75f, 7.25f));
            ChairAt(new Vector3(1.25f, 7.25f), Direction.Right);
        }

        static RentingRoomsManager RoomsManager() => Object.FindObjectOfType<RentingRoomsManager>(true);

        static void Outside()
        {
            // the road, its spawners and the tavern's front door (a travel zone each side)
            var road = Object.FindObjectOfType<NPCRoadManager>(true);
            // Spawners at both ends of the road, x ±11.75, inside the road area. Only the left one
            // sets left.
            SpawnerLeft = Add<NPCSpawner>(Go("Spawner left", new Vector3(-11.75f, -4.75f), world));
            SpawnerLeft.left = true;
            SpawnerRight = Add<NPCSpawner>(Go("Spawner right", new Vector3(11.75f, -4.75f), world));
            road.spawnersLeft = new[] { SpawnerLeft };
            road.spawnersRight = new[] { SpawnerRight };
            // The front door row is wall. DoorOutside sits on the road tile below it and
            // DoorInside on the floor tile above, both as 0.5 × 0.5 triggers. Each zoneTo is the
            // point half a unit past the other zone: Entrance at (-0.25, -1.25) and Arrival at
            // (-0.25, -3.25).
            DoorOutside = Add<TravelZone>(Go("Front door outside", new Vector3(-0.25f, -2.75f), world));
            DoorOutside.outside = true;
            Box(DoorOutside.gameObject, 0.5f, 0.5f, true);
            DoorInside = Add<TravelZone>(Go("Front door inside", new Vector3(-0.25f, -1.75f), world));
            Box(DoorInside.gameObject, 0.5f, 0.5f, true);
            var arrival = Child(DoorOutside, "Arrival", 0, -0.5f).transform;
            var entrance = Child(DoorInside, "Entrance", 0, 0.5f).transform;
            DoorOutside.zoneTo = entrance;
            DoorInside.zoneTo = arrival;
            // The tavern entrance is the same point that DoorOutside leads to.
            Common.tavernEntrance = entrance;

            // the well by the farm
            var well = Go("Well", WellPosition, world);
            Clickable(well, 0.8f, 0.8f, "Default", 1);
            Well = Add<Well>(well);

            // a sign that explains the road when the player walks past it, and the demo banner (gone outside demo builds)
            var sign = Go("Road sign", new Vector3(-9.75f, -3.25f), world);
            Box(sign, 0.5f, 0.5f, true);
            // The sign is a trigger on the road, west of the front door.
            Add<PopUpTrigger>(sign).message = "Travellers come along this road. Open the tavern and some of them will come in.";
            Add<DemoObject>(Go("Demo banner", new Vector3(-1, -5), world));

            // content locks, each lifted by a reputation milestone
            var locks = new[] { (ContentLockID.CraftingRoom, Assets.RepRandomOrders), (ContentLockID.Farming, Assets.RepTrends), (ContentLockID.RentingRooms, Assets.RepRooms),
                (ContentLockID.RentedRoom2, Assets.RepTrends), (ContentLockID.RentedRoom3, Assets.RepXPUpgrades) };
            // Each lock is paired with a reputation reward, and Farming and RentedRoom2 both use
            // RepTrends. The locks stand in a row from x 14 at y 6, off the tiled map.
            for (int i = 0; i < locks.Length; i++)
            {
                var go = Go(locks[i].Item1 + " lock", new Vector3(14 + i, 6), world);
                Clickable(go, 0.5f, 0.5f, "Default", 1);
                var contentLock = Add<ContentLock>(go);
                contentLock.contentLockID = locks[i].Item1;
                var repLock = Add<RepLock>(go);
                Set(repLock, "reputationReward", locks[i].Item2);
                Set(repLock, "unlockText", Text(go, "Unlock text", 0, 0.5f));
                // Each ContentLockID appears once in the list, so every key is written once.
                Locks[locks[i].Item1] = contentLock;
            }
            // The rented room takes the RentingRooms lock; Room was built in Tavern, so Outside
            // must run after Tavern.
            Room.contentLock = Locks[ContentLockID.RentingRooms];
        }
    }
}
