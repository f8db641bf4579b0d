using UnityEngine;

/// <summary>
/// A door or stairway that links two places. Its tile carries the link in the world grid so NPC
/// paths can jump to zoneTo; the player stepping into it is moved to zoneTo.
/// </summary>
public class TravelZone : MonoBehaviour
{
    /// <summary>
    /// Arrival point, a child of the TravelZone at the other end (away from its trigger).
    /// </summary>
    public Transform zoneTo;
    public bool outside;

    void Start()
    {
        // Runs after GameTileMaps has read the tiles in its Awake.
        WorldGrid.SetTravelZone(transform.position, this);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() == null) return;

        other.transform.position = zoneTo.position;
        CommonReferences.instance.OnTravelWithZonesFinished(this, zoneTo.GetComponentInParent<TravelZone>());
    }
}
