/*
 * Finds, once at Start, every Seat standing on a tile that counts as tavern location, and hands
 * out those not reserved. The list is only refreshed when GetAllTavernSeats is called again.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Knows the seats inside the tavern (not those in rented rooms) and which are free.
/// </summary>
public class TavernSeatingManager : MonoBehaviour
{
    private static TavernSeatingManager _instance;

    /// <summary>
    /// Starts empty, so FindAvailableSeats works before Start has filled it.
    /// </summary>
    public Seat[] seats = new Seat[0];

    public static TavernSeatingManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TavernSeatingManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;
    }

    void Start()
    {
        GetAllTavernSeats();
    }

    public void GetAllTavernSeats()
    {
        seats = FindObjectsOfType<Seat>().Where(s => WorldGrid.GetTileLocation(s.transform.position).IsTavernLocation()).ToArray();
    }

    public Seat[] FindAvailableSeats()
    {
        // Unity objects destroyed since the last scan compare equal to null, so this check skips
        // them.
        return seats.Where(s => s != null && !s.reserved).ToArray();
    }
}
