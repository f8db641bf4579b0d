/*
 * Tile that draws its assigned sprite with a sprite-shaped collider and tags the cell with a
 * ground type.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class MaterialTile : Tile
{
    public Sprite tileSprite;

    public GroundType groundType;

    public override void GetTileData(Vector3Int location, ITilemap tileMap, ref TileData tileData)
    {
        base.GetTileData(location, tileMap, ref tileData);

        tileData.sprite = tileSprite;

        tileData.colliderType = ColliderType.Sprite;
    }
}
