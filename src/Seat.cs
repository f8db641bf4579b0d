using UnityEngine;

/// <summary>
/// One place to sit on a Sitable. A customer reserves it on arrival and keeps it until it leaves.
/// Next to a table the seat is tucked in: it turns to face the table and eats at it.
/// </summary>
public class Seat : MonoBehaviour
{
    public bool mainSeat;
    public Placeable placeable;
    public Direction seatDirection;
    public Table table;
    public bool reserved;
    /// <summary>
    /// Movement node an NPC walks to before sitting: the centre of the seat's tile.
    /// </summary>
    public Vector3 entryPosition;

    bool tucked;
    Direction untuckedDirection;

    void Start()
    {
        TuckIntoTable();
    }

    void OnEnable()
    {
        if (TavernSeatingManager.instance != null)
            TavernSeatingManager.instance.GetAllTavernSeats();
    }

    /// <summary>
    /// Looks for a table on the tile the seat faces, then on the other sides, and turns to it.
    /// </summary>
    public void TuckIntoTable()
    {
        entryPosition = WorldGrid.GetTileCentrePosition(transform.position);
        if (tucked && table != null) return;

        TuckOutOfTable(true);
        Direction direction = seatDirection;
        for (int i = 0; i < 4; i++)
        {
            Table found = WorldGrid.GetTileComponentAtPosition<Table>(entryPosition + (Vector3)(Utils.DirectionToVector(direction) * 0.5f));
            if (found != null)
            {
                table = found;
                untuckedDirection = seatDirection;
                seatDirection = direction;
                tucked = true;
                return;
            }
            direction = Utils.RotateDirectionClockwise(direction);
        }
    }

    /// <summary>
    /// Turns the seat back to its own direction; clearTable also forgets the table.
    /// </summary>
    public void TuckOutOfTable(bool clearTable)
    {
        if (tucked)
        {
            seatDirection = untuckedDirection;
            tucked = false;
        }
        if (clearTable) table = null;
    }

    /// <summary>
    /// The sitter is gone for good: the seat is free to reserve again.
    /// </summary>
    public void GetUp()
    {
        reserved = false;
    }
}
