using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Furniture or an item placed in the world. In build mode selecting it lifts it (unless a
/// pickUpBlocker holds it: the first reason is shown); BuildMode then moves it with the mouse on the
/// grid and sets it down on free buildable tiles, or on a surface for surface items. It keeps its
/// tiles occupied while placed, is listed in CommonReferences.currentPlaceables, and belongs to the
/// rented room it stands in.
/// </summary>
public class Placeable : MonoBehaviour, ISelectable
{
    public ItemSetup itemSetup;
    public ItemSpace itemSpace;
    // The surface this object offers (a table top), and the one it stands on.
    public SurfaceSortOrder placeableSurface;
    public SurfaceSortOrder currentSurface;
    // Prefab used for the Right and Down directions (its own rotatedPrefab leads back).
    public GameObject rotatedPrefab;
    public Direction direction;
    public Locations location;
    // Small items that may also be set on surfaces.
    [SerializeField] private bool surfaceItem;

    public List<string> pickUpBlockers;

    public System.Action OnThisPlaceableSelected = delegate { };

    private Vector3 startPosition;
    private SurfaceSortOrder startSurface;

    void Awake()
    {
        pickUpBlockers = new List<string>();
        if (itemSetup == null) itemSetup = GetComponent<ItemSetup>();
        if (itemSpace == null) itemSpace = GetComponent<ItemSpace>();
    }

    void Start()
    {
        if (!CommonReferences.instance.currentPlaceables.Contains(this))
            CommonReferences.instance.currentPlaceables.Add(this);

        if (BuildMode.instance.Held != this)
        {
            if (currentSurface == null && itemSpace != null)
                itemSpace.SetOccupied(true);
            SetLocation();
        }
    }

    void OnDestroy()
    {
        if (CommonReferences.instance != null)
            CommonReferences.instance.currentPlaceables.Remove(this);
    }

    public void SetUpSurface(SurfaceSortOrder surface)
    {
        currentSurface = surface;
    }

    public bool IsObjectOnASurface()
    {
        return currentSurface != null;
    }

    public List<Placeable> GetAllPlaceablesOnSurface()
    {
        if (placeableSurface == null)
            return new List<Placeable>();

        return placeableSurface.transformsOnSurface.Where(t => t != null).Select(t => t.GetComponent<Placeable>()).Where(p => p != null).ToList();
    }

    public bool Select()
    {
        if (!BuildMode.instance.Active) return false;
        if (BuildMode.instance.Held == this) return true;

        if (pickUpBlockers.Count > 0)
        {
            SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString(pickUpBlockers[0]));
            return false;
        }

        // Furniture (anything that is not a surface item) stays put while the tavern is open.
        if (!surfaceItem && TavernManager.instance.Open)
        {
            CommonReferences.instance.OnTavernMustBeClosed();
            return false;
        }

        PickUp();
        return true;
    }

    /// <summary>
    /// A lifted object is set down where it is, or back where it came from if it can't stay there.
    /// </summary>
    public bool Deselect()
    {
        if (BuildMode.instance.Held == this && !PutDown(false))
            ReturnToStart();
        return true;
    }

    public bool InteractSelected()
    {
        return false;
    }

    void PickUp()
    {
        startPosition = transform.position;
        startSurface = currentSurface;

        RentedRoom room = GetRoom();
        if (room != null) room.RemovePlaceable(this);

        if (currentSurface != null)
        {
            currentSurface.RemoveFromSurface(transform);
            currentSurface = null;
        }
        else if (itemSpace != null)
        {
            itemSpace.SetOccupied(false);
        }

        BuildMode.instance.Hold(this);
        OnThisPlaceableSelected();
        CommonReferences.instance.OnPlaceableSelected();
        CommonReferences.instance.OnAnyPlaceablePickedUp();
    }

    /// <summary>
    /// While held: a surface item over a surface follows the mouse freely, anything else moves on
    /// the half-unit grid.
    /// </summary>
    public void FollowMouse()
    {
        Vector3 mouse = CommonReferences.instance.mouseWorldPosition;
        if (surfaceItem && SurfaceAtMouse() != null)
        {
            transform.position = new Vector3(mouse.x, mouse.y, transform.position.z);
            return;
        }

        // The first build square moves in half-unit steps onto the tile under the mouse, keeping its
        // place within its tile, however the object was aligned (or mirrored) in the scene.
        Vector3 anchor = itemSpace != null ? itemSpace.buildSquares[0].transform.position : transform.position;
        transform.position += WorldGrid.GetTilePosition(mouse) - WorldGrid.GetTilePosition(anchor);
    }

    /// <summary>
    /// Sets the held object down where it is: on the surface under the mouse (surface items), else
    /// on free buildable tiles. Shows an error and returns false when it can't go there.
    /// </summary>
    public bool PutDown(bool showError = true)
    {
        SurfaceSortOrder surface = surfaceItem ? SurfaceAtMouse() : null;
        if (surface != null)
        {
            surface.AddToSurface(transform);
            SetUpSurface(surface);
        }
        else if (itemSpace != null ? itemSpace.IsFree() : WorldGrid.IsBuildable(transform.position) && !WorldGrid.IsOccupied(transform.position))
        {
            if (itemSpace != null) itemSpace.SetOccupied(true);
        }
        else
        {
            if (showError)
                SpriteUI.instance.ShowErrorText(LocalisationSystem.instance.GetString("Can't place here"));
            return false;
        }

        Placed();
        return true;
    }

    void ReturnToStart()
    {
        transform.position = startPosition;
        if (startSurface != null)
        {
            startSurface.AddToSurface(transform);
            SetUpSurface(startSurface);
        }
        else if (itemSpace != null)
        {
            itemSpace.SetOccupied(true);
        }

        Placed();
    }

    void Placed()
    {
        BuildMode.instance.Release(this);
        SetLocation();

        Joiner joiner = GetComponent<Joiner>();
        if (joiner != null) joiner.JoinerPlaced();

        CommonReferences.instance.OnPlaceableDeselected();
    }

    void SetLocation()
    {
        location = WorldGrid.GetTileLocation(transform.position);
        RentedRoom room = GetRoom();
        if (room != null) room.AddPlaceable(this);
    }

    // The rented room whose tiles this object stands on, if any.
    RentedRoom GetRoom()
    {
        if (WorldGrid.GetTileLocation(transform.position) != Locations.RentedRoom)
            return null;

        int index = WorldGrid.GetTileLocationIndex(transform.position);
        return FindObjectsOfType<RentedRoom>().FirstOrDefault(room => room.roomNumber == index);
    }

    /// <summary>
    /// Turns the held object clockwise. Crossing between Up/Left and Right/Down swaps in the rotated
    /// prefab when there is one; otherwise the object is mirrored.
    /// </summary>
    public void Rotate()
    {
        Direction next = Utils.RotateDirectionClockwise(direction);
        if (rotatedPrefab != null && IsRotatedDirection(next) != IsRotatedDirection(direction))
        {
            GameObject swapped = Instantiate(rotatedPrefab, transform.position, rotatedPrefab.transform.rotation);
            Placeable placeable = swapped.GetComponent<Placeable>();
            placeable.direction = next;
            placeable.startPosition = startPosition;
            placeable.startSurface = startSurface;

            BuildMode.instance.Release(this);
            BuildMode.instance.Hold(placeable);
            SelectObject.instance.selectedGameObject = swapped;
            Destroy(gameObject);
            return;
        }

        direction = next;
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        if (itemSpace != null) itemSpace.SetScale(transform.localScale.x);
    }

    static bool IsRotatedDirection(Direction direction)
    {
        return direction == Direction.Right || direction == Direction.Down;
    }

    /// <summary>
    /// The surface under the mouse that isn't this object's own: a SurfaceSortOrder on the hit
    /// object or its parents, or the placeableSurface of the placeable hit.
    /// </summary>
    SurfaceSortOrder SurfaceAtMouse()
    {
        foreach (Collider2D collider in Physics2D.OverlapPointAll(CommonReferences.instance.mouseWorldPosition))
        {
            SurfaceSortOrder surface = collider.GetComponentInParent<SurfaceSortOrder>();
            if (surface == null)
            {
                Placeable placeable = collider.GetComponentInParent<Placeable>();
                if (placeable != null && placeable != this)
                    surface = placeable.placeableSurface;
            }

            if (surface != null && surface != placeableSurface && collider.GetComponentInParent<Placeable>() != this)
                return surface;
        }

        return null;
    }
}
