using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public struct Neighbour
{
	public Vector3 position;
	public bool isDiagonal;
	public bool free;

	public Neighbour(Vector3 position, bool isDiagonal, bool free)
	{
		this.position = position;
		this.isDiagonal = isDiagonal;
		this.free = free;
	}
}

/// <summary>
/// Script that defines the WorldGrid, and all functions to interact with the worldgrid through inputted positions
/// </summary>
public static class WorldGrid
{
	public struct Movement
	{
		public Vector3 position;
		public bool isDiagonal;

		public Movement(Vector3 position, bool isDiagonal)
		{
			this.position = position;
			this.isDiagonal = isDiagonal;
		}
	}

	#region public variables	

	//Neighbours that are primarily used for movement nodes
	public static readonly Movement[] allMovementNeighbours =
	{
		new Movement(new Vector3(0.5f, 0f, 0f), false),
		new Movement(new Vector3(-0.5f, 0f, 0f), false),
		new Movement(new Vector3(0f, 0.5f, 0f), false),
		new Movement(new Vector3(0f, -0.5f, 0f), false),

		new Movement(new Vector3(0.25f, -0.25f), true),
		new Movement(new Vector3(0.25f, 0.25f), true),
		new Movement(new Vector3(-0.25f, -0.25f), true),
		new Movement(new Vector3(-0.25f, 0.25f), true)
	};

	/// <summary>
	/// Same straight steps as allMovementNeighbours, but the diagonals move a full half unit to the
	/// next tile instead of a quarter to a centre node.
	/// </summary>
	public static readonly Movement[] allNeighbours =
	{
		new Movement(new Vector3(0.5f, 0f, 0f), false),
		new Movement(new Vector3(-0.5f, 0f, 0f), false),
		new Movement(new Vector3(0f, 0.5f, 0f), false),
		new Movement(new Vector3(0f, -0.5f, 0f), false),

		new Movement(new Vector3(0.5f, -0.5f), true),
		new Movement(new Vector3(0.5f, 0.5f), true),
		new Movement(new Vector3(-0.5f, -0.5f), true),
		new Movement(new Vector3(-0.5f, 0.5f), true)
	};

	/// <summary>
	/// The four corners and the centre of one half-unit tile, relative to its lower-left corner.
	/// </summary>
	private static readonly Vector3[] allMovementNodesInTile =
	{
		new Vector3(0f, 0f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0f, .5f, 0f),
		new Vector3(.25f, .25f, 0f)
	};

	/// <summary>
	/// Eight surrounding tiles, clockwise from lower-left: 0 lower-left, 1 left, 2 upper-left, 3
	/// up, 4 upper-right, 5 right, 6 lower-right, 7 down. SetOccupied depends on this order.
	/// </summary>
	private static readonly Vector3[] allGridNeighbours =
	{
		//tile neighbours
		new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0f, 0f), new Vector3(-0.5f, 0.5f, 0f),
		new Vector3(0f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, -0.5f, 0f),
		new Vector3(0f, -0.5f, 0f)
	};

	public static readonly Vector3[] movementNodeDiagonals =
	{
		new Vector3(0.25f, 0.25f), new Vector3(0.25f, -0.25f), new Vector3(-0.25f, 0.25f), new Vector3(-0.25f, -0.25f)
	};

	/// <summary>
	/// Lower-left corners of the four tiles that share a corner node at the origin.
	/// </summary>
	public static readonly Vector3[] allGridPositionsSurroundingNode =
	{
		//tile neighbours
		new Vector3(0f, 0f), new Vector3(-0.5f, 0f), new Vector3(0f, -0.5f), new Vector3(-0.5f, -0.5f)
	};
	#endregion



	#region Neighbours

	#region Movement

	/// <summary>
	/// Function returns all unoccupied moving neighbours of a given list of positions
	/// </summary>
	/// <param name="neighbours">List of neighbour positions</param>
	/// <param name="current">current position</param>
	public static void GetUnOccupiedMovementNeighbours(Vector3 current, ref Neighbour[] neighbours)
	{
		//check each given position for neighbours
		for(int i = 0; i < allMovementNeighbours.Length; i++)
		{
			// neighbours must hold at least allMovementNeighbours.Length + 1 entries. The last
			// entry is the travel zone link.
			var newPos = current + allMovementNeighbours[i].position;
			
			// A missing node sets free to false. Position is written only for free entries, so
			// callers must check free before using a position.
			if (GameTileMaps.instance.pathNodes.TryGetValue(newPos, out neighbours[i].free))
			{
				if (neighbours[i].free == true)
				{
					neighbours[i].position = newPos;
					neighbours[i].isDiagonal = allMovementNeighbours[i].isDiagonal;
				}
			}
		}

		TravelZone tileTravelZone = GetTravelZone(current);
		if (tileTravelZone != null)
		{
			// The extra entry leads to the centre of the tile at the zone's destination.
			neighbours[allMovementNeighbours.Length].position = GetTileCentrePosition(tileTravelZone.zoneTo.position);
			neighbours[allMovementNeighbours.Length].free = true;
		}
		else
		{
			neighbours[allMovementNeighbours.Length].free = false;
		}
	}

	/// <summary>
	/// Function returns all unoccupied tiles in a 1 tile radius of all the space squares of an item
	/// </summary>
	/// <param name="currentItem">the item that is in the world</param>
	/// <returns></returns>
	public static List<Vector3> GetAllUnoccupiedNeighbours(Placeable placeable)
	{
		// Each square is checked on its own, so squares that share neighbours return the same
		// positions; Distinct removes them.
		IEnumerable<Vector3> neighbours = new HashSet<Vector3>();

		//get all the world space sqaures of the item
		foreach (Vector3 square in  from bs in placeable.itemSpace.buildSquares select bs.GetCentrePosition())
		{
			//add all the free neighbours of the space squares, duplicates are removed below
			neighbours = neighbours.Concat(GetUnoccupiedNeighbours(square));
		}

		return neighbours.Distinct().ToList();
	}
	#endregion

	#region Get Neighbours

	/// <summary>
	/// Gets all unoccupied grid positions around a grid position
	/// </summary>
	/// <param name="current"></param>
	/// <returns></returns>
	public static List<Vector3> GetUnoccupiedNeighbours(Vector3 current)
	{
		List<Vector3> freeNeighbours = new List<Vector3>();

		//iterate through all neighbour grid positions
		for (int i = 0; i < allNeighbours.Length; i++)
		{
			var newPos = current + allNeighbours[i].position;

			//if the position is a move node
			if (newPos.x * 2 % 1 != 0 || newPos.y * 2 % 1 != 0)
			{
				newPos = GetTileCentrePosition(newPos);
			}

			// A missing key leaves free false, so only nodes that are known and free are added.
			if (GameTileMaps.instance.pathNodes.TryGetValue(newPos, out bool free) & free)
			{
				freeNeighbours.Add(newPos);
			}
		}

		return freeNeighbours;
	}
	#endregion



	#endregion

	#region movement

	/// <summary>
	/// Sets all the grid positions of all the item's world space squares as occupied
	/// </summary>
	public static void SetOccupied(Vector3 position, bool occupied)
	{
		// The tile flag is updated first, then the move nodes of that tile.
		if (GetTileAtPosition(position, out WorldTile tile))
		{
			tile.isOccupied = occupied;
			SetTileAtPosition(tile, position);
		}

		
		// Snapping to the lower-left corner makes the node offsets line up.
		position = GetTilePosition(position);

		if (occupied)
		{
			//set the all move nodes in a tile as not free and that they have not been ignored by the pathfinder
			for (int i = 0; i < allMovementNodesInTile.Length; i++)
			{
				SetMoveNodeFree(position + allMovementNodesInTile[i], false);
			}
		}
		else
		{
			//set the centre node as being free from the beginning
			SetMoveNodeFree(position + new Vector3(0.25f, 0.25f), true);

			bool[] neighbourGridNodes = GetOccupiedAndNotTuckedNeighbours(position);
			SetMoveNodeFree(position, !neighbourGridNodes[0] && !neighbourGridNodes[1] && !neighbourGridNodes[7]);
			SetMoveNodeFree(position + new Vector3(0, 0.5f), !neighbourGridNodes[1] && !neighbourGridNodes[2] && !neighbourGridNodes[3]);
			SetMoveNodeFree(position + new Vector3(0.5f, 0.5f), !neighbourGridNodes[3] && !neighbourGridNodes[4] && !neighbourGridNodes[5]);
			SetMoveNodeFree(position + new Vector3(0.5f, 0), !neighbourGridNodes[5] && !neighbourGridNodes[6] && !neighbourGridNodes[7]);
		}

	}

	public static bool GetMoveNodeFree(Vector3 position, out bool isFree)
	{
		return GameTileMaps.instance.pathNodes.TryGetValue(position, out isFree);
	}

	public static void SetMoveNodeFree(Vector3 position, bool free)
	{
		// Only updates nodes that already exist and never adds new ones.
		if (GameTileMaps.instance.pathNodes.ContainsKey(position))
		{
			GameTileMaps.instance.pathNodes[position] = free;
		}
	}

	/// <summary>
	/// returns whether a grid position has been occupied or not
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public static bool IsOccupied(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
		{
			return tile.isOccupied;
		}
		// A position with no tile counts as occupied, so space off the map blocks corner nodes.
		return true;
	}

	#endregion

	#region getters

	public static void SetTravelZone(Vector3 position, TravelZone travelZone)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
		{
			// The changed tile is stored back under its tile key.
			tile.travelZone = travelZone;
			SetTileAtPosition(tile, position);
		}
	}

	public static TravelZone GetTravelZone(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
		{
			return tile.travelZone;
		}

		return null;
	}

	public static bool GetTileAtPosition(Vector3 position, out WorldTile tile)
	{
		position = GetTilePosition(position);

		return GameTileMaps.instance.worldTiles.TryGetValue(position, out tile);
	}

	/// <summary>
	/// Take a given position and returns the nearest grid position
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public static Vector3 GetTilePosition(Vector3 position)
	{
		Vector3 pos = new Vector3();
		
		//round down to nearest half and set to 0
		pos.Set(Mathf.Floor(position.x * 2) / 2,Mathf.Floor(position.y * 2) / 2, 0);
		
		return pos;
		
	}

	/// <summary>
	/// Gets the closest movenode to a given world psoition
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public static Vector3 GetNearestMovementNodePosition(Vector3 position)
	{

		//round to nearest half to get nearest x value in grid
		float newX = Mathf.Round(position.x * 4 ) / 4;
		float newY = 0;
		

		//if new x val is a multiple of half, y val must be multiple of one
		if ((newX * 2) % 1 == 0)
		{
			newY = Mathf.Round(position.y * 2) / 2;
		}

		//if x val is on half, y val must be on multiple of 1
		else
		{
			// A quarter-step x is a centre column, so y is put on a quarter offset. (1.3, 0.9)
			// becomes (1.25, 0.75).
			newY = (Mathf.Round((position.y - .25f) * 2) / 2) + .25f;
		}
		
		return new Vector3(newX, newY, 0);
	}

	/// <summary>
	/// returns the centre position of a grid position
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public static Vector3 GetTileCentrePosition(Vector3 position)
	{
		// Example: (1.3, -0.2) becomes (1.25, -0.25).
		var pos = GetTilePosition(position);
		
		//add .25 to the x and y position
		pos.Set(pos.x + 0.25f, pos.y + 0.25f,0);
		
		return pos;
	}

	public static bool[] GetOccupiedAndNotTuckedNeighbours(Vector3 position)
	{
		List<bool> occupiedPositions = new List<bool>();

		Vector3[] neighbours = GetAllTileNeighbours(position);
		foreach (Vector3 neighbour in neighbours)
		{
			// Tucked tiles do not count as blocking. The result uses the same index order as
			// allGridNeighbours.
			occupiedPositions.Add(IsOccupied(neighbour) && (IsTucked(neighbour) == false));
		}
		return occupiedPositions.ToArray();
	}

	public static Vector3[] GetAllTileNeighbours(Vector3 position)
	{
		//get the position of the gridnode in question
		position = GetTilePosition(position);

		//populate neighbours with every entry in allCurrentNeighbours, then add currentPosition ot every entry
		Vector3[] neighbours = new Vector3[allGridNeighbours.Length];
		// Work on a copy so the shared static offsets are never changed.
		Array.Copy(allGridNeighbours, neighbours, allGridNeighbours.Length);

		for (int i = 0; i < neighbours.Length; i++)
		{
			neighbours[i] += position;
		}
		return neighbours;
	}
	public static Vector3[] GetAllMoveNodeNeighbours(Vector3 position)
	{
		//get the position of the gridnode in question
		position = GetTilePosition(position);

		//populate neighbours with every entry in allCurrentNeighbours, then add currentPosition ot every entry
		Vector3[] neighbours = new Vector3[allGridNeighbours.Length];
		Array.Copy(allGridNeighbours, neighbours, allGridNeighbours.Length);

		for (int i = 0; i < neighbours.Length; i++)
		{
			// This gives the centres of the eight surrounding tiles.
			neighbours[i] += position + new Vector3(.25f, .25f);
		}
		return neighbours;
	}
	#endregion

	#region world tile bools

	/// <summary>
	/// When there is no tile at the position, these getters return None, 0 or false.
	/// </summary>
	public static Locations GetTileLocation(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.location;
		return Locations.None;
	}
	
	public static int GetTileLocationIndex(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.locationIndex;
		return 0;
	}
	
	public static GroundType GetTileMaterial(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.groundType;
		return GroundType.None;
	}

	public static bool IsFarmableTile(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.farmable;

		return false;
	}



	public static bool IsPath(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.isPath;

		return false;
	}

	public static bool IsWall(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.wall;

		return false;
	}

	public static bool IsBuildable(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.buildable;

		return false;
	}

	/// <summary>
	/// returns if the tile is currently tucked in behind something
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public static bool IsTucked(Vector3 position)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
			return tile.tucked;

		// A missing tile counts as not tucked, while IsOccupied counts it as occupied.
		return false;
	}

	public static void SetTucked(Vector3 position, bool tucked)
	{
		if (GetTileAtPosition(position, out WorldTile tile))
		{
			tile.tucked = tucked;
			SetTileAtPosition(tile, position);
		}
	}


	#endregion

	
	#region Interactions
	
	public static T GetTileComponentAtMouse<T>() where T : MonoBehaviour
	{
		// The mouse position is snapped to its tile centre before the point query.
		return GetTileComponentAtPosition<T>(GetTileCentrePosition(CommonReferences.instance.mouseWorldPosition));
	}
	
	
	public static T GetTileComponentAtPosition<T>(Vector3 point) where T : MonoBehaviour
	{
		// Returns the first collider carrying T in the order OverlapPointAll gives, or null. Only
		// objects with 2D colliders are found.
		foreach (Collider2D collider2D in Physics2D.OverlapPointAll(point))
		{
			T component = collider2D.gameObject.GetComponent<T>();

			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	private static void SetTileAtPosition(WorldTile tile, Vector3 position)
	{
		GameTileMaps.instance.worldTiles[GetTilePosition(position)] = tile;
	}
	
	#endregion
}
