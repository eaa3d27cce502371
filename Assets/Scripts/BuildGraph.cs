using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The walking grid of a level: width x height unit cells on the floor, cell (0,0) centred on
/// origin, cell (x,y) on world (origin.x + x, origin.z + y), so cell centres sit on the whole
/// numbers that CharacterBehaviour.snapToGrid rounds to. A cell is blocked while an item with
/// b_walkable false and an enabled collider stands on it (see DynamicScan). Neighbours are the 8
/// cells around a cell.
/// </summary>
public class BuildGraph : MonoBehaviour
{
	#region variables

	public static BuildGraph instance;

	public int 			width 	= 20;		//cells along world x
	public int 			height 	= 20;		//cells along world z
	public Vector3 		origin 	= Vector3.zero;	//world centre of cell (0,0); its y is the floor height

	private Cell[,] 	m_cells;
	private bool 		b_rescanPending;
	private float 		m_rescanRequestTime;
	private int 		m_scanCount;

	#endregion

	#region Nested types

	/// <summary>
	/// A cell's place on the grid; y runs along world z.
	/// </summary>
	public struct GridPosition
	{
		public int x;
		public int y;

		public GridPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// One grid cell.
	/// </summary>
	public class Cell
	{
		public bool walkable = true;
	}

	#endregion

	#region Initialization

	void Awake()
	{
		instance = this;
		m_cells = new Cell[width, height];
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				m_cells[x, y] = new Cell();
			}
		}
		// The scene's objects all exist by now; scan again after the first frame too.
		DynamicScan();
	}

	void FixedUpdate()
	{
		// Only from the frame after the request, once that frame's destroys are done.
		if(b_rescanPending && Time.time > m_rescanRequestTime)
		{
			b_rescanPending = false;
			Scan();
		}
	}

	#endregion

	#region Grid positions

	public GridPosition GetGridPosition(Vector3 position)
	{
		return new GridPosition(Mathf.RoundToInt(position.x - origin.x), Mathf.RoundToInt(position.z - origin.z));
	}

	public Vector3 GetWorldPosition(int x, int y)
	{
		return new Vector3(origin.x + x, origin.y, origin.z + y);
	}

	/// <summary>
	/// The cell at a grid position, null outside the grid.
	/// </summary>
	public Cell GetCell(GridPosition position)
	{
		if(position.x < 0 || position.y < 0 || position.x >= width || position.y >= height)
			return null;

		return m_cells[position.x, position.y];
	}

	#endregion

	#region Neighbours

	/// <summary>
	/// True when the two objects' cells are at most distance steps apart (8 neighbours, so
	/// diagonal steps count 1); distance 0 means the same cell.
	/// </summary>
	public bool AreNeighbors(GameObject first, GameObject second, int distance = 1)
	{
		return AreNeighbors(first.transform.position, second.transform.position, distance);
	}

	public bool AreNeighbors(Vector3 first, Vector3 second, int distance)
	{
		GridPosition a = GetGridPosition(first);
		GridPosition b = GetGridPosition(second);
		return Mathf.Max(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y)) <= distance;
	}

	/// <summary>
	/// True when the cell next to the object in the given direction is blocked or off the grid.
	/// </summary>
	public bool IsBlockedByNeighbor(GameObject item, Vector3 direction)
	{
		GridPosition position = GetGridPosition(item.transform.position);
		Vector3 step = new Vector3(direction.x, 0.0f, direction.z).normalized;
		Cell neighbour = GetCell(new GridPosition(position.x + Mathf.RoundToInt(step.x), position.y + Mathf.RoundToInt(step.z)));
		return neighbour == null || !neighbour.walkable;
	}

	#endregion

	#region Scanning

	/// <summary>
	/// Re-reads the blocked cells now, and once more next frame, after the objects and colliders
	/// destroyed this frame are gone (callers rescan right after Destroy).
	/// </summary>
	public void DynamicScan()
	{
		Scan();
		b_rescanPending = true;
		m_rescanRequestTime = Time.time;
	}

	/// <summary>
	/// Counts the scans, so a Seeker knows when to plan its path again.
	/// </summary>
	internal int scanCount
	{
		get { return m_scanCount; }
	}

	private void Scan()
	{
		foreach(Cell cell in m_cells)
		{
			cell.walkable = true;
		}

		// An item blocks its cell unless it is walkable or has no enabled collider left (FilthBehaviour
		// destroys its collider to open the cell).
		foreach(ItemBehaviour item in FindObjectsOfType(typeof(ItemBehaviour)))
		{
			if(item.b_walkable || item.collider == null || !item.collider.enabled)
				continue;

			Cell cell = GetCell(GetGridPosition(item.transform.position));
			if(cell != null)
			{
				cell.walkable = false;
			}
		}

		m_scanCount++;
	}

	#endregion

	#region Path finding

	/// <summary>
	/// Cells to walk from start towards target, 8 neighbours without cutting a blocked corner. The
	/// goal is the target's cell when walkable, else the walkable cell nearest the target; with
	/// goToClosest, the reachable cell nearest the target. Returns the points to walk through
	/// (the target itself when its cell is the goal, else cell centres), or null for no path.
	/// </summary>
	internal List<Vector3> FindPath(Vector3 start, Vector3 target, bool goToClosest)
	{
		GridPosition from = GetGridPosition(start);
		bool b_offGrid = GetCell(from) == null;
		from = new GridPosition(Mathf.Clamp(from.x, 0, width - 1), Mathf.Clamp(from.y, 0, height - 1));

		// Dijkstra over the whole grid: step 1, diagonal 1.41.
		float[,] cost = new float[width, height];
		GridPosition[,] previous = new GridPosition[width, height];
		bool[,] done = new bool[width, height];
		for(int x = 0; x < width; x++)
			for(int y = 0; y < height; y++)
				cost[x, y] = float.MaxValue;
		cost[from.x, from.y] = 0.0f;
		List<GridPosition> open = new List<GridPosition>();
		open.Add(from);

		while(open.Count > 0)
		{
			int best = 0;
			for(int i = 1; i < open.Count; i++)
			{
				if(cost[open[i].x, open[i].y] < cost[open[best].x, open[best].y])
					best = i;
			}
			GridPosition current = open[best];
			open.RemoveAt(best);
			if(done[current.x, current.y])
				continue;
			done[current.x, current.y] = true;

			for(int dx = -1; dx <= 1; dx++)
			{
				for(int dy = -1; dy <= 1; dy++)
				{
					if(dx == 0 && dy == 0)
						continue;
					if(!IsWalkable(current.x + dx, current.y + dy))
						continue;
					if(dx != 0 && dy != 0 && (!IsWalkable(current.x + dx, current.y) || !IsWalkable(current.x, current.y + dy)))
						continue;

					float newcost = cost[current.x, current.y] + ((dx != 0 && dy != 0) ? 1.41f : 1.0f);
					if(newcost < cost[current.x + dx, current.y + dy])
					{
						cost[current.x + dx, current.y + dy] = newcost;
						previous[current.x + dx, current.y + dy] = current;
						open.Add(new GridPosition(current.x + dx, current.y + dy));
					}
				}
			}
		}

		// The goal: nearest the target (squared distance on the floor), then cheapest to reach.
		GridPosition goal = from;
		float goaldistance = float.MaxValue;
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				bool candidate = goToClosest ? done[x, y] : (IsWalkable(x, y) || (x == from.x && y == from.y));
				if(!candidate)
					continue;

				Vector3 centre = GetWorldPosition(x, y);
				float distance = (centre.x - target.x) * (centre.x - target.x) + (centre.z - target.z) * (centre.z - target.z);
				if(distance < goaldistance - 0.001f || (distance < goaldistance + 0.001f && cost[x, y] < cost[goal.x, goal.y]))
				{
					goal = new GridPosition(x, y);
					goaldistance = distance;
				}
			}
		}

		if(!done[goal.x, goal.y])
			return null;

		List<Vector3> path = new List<Vector3>();
		GridPosition targetcell = GetGridPosition(target);
		path.Add((goal.x == targetcell.x && goal.y == targetcell.y) ? target : GetWorldPosition(goal.x, goal.y));
		GridPosition step = goal;
		while(step.x != from.x || step.y != from.y)
		{
			step = previous[step.x, step.y];
			path.Insert(0, GetWorldPosition(step.x, step.y));
		}

		// The walker already stands in its start cell; it only walks to that cell from off the grid.
		if(path.Count > 1 && !b_offGrid)
			path.RemoveAt(0);

		return path;
	}

	private bool IsWalkable(int x, int y)
	{
		Cell cell = GetCell(new GridPosition(x, y));
		return cell != null && cell.walkable;
	}

	#endregion
}
