/*
 * Tile that draws its own sprite with a sprite-shaped collider and carries a location value and an
 * index for other code.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class LocationTile : Tile
{
    public Sprite tileSprite;

    public Locations location;

    public int index;

    public override void GetTileData(Vector3Int location, ITilemap tileMap, ref TileData tileData)
    {
        base.GetTileData(location, tileMap, ref tileData);

        tileData.sprite = tileSprite;

        tileData.colliderType = ColliderType.Sprite;
    }
}
