/*
 * Tracks one rentable room's contents, its tenant and its checkout. AddPlaceable and
 * RemovePlaceable keep a set of furniture, and UpdateContents turns that set into comfort,
 * dirtiness and the four required-item flags. A room given a guest through SetCustomerInRoom waits
 * for the player to wake, then starts checkout. Checkout ends in VacateRoom when the door knock is
 * answered, when the game hour reaches a random leave hour, or when the player sleeps first.
 * Vacating pays reputation from CalcRep, which reads the values UpdateContents left, and then
 * dirties the room for the next guest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RentedRoom : MonoBehaviour
{
    public int roomNumber;

    public int comfort;
    public float dirtiness;

    public bool hasBed;
    public bool hasLight;
    public bool hasTable;
    public bool hasChair;

    public System.Action OnContentsChanged = delegate { };
    public Door door;
    public ContentLock contentLock;

    public SaveData.CharacterSave characterSave;
    public Transform customerEnterLocation;

    [SerializeField]
    private GameObject roomBlock;

    /// <summary>
    /// Starts true, so a new room is free until SetCustomerInRoom claims it.
    /// </summary>
    private bool vacant = true;
    public bool Vacant { get => vacant; set => vacant = value; }
    
    /// <summary>
    /// Set only by ReadyToLeave and cleared in VacateRoom; it gates the reward, the tick
    /// unsubscription and MessUpRoom.
    /// </summary>
    private bool readyToLeave;
    private int leaveHour;

    private void Start()
    {
        Bed.instance.OnPlayerAwake += PlayerAwake;
        Bed.instance.OnPlayerSleep += PlayerSleep;
    }

    /// <summary>
    /// Runs on every wake, so each occupied room begins checkout the morning after a guest arrives.
    /// </summary>
    void PlayerAwake()
    {
        if (!Vacant)
        {
            ReadyToLeave();
        }
    }

    /// <summary>
    /// A room still waiting to check out when the player sleeps is vacated instantly, with no
    /// customer spawned.
    /// </summary>
    void PlayerSleep()
    {
        if (readyToLeave)
        {
            VacateRoom(true);
        }
    }

    /// <summary>
    /// Arms the two normal exits: answering the door knock calls NormalVacate, and each time tick
    /// checks the leave hour. Random.Range with ints excludes the upper bound, so leaveHour is 6 to
    /// 17.
    /// </summary>
    public void ReadyToLeave()
    {
        door.OnKnock += NormalVacate;

        door.knock = true;
        readyToLeave = true;
        leaveHour = Random.Range(6, 18);
        WorldTime.instance.OnTickTime += CheckAutoLeave;
    }

    /// <summary>
    /// Compares with &gt;=, so a check that starts after leaveHour has passed vacates on the next
    /// tick.
    /// </summary>
    void CheckAutoLeave()
    {
        if (WorldTime.instance.CurrentGameDate.hour >= leaveHour)
            VacateRoom();
    }

    public void SetCustomerInRoom(SaveData.CharacterSave characterSave)
    {
        Vacant = false;
        door.Open = false;
        door.locked = true;
        SetBlocked(true);
        this.characterSave = characterSave;
    }

    /// <summary>
    /// Holds the same three conditions the highlight overlay uses to decide whether a room can be
    /// selected.
    /// </summary>
    public bool IsAvailable()
    {
        return vacant && isValid && contentLock == null;
    }

    public void SetBlocked(bool blocked)
    {
        roomBlock.gameObject.SetActive(blocked);
    }

    [SerializeField]
    private HashSet<Placeable> allContents = new HashSet<Placeable>();
    
    public void NormalVacate()
    {
        VacateRoom();
    }

    public void InstantVacate()
    {
        VacateRoom(true);
    }

    /// <summary>
    /// Resets the door and the view block on every call. The reward and the re-dirtying run only
    /// when checkout was armed, so vacating an idle room gives no reputation.
    /// </summary>
    public void VacateRoom(bool instantLeave = false)
    {
        Vacant = true;
        door.UnblockDoor();
        door.locked = false;
        door.knock = false;
        SetBlocked(false);
        door.Open = true;
        // Removing a handler that was never added leaves the event unchanged, so this is harmless
        // when checkout was not armed.
        door.OnKnock -= NormalVacate;

        if (readyToLeave)
        {
            WorldTime.instance.OnTickTime -= CheckAutoLeave;
            readyToLeave = false;

            // A normal exit spawns the guest at the entry point and sends them out, carrying the
            // reputation gain. An instant exit applies the same amount straight to the tavern.
            if (!instantLeave)
            {
                var customer = GameObject.Instantiate(CommonReferences.instance.nPCPrefab, customerEnterLocation.position, Quaternion.identity);
                var saveData = new SaveData();
                saveData.LoadCharacter(characterSave, customer.GetComponent<CharacterCreator>());

                var cusComp = customer.GetComponent<Customer>();
                cusComp.customerState = CustomerState.RentRoom;

                cusComp.ReputationGain = CalcRep();

                cusComp.stateMachine.SetTrigger("Leave");
                // The happy line plays only at zero dirtiness, the same test CalcRep uses.
                cusComp.customerSpeech.ImmediatelySay(dirtiness == 0 ? CustomerText.happyRentRoom.RandomArray() : CustomerText.unhappyRentRoom.RandomArray(), true);
            }
            else
            {
                TavernReputation.instance.ChangeReputation( CalcRep() );
            }

            // Runs after the reputation is computed, so the new mess does not affect the guest who
            // just left.
            MessUpRoom();
        }
    }

    int CalcRep()
    {
        if (dirtiness != 0)
        {
            return -100;
        }
        return 400 + (comfort * 4);
    }

    public void SetViewBlock(bool blocked)
    {
        roomBlock.SetActive(blocked);
    }

    /// <summary>
    /// Objects standing on the placeable's surface are counted as room contents too. Beds and
    /// tables raise events that trigger a recount when they are made, unmade or cleaned.
    /// </summary>
    public void AddPlaceable(Placeable placeable)
    {
        allContents.Add(placeable);

        foreach(var p in placeable.GetAllPlaceablesOnSurface())
            allContents.Add(p);

        var bed = placeable.GetComponent<NPCBed>();
        if (bed != null)
        {
            bed.OnBedMade += UpdateContents;
            bed.OnBedUnmade += UpdateContents;
        }

        var table = placeable.GetComponent<Table>();
        if (table != null)
        {
            table.OnBecomeClean += UpdateContents;
        }

        UpdateContents();
    }

    /// <summary>
    /// Mirrors AddPlaceable: it drops the surface items too and unhooks the same events, so removed
    /// furniture no longer triggers recounts.
    /// </summary>
    public void RemovePlaceable(Placeable placeable)
    {
        allContents.Remove(placeable);

        foreach (var p in placeable.GetAllPlaceablesOnSurface())
            allContents.Remove(p);

        var bed = placeable.GetComponent<NPCBed>();
        if (bed != null)
        {
            bed.OnBedMade -= UpdateContents;
            bed.OnBedUnmade -= UpdateContents;
        }

        var table = placeable.GetComponent<Table>();
        if (table != null)
        {
            table.OnBecomeClean -= UpdateContents;
        }

        UpdateContents();
    }

    public List<FloorDirt> allDirt = new List<FloorDirt>();
    
    [ContextMenu("Mess up room")]
    public void MessUpRoom()
    {
        // Null entries are skipped because destroyed objects can remain in the set.
        foreach (var p in allContents)
        {
            if (p == null)
                continue;

            var table = p.GetComponent<Table>();
            if(table != null)
            {
                table.AddDirtiness(2000);
            }

            var bed = p.GetComponent<NPCBed>();
            if(bed != null)
            {
                bed.BedMade = false;
            }
        }

        // Candidate floor tiles belong to this room number, are unoccupied and are not walls, and
        // the tile half a unit below must also lie in a rented room.
        var spaces = GameTileMaps.instance.worldTiles.Where((KeyValuePair<Vector3, WorldTile> wt) => 
        {
            return wt.Value.location == Locations.RentedRoom 
            && wt.Value.locationIndex == roomNumber 
            && !wt.Value.isOccupied 
            && !wt.Value.wall
            && WorldGrid.GetTileLocation(wt.Key + (Vector3.down * 0.5f)) == Locations.RentedRoom;
        });

        // Usually places 1 to 5 dirt. A roll of 25 in 0 to 49, a 1 in 50 chance, places 10 to 19
        // instead. Positions are drawn with replacement, so two dirt can land on one tile.
        var numDirt = Random.Range(1, 6);

        if(Random.Range(0, 50) == 25)
        {
            numDirt = Random.Range(10, 20);
        }

        var numSpaces = spaces.Count();
        for (int i = 0; i < numDirt; i++)
        {
            var pos = spaces.ElementAt(Random.Range(0,numSpaces)).Key;
            Instantiate(CommonReferences.instance.dirtPrefab, pos + new Vector3(0.25f,0.25f), Quaternion.identity).GetComponent<FloorDirt>();
        }

        UpdateContents();
    }

    public void ClearPlaceables()
    {
        allContents.Clear();
    }

    public bool isValid = true;

    /// <summary>
    /// A recount after the world loads rebuilds the stats from the restored contents.
    /// </summary>
    private void OnEnable()
    {
        GameManager.instance.OnWorldLoaded += UpdateContents;
    }

    private void OnDisable()
    {
        if(GameManager.instance != null)
            GameManager.instance.OnWorldLoaded -= UpdateContents;
    }

    /// <summary>
    /// Rebuilds every stat from scratch. Destroyed FloorDirt entries are dropped and each remaining
    /// one adds 10 dirtiness. Comfort counts each item id once, so two identical chairs add one
    /// chair's comfort. Example: three dirt plus an unmade bed give 30 + 50 = 80.
    /// </summary>
    public void UpdateContents()
    {
        comfort = 0;
        dirtiness = 0;
        hasBed = false;
        hasLight = false;
        hasChair = false;
        hasTable = false;

        HashSet<int> seenIds = new HashSet<int>();

        allDirt = allDirt.Where((FloorDirt d) => d != null).ToList();
        dirtiness += allDirt.Count() * 10;

        foreach (Placeable c in allContents)
        {
            if (c == null)
                continue;

            if(c.itemSetup != null && c.itemSetup.item != null)
            {
                if (!seenIds.Contains(c.itemSetup.item.id))
                {
                    comfort += c.itemSetup.item.comfort;
                    seenIds.Add(c.itemSetup.item.id);
                }

                // Only an item with id 29 sets hasBed, and its NPCBed adds 50 dirtiness while
                // unmade.
                if (!hasBed && c.itemSetup.item.id == 29)
                {
                        hasBed = true;
                    if (!c.GetComponent<NPCBed>().BedMade)
                    {
                        dirtiness += 50;
                    }
                }

            }

            if (!hasLight && c.GetComponent<LightSource>() != null)
            {
                hasLight = true;
            }

            if (!hasTable && c.GetComponent<Table>() != null)
            {
                hasTable = true;
            }

            if (!hasChair && c.GetComponent<Sitable>() != null)
            {
                hasChair = true;
            }
        }

        // The room is rentable only with all four item kinds present.
        isValid = hasBed && hasLight && hasTable && hasChair;

        OnContentsChanged.Invoke();
    }
}
