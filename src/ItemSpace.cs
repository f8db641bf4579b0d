using UnityEngine;

/// <summary>
/// The grid tiles a placeable takes up: one BuildSquare child per tile.
/// </summary>
public class ItemSpace : MonoBehaviour
{
    public BuildSquare[] buildSquares;

    void Awake()
    {
        buildSquares = GetComponentsInChildren<BuildSquare>();
    }

    public void SetOccupied(bool occupied)
    {
        foreach (BuildSquare square in buildSquares)
        {
            WorldGrid.SetOccupied(square.GetCentrePosition(), occupied);
        }
    }

    /// <summary>
    /// True when every square is on a free buildable tile.
    /// </summary>
    public bool IsFree()
    {
        foreach (BuildSquare square in buildSquares)
        {
            Vector3 centre = square.GetCentrePosition();
            if (!WorldGrid.IsBuildable(centre) || WorldGrid.IsOccupied(centre))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Mirrors the squares with the placeable (x scale -1 for a flipped one).
    /// </summary>
    public void SetScale(float xScale)
    {
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(xScale, scale.y, scale.z);
    }
}
