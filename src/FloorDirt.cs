using UnityEngine;

/// <summary>
/// A patch of dirt on the floor. In the tavern it is listed in CommonReferences.tavernFloorDirt
/// (which sets TavernManager.DirtLevel); in a rented room it adds to that room's dirtiness.
/// The mop cleans it away.
/// </summary>
public class FloorDirt : MonoBehaviour
{
    [SerializeField] Sprite[] sprites;

    /// <summary>
    /// When set, Start picks a random look; a load clears it and sets spriteIndex instead.
    /// </summary>
    public bool randomise = true;
    public int spriteIndex;

    RentedRoom room;

    void Awake()
    {
        Locations location = WorldGrid.GetTileLocation(transform.position);
        if (location == Locations.RentedRoom)
        {
            int roomNumber = WorldGrid.GetTileLocationIndex(transform.position);
            room = RentingRoomsManager.instance.rentedRooms.Find(r => r.roomNumber == roomNumber);
            if (room != null) room.allDirt.Add(this);
        }
    }

    void Start()
    {
        // TavernManager lists the dirt it drops itself; dirt made otherwise (a load) joins here.
        if (room == null && WorldGrid.GetTileLocation(transform.position).IsTavernLocation()
            && !CommonReferences.instance.tavernFloorDirt.Contains(this))
        {
            CommonReferences.instance.tavernFloorDirt.Add(this);
            CommonReferences.instance.OnFloorDirtCreated();
        }

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (randomise)
        {
            spriteIndex = Random.Range(0, sprites.Length);
            spriteRenderer.flipX = Random.Range(0, 2) == 0;
            spriteRenderer.flipY = Random.Range(0, 2) == 0;
        }
        spriteRenderer.sprite = sprites[spriteIndex];
    }

    public void Clean()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (room != null)
        {
            room.allDirt.Remove(this);
            room.UpdateContents();
        }
        else if (CommonReferences.instance != null)
        {
            CommonReferences.instance.tavernFloorDirt.Remove(this);
        }
    }
}
