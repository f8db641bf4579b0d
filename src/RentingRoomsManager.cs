/*
 * Keeps one scene-wide instance holding the list of rooms for rent, and filters that list down to
 * the rooms whose own IsAvailable check passes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The rooms for rent, in room-number order (room 1 first).
/// </summary>
public class RentingRoomsManager : MonoBehaviour
{
    private static RentingRoomsManager _instance;

    public static RentingRoomsManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Lets callers reach the manager before its Awake has registered it, by searching
                // the scene once.
                _instance = FindObjectOfType<RentingRoomsManager>();
            }

            return _instance;
        }
    }

    public List<RentedRoom> rentedRooms = new List<RentedRoom>();
    public Sprite customerRequestIcon;

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    /// <summary>
    /// Vacant, furnished, unlocked rooms.
    /// </summary>
    public List<RentedRoom> GetAllAvailableRooms()
    {
        // Returns a new list in rentedRooms' order, empty when no room qualifies, so callers can
        // change it without touching rentedRooms.
        return rentedRooms.Where(r => r.IsAvailable()).ToList();
    }
}
