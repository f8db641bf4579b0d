/*
 * Base item type for tools, limiting use to targets close to the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tool : Item
{
    protected virtual bool IsValidDistance(Vector3 tilePosition)
    {
        // Vector2 drops z, so a tile at (1, 0.5) with the player at (0.5, 0) is about 0.71 away
        // and passes the 0.9 limit.
        return Vector2.Distance(tilePosition, PlayerController.instance.transform.position) <= 0.9f;
    }
}
