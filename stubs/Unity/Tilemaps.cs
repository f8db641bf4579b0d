// Stand-in for Unity: a grid of cells holding tiles (the 2D Tilemap package). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoundsInt
    {
        public Vector3Int position, size;
        public BoundsInt(Vector3Int position, Vector3Int size) { this.position = position; this.size = size; }
        public int xMin => position.x; public int yMin => position.y; public int zMin => position.z;
        public int xMax => position.x + size.x; public int yMax => position.y + size.y; public int zMax => position.z + size.z;
        public IEnumerable<Vector3Int> allPositionsWithin
        {
            get
            {
                for (int z = zMin; z < zMax; z++)
                    for (int y = yMin; y < yMax; y++)
                        for (int x = xMin; x < xMax; x++) yield return new Vector3Int(x, y, z);
            }
        }
        public override string ToString() => $"Position: {position}, Size: {size}";
    }

    // The layout of the tilemaps under it: the size of a cell.
    public class Grid : Behaviour
    {
        public Vector3 cellSize = new Vector3(1, 1, 0);
    }
}

namespace UnityEngine.Tilemaps
{
    public struct TileData
    {
        public Sprite sprite;
        public Color color;
        public Tile.ColliderType colliderType;
        public GameObject gameObject;
    }

    public abstract class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
    }

    public class Tile : TileBase
    {
        public enum ColliderType { None, Sprite, Grid }
        public Sprite sprite;
        public Color color = Color.white;
        public ColliderType colliderType = ColliderType.Sprite;
        public GameObject gameObject;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
            tileData.color = color;
            tileData.colliderType = colliderType;
            tileData.gameObject = gameObject;
        }
    }

    // What a tile sees of the tilemap it is on.
    public class ITilemap
    {
        readonly Tilemap map;
        internal ITilemap(Tilemap map) { this.map = map; }
        public BoundsInt cellBounds => map.cellBounds;
        public TileBase GetTile(Vector3Int position) => map.GetTile(position);
        public T GetTile<T>(Vector3Int position) where T : TileBase => map.GetTile<T>(position);
    }

    // Cells of cellSize (from the parent Grid, else 1) starting at the transform position; rotation and scale are ignored.
    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public Vector3 cellSize { get { var g = GetComponentInParent<Grid>(); return g != null ? g.cellSize : new Vector3(1, 1, 0); } }

        public void SetTile(Vector3Int position, TileBase tile) { if (tile == null) tiles.Remove(position); else tiles[position] = tile; }
        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;

        public TileData GetTileData(Vector3Int position)
        {
            var data = new TileData { color = Color.white };
            GetTile(position)?.GetTileData(position, new ITilemap(this), ref data);
            return data;
        }

        // The smallest box around the cells that hold a tile.
        public BoundsInt cellBounds
        {
            get
            {
                // Here the box is always recomputed tight from the stored tiles, and an empty map
                // gives all-zero bounds; Unity's Tilemap keeps its origin and size as tiles are
                // removed until CompressBounds is called, so its box can be larger.
                if (tiles.Count == 0) return new BoundsInt();
                Vector3Int min = new Vector3Int(int.MaxValue, int.MaxValue, int.MaxValue), max = new Vector3Int(int.MinValue, int.MinValue, int.MinValue);
                foreach (var p in tiles.Keys)
                {
                    min = new Vector3Int(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3Int(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new BoundsInt(min, max - min + Vector3Int.one);
            }
        }

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + Vector3.Scale(cell, cellSize);
    }
}
