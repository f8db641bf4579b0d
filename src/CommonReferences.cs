using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Scene-wide references, prefabs, shared timers and the game-wide events that many classes raise
/// or listen to. The mouse position in world units is refreshed every frame.
/// </summary>
public class CommonReferences : MonoBehaviour
{
    private static CommonReferences _instance;

    public static CommonReferences instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CommonReferences>();
            }

            return _instance;
        }
    }

    // Scene objects
    public Camera mainCamera;
    public Transform tavernEntrance;
    public GameObject catSpawn;
    public CatNPC catNPC;

    // Prefabs
    public GameObject nPCPrefab;
    public GameObject catPrefab;
    public GameObject cropPrefab;
    public GameObject droppedItemPrefab;
    public GameObject arrowPointPrefab;
    public FloorDirt dirtPrefab;
    public FertileSoil tilledEarthPrefab;
    public Sprite defaultBagIcon;

    // Mouse in world units; the delta is the movement since the previous frame.
    public Vector3 mouseWorldPosition;
    public Vector3 mouseWorldDelta;

    // Shared between all customers, so only one speaks or enters at a time.
    public float nextChatTime;
    public float nextCustomerEnterTime;

    public List<Placeable> currentPlaceables = new List<Placeable>();
    public List<FloorDirt> tavernFloorDirt = new List<FloorDirt>();

    // Tutorial pop-up ids already shown, and chained ids to set up again after a load.
    public HashSet<int> seenPopUps = new HashSet<int>();
    public HashSet<int> popUpsToReload = new HashSet<int>();

    public Action OnLastStart = delegate { };

    public Action<Crafter> OnAnyCrafterOpened = delegate { };
    public Action<Recipe> OnCraftingStarted = delegate { };
    public Action<ItemInstance> OnAnyItemCrafted = delegate { };
    public Action OnTryCraftNoFuel = delegate { };

    public Action<ItemInstance> OnAnyCustomerRequestItem = delegate { };
    public Action<ItemInstance> OnAnyCustomerServeItem = delegate { };
    public Action OnAnyCustomerTavernEntered = delegate { };
    public Action OnCustomerBecomeRowdy = delegate { };
    public Action OnCustomerBecomeNuisance = delegate { };
    public Action OnGuestSpawn = delegate { };
    public Action OnImportantGuestLeaveWillingly = delegate { };
    public Action<TravelZone, TravelZone> OnTravelWithZonesFinished = delegate { };

    public Action OnFloorDirtCreated = delegate { };
    public Action<TableDirtLevel> OnAnyTableDirtLevelChanged = delegate { };
    public Action OnAnyTapClosed = delegate { };
    public Action OnBarNoStock = delegate { };
    public Action OnTavernMustBeClosed = delegate { };

    public Action OnPlaceableSelected = delegate { };
    public Action OnPlaceableDeselected = delegate { };
    public Action OnAnyPlaceablePickedUp = delegate { };

    public Action<Slot> OnAnySlotLeftClick = delegate { };
    public Action<Slot> OnAnySlotDragged = delegate { };

    public Action OnSeedPlanted = delegate { };
    public Action<Crop> OnCropHarvested = delegate { };
    public Action<ActiveQuest> OnAnyQuestComplete = delegate { };
    public Action<ContentLockID> OnUnlocked = delegate { };
    public Action OnPetCat = delegate { };

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        mouseWorldPosition = MouseWorld();
    }

    /// <summary>
    /// Must run before the mouse dispatcher (InteractObject), so every reader this frame sees the
    /// new position.
    /// </summary>
    void Update()
    {
        Vector3 position = MouseWorld();
        mouseWorldDelta = position - mouseWorldPosition;
        mouseWorldPosition = position;
    }

    Vector3 MouseWorld()
    {
        Vector3 position = mainCamera.ScreenToWorldPoint(Mouse.current.position.ReadValue());
        position.z = 0;
        return position;
    }
}
