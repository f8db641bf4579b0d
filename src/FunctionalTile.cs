using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// a tile that is used in an editor script to create interactable tiles
/// </summary>
public class FunctionalTile: Tile
{
	public Sprite tileSprite;


	public bool farmable;
	public bool buildable;
	public bool wall;
	public int layer;
	public bool isPath;


	public override void GetTileData(Vector3Int location, ITilemap tileMap, ref TileData tileData)
	{
		// Base data is applied first, then the sprite is set and the collider shape follows that
		// sprite.
		base.GetTileData(location, tileMap, ref tileData);
		tileData.sprite = tileSprite;
		tileData.colliderType = ColliderType.Sprite;
	}
}
