/*
 * Builds the world grid on Awake from three groups of tilemaps. First the functional maps set walk
 * and build flags, with the higher layer winning on overlap. Then the location maps and the
 * material maps add their own fields to the same tile entries. Each entry is read with
 * TryGetValue, changed and stored back, so fields from earlier passes survive. Last, the finished
 * tile set is turned into pathNodes: a centre node for each walkable tile, plus a corner node
 * wherever the four tiles around that corner are all walkable. Each node maps to whether it is
 * free.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Reads the scene's tilemaps into the world grid: one WorldTile per half-unit tile (keyed by its
/// lower-left corner) and the movement nodes NPCs walk on (tile centres and shared corners).
/// </summary>
public class GameTileMaps : MonoBehaviour
{
    private static GameTileMaps _instance;

    [SerializeField] Tilemap[] functionalTilemaps;
    [SerializeField] Tilemap[] locationTilemaps;
    [SerializeField] Tilemap[] materialTilemaps;

    public Dictionary<Vector3, WorldTile> worldTiles = new Dictionary<Vector3, WorldTile>();
    public Dictionary<Vector3, bool> pathNodes = new Dictionary<Vector3, bool>();

    public static GameTileMaps instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameTileMaps>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (Utils.CheckSingleton(_instance, this))
            _instance = this;

        // Runs on every instance, including one CheckSingleton rejected.
        ReadTileMaps();
    }

    void ReadTileMaps()
    {
        // Both dictionaries are cleared, so a repeat read starts from an empty grid.
        worldTiles.Clear();
        pathNodes.Clear();

        // Where functional tilemaps overlap, the tile with the higher layer decides.
        Dictionary<Vector3, int> layers = new Dictionary<Vector3, int>();
        foreach (Tilemap map in functionalTilemaps)
        {
            foreach (Vector3Int cell in map.cellBounds.allPositionsWithin)
            {
                FunctionalTile functional = map.GetTile<FunctionalTile>(cell);
                if (functional == null) continue;

                // Cells of every map are snapped through WorldGrid.GetTilePosition, so tilemaps
                // with different origins still share keys.
                Vector3 key = WorldGrid.GetTilePosition(map.CellToWorld(cell));
                // Only a strictly higher stored layer blocks the new tile: layer 2 then 1 keeps
                // layer 2, while 1 then 1 lets the later map win.
                if (layers.TryGetValue(key, out int layer) && layer > functional.layer) continue;
                layers[key] = functional.layer;

                // A missing key yields the default tile, which is then filled and stored.
                worldTiles.TryGetValue(key, out WorldTile tile);
                tile.farmable = functional.farmable;
                tile.buildable = functional.buildable;
                tile.wall = functional.wall;
                tile.isPath = functional.isPath;
                worldTiles[key] = tile;
            }
        }

        foreach (Tilemap map in locationTilemaps)
        {
            foreach (Vector3Int cell in map.cellBounds.allPositionsWithin)
            {
                LocationTile locationTile = map.GetTile<LocationTile>(cell);
                if (locationTile == null) continue;

                Vector3 key = WorldGrid.GetTilePosition(map.CellToWorld(cell));
                // Location and material passes ignore layers; on overlap the later map or cell
                // simply overwrites.
                worldTiles.TryGetValue(key, out WorldTile tile);
                tile.location = locationTile.location;
                tile.locationIndex = locationTile.index;
                worldTiles[key] = tile;
            }
        }

        foreach (Tilemap map in materialTilemaps)
        {
            foreach (Vector3Int cell in map.cellBounds.allPositionsWithin)
            {
                MaterialTile materialTile = map.GetTile<MaterialTile>(cell);
                if (materialTile == null) continue;

                Vector3 key = WorldGrid.GetTilePosition(map.CellToWorld(cell));
                worldTiles.TryGetValue(key, out WorldTile tile);
                tile.groundType = materialTile.groundType;
                worldTiles[key] = tile;
            }
        }

        // Every walkable tile has a centre node; a corner node exists only where all four tiles
        // around it are walkable. A node is free while none of its tiles is occupied.
        foreach (KeyValuePair<Vector3, WorldTile> wt in worldTiles)
        {
            if (!IsWalkable(wt.Key)) continue;

            // The centre sits a quarter unit in on both axes, half of a half-unit tile. It is free
            // when the tile itself is not occupied.
            pathNodes[wt.Key + new Vector3(0.25f, 0.25f)] = !wt.Value.isOccupied;

            for (int i = 0; i < WorldGrid.allGridPositionsSurroundingNode.Length; i++)
            {
                // The same offsets are used both ways: subtracting them from a tile key gives its
                // corners, and adding them to a corner gives the tiles around it.
                Vector3 corner = wt.Key - WorldGrid.allGridPositionsSurroundingNode[i];
                bool exists = true, free = true;
                foreach (Vector3 around in WorldGrid.allGridPositionsSurroundingNode)
                {
                    exists &= IsWalkable(corner + around);
                    // Corner freedom asks WorldGrid.IsOccupied for each neighbour, while a centre
                    // node uses the tile's own isOccupied.
                    free &= !WorldGrid.IsOccupied(corner + around);
                }
                // A corner shared by several walkable tiles is written once per tile, with the
                // same result each time.
                if (exists) pathNodes[corner] = free;
            }
        }
    }

    bool IsWalkable(Vector3 tilePosition)
    {
        // Tiles absent from worldTiles are not walkable, and a wall tile never is, even when
        // marked as path.
        return worldTiles.TryGetValue(tilePosition, out WorldTile tile) && tile.isPath && !tile.wall;
    }
}
