using UnityEngine;

/// <summary>
/// One grid tile taken by a placeable: a child of its ItemSpace placed inside that tile.
/// </summary>
public class BuildSquare : MonoBehaviour
{
    public Vector3 GetCentrePosition()
    {
        return WorldGrid.GetTileCentrePosition(transform.position);
    }
}
