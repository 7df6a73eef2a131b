/*
 * Keeps one scene-wide city component that splits the city's XZ bounds into a grid of cells and,
 * once per second, moves the grid's active area to follow the main camera. Awake stores the
 * component in a static field and builds the BoundsGrid, so the static accessors work only after
 * Awake. LateUpdate feeds the camera position to BoundsGrid.UpdatePosition. That call activates
 * cells entering a square around the camera's cell and deactivates cells leaving it, through
 * per-cell delegates that other components such as TreeArea subscribe to. It also reports which
 * edge margin the camera is in, and raises events when the active square starts or stops reaching
 * past the grid edge.
 */
using UnityEngine;

public class CityInfo : MonoBehaviour
{
	/// <summary>
	/// Seconds between grid updates. LateUpdate subtracts it instead of zeroing the timer, so
	/// leftover time carries over: with 1.2 s accumulated after a long frame, one update runs and
	/// 0.2 s counts toward the next.
	/// </summary>
	public const float gridUpdateInterval = 1f;

	/// <summary>
	/// Cell counts along world X (x) and world Z (y); BoundsGrid divides the bounds' width and
	/// depth by these to get the cell size.
	/// </summary>
	public Vector2Int gridSize = new Vector2Int(4,4);
	/// <summary>
	/// World-space area covered by the grid; Reset fills it from the child renderers, and only X
	/// and Z are divided into cells.
	/// </summary>
	public Bounds bounds;
	public string cityName;
	[Tooltip("Distancia da borda na qual é considerado que está fora da área de jogo")]
	public float minOuterDistance = 500f;
	private BoundsGrid grid;
	private float gridUpdateElapsed = 0f;

	/// <summary>
	/// Grid and Name dereference this without a check and throw before any Awake has run; Exists
	/// uses Unity's overloaded null test, so it also reads false once the component is destroyed.
	/// </summary>
	private static CityInfo instance;
	public static BoundsGrid Grid { get { return instance.grid; } }
	public static bool Exists { get { return instance != null; } }
	public static string Name { get { return instance.cityName; } }

	/// <summary>
	/// Starts the bounds from the first mesh renderer's box, or the first skinned renderer's, or an
	/// empty box at the origin. It then grows the box to cover every child renderer and takes the
	/// name of the root object.
	/// </summary>
	private void Reset()
	{
		MeshRenderer[] mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
		SkinnedMeshRenderer[] sms = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

		bounds = mrs.Length > 0 ? mrs[0].bounds : sms.Length > 0 ? sms[0].bounds : new Bounds();

		for (int i = 0; i < mrs.Length; i++)
		{
			bounds.Encapsulate(mrs[i].bounds.min);
			bounds.Encapsulate(mrs[i].bounds.max);
		}
		for (int i = 0; i < sms.Length; i++)
		{
			bounds.Encapsulate(sms[i].bounds.min);
			bounds.Encapsulate(sms[i].bounds.max);
		}

		cityName = transform.root.name;
	}

	private void Awake()
	{
		// The last CityInfo to run Awake becomes the one the static accessors return.
		instance = this;

		// Built once from the current bounds and gridSize; changing those fields afterwards does
		// not reshape the grid.
		grid = new BoundsGrid(bounds, gridSize.x, gridSize.y);
		grid.minOuterDistance = minOuterDistance;
	}

	private void LateUpdate()
	{
		// A grid with no columns or no rows is never updated, so its items are never activated.
		if (gridSize.x > 0 && gridSize.y > 0)
		{
			gridUpdateElapsed += Time.deltaTime;
			if (gridUpdateElapsed >= gridUpdateInterval)
			{
				gridUpdateElapsed -= gridUpdateInterval;
				grid.UpdatePosition(GameManager.MainCamPosition);
			}
		}
	}

	[ContextMenu("ShowGrid")]
	public void ShowGrid()
	{
		// Can run before Awake has built a grid, so one is built on demand; that grid does not
		// receive the minOuterDistance copy.
		if (grid == null)
			grid = new BoundsGrid(bounds, gridSize.x, gridSize.y);
		grid.DebugItemPositions(10f);
	}

	/// <summary>
	/// Splits a Bounds into slicesX by slicesY cells on the XZ plane and keeps a (2·range+1)-wide
	/// square of cells active around the tracked point's cell. prevPos is the current cell, or
	/// INVALID_POSITION while outside; LastValidPosition is the last cell that was inside.
	/// requestOutOfBounds records whether the current square reaches past the grid, and
	/// HandleOutOfBoundsRequest turns changes of it into events.
	/// </summary>
	public class BoundsGrid
	{
		/// <summary>
		/// Marks "outside the grid"; ValidatePosition maps any out-of-range index to this value.
		/// </summary>
		public static readonly Vector2Int INVALID_POSITION = new Vector2Int(-1,-1);

		public delegate void onOutOfBoundsEvent();

		public delegate void onPositionStateChanged(PositionStates newState);

		public enum PositionStates
		{
			InsideGrid, North, South, East, West
		}

		/// <summary>
		/// Radius of the active square in cells; 1 gives a 3×3 square.
		/// </summary>
		public int range = 1;
		public float minOuterDistance;
		public PositionStates CurrentPositionState {
			get { return currentPositionState;}
			// The event fires only on a real change; the starting state is InsideGrid, the enum's
			// zero value.
			set { if (value != currentPositionState) {
					currentPositionState = value;
					if (OnPositionStateChanged != null)
						OnPositionStateChanged(currentPositionState);
				}}
		}
		private PositionStates currentPositionState;
		private BoundsGridItem[,] items;
		private Vector2Int prevPos = INVALID_POSITION;
		private Vector3 worldMatrixMin;
		private Vector3 worldMatrixMax;
		private Vector2 sliceSize;
		private Vector2Int matrixBounds;

		public onOutOfBoundsEvent OnOutOfBoundsRequested;
		public onOutOfBoundsEvent OnFarFromBounds;
		/// <summary>
		/// Recomputed on each cell change, while prevRequestOutOfBounds holds the value last
		/// reported, so events fire only when the value flips.
		/// </summary>
		private bool requestOutOfBounds;
		private bool prevRequestOutOfBounds;

		public onPositionStateChanged OnPositionStateChanged;

		/// <summary>
		/// Unlike prevPos it keeps its value while the point is outside, so a later entry can
		/// deactivate the old square.
		/// </summary>
		public Vector2Int LastValidPosition = INVALID_POSITION;

		public BoundsGrid(Bounds bounds, int slicesX, int slicesY)
		{
			worldMatrixMin = bounds.min;
			worldMatrixMax = bounds.max;
			matrixBounds = new Vector2Int(slicesX, slicesY);
			// Cell size is the full bounds extent divided by the cell count: 4000 m wide with 4
			// slices gives 1000 m cells. A zero count yields an infinite size and an empty item
			// array.
			sliceSize = new Vector2((bounds.extents.x * 2f) / matrixBounds.x, (bounds.extents.z * 2f) / matrixBounds.y);

			// Every cell gets its item here and none is replaced later, so GetGridItem with a
			// valid index never returns null.
			items = new BoundsGridItem[matrixBounds.x, matrixBounds.y];

			for (int x = 0; x < matrixBounds.x; x++)
			{
				for (int y = 0; y < matrixBounds.y; y++)
				{
					items[x,y] = new BoundsGridItem();
				}
			}
		}

		public Vector2Int GetIndexOnGrid(Vector3 position, bool autoValidate = true)
		{
			Vector2Int i = new Vector2Int();
			// Index is floor((position − bounds min) / cell size) on X and Z. With min.x 0 and
			// 1000 m cells, x 2500 gives column 2 and x −10 gives −1, which validation turns into
			// INVALID_POSITION.
			Vector3 grid = position - worldMatrixMin;
			i.x = Mathf.FloorToInt(grid.x / sliceSize.x);
			i.y = Mathf.FloorToInt(grid.z / sliceSize.y);
			if (autoValidate)
				return ValidatePosition(i);
			else
				return i;
		}

		public BoundsGridItem GetGridItem(Vector3 position)
		{
			Vector2Int i = GetIndexOnGrid(position);
			if (i != INVALID_POSITION)
				return items[i.x, i.y];
			else
				return null;
		}

		/// <summary>
		/// No range check: an index outside the grid, INVALID_POSITION included, throws
		/// IndexOutOfRangeException.
		/// </summary>
		public BoundsGridItem GetGridItem(Vector2Int index)
		{
			return items[index.x, index.y];
		}

		/// <summary>
		/// The state is set first, so its event fires before any cell change. Cells change only
		/// when the point enters a different valid cell. The flag is turned into events last, after
		/// MovePosition or HandleInvalidPosition has set it.
		/// </summary>
		public void UpdatePosition(Vector3 position)
		{
			Vector2Int validPosition = ValidatePosition(GetIndexOnGrid(position, false));

			CurrentPositionState = GetPositionState(position);

			if (validPosition != INVALID_POSITION)
			{
				if (validPosition != prevPos)
				{
					MovePosition(prevPos, validPosition);
					LastValidPosition = validPosition;
				}
			}
			else
				HandleInvalidPosition();

			HandleOutOfBoundsRequest();
		}

		/// <summary>
		/// A valid index has 0 ≤ x &lt; slicesX and 0 ≤ y &lt; slicesY.
		/// </summary>
		public Vector2Int ValidatePosition(Vector2Int position)
		{
			if (position.x < 0 || position.x >= matrixBounds.x ||
				position.y < 0 || position.y >= matrixBounds.y)
				return INVALID_POSITION;
			else
				return position;
		}

		
		/// <summary>
		/// Tests run West, East, South, North, so a corner inside two margins reports West or East.
		/// With min.x 0 and a 500 m margin, x 300 gives West; points beyond the bounds report their
		/// side too. This uses world distance, not the cell index.
		/// </summary>
		public PositionStates GetPositionState(Vector3 position)
		{
			if (position.x < worldMatrixMin.x + minOuterDistance)
				return PositionStates.West;
			if (position.x >= worldMatrixMax.x - minOuterDistance)
				return PositionStates.East;
			if (position.z < worldMatrixMin.z + minOuterDistance)
				return PositionStates.South;
			if (position.z >= worldMatrixMax.z - minOuterDistance)
				return PositionStates.North;
			return PositionStates.InsideGrid;
		}

		
		/// <summary>
		/// A change from false to true calls OnOutOfBoundsRequested and one from true to false
		/// calls OnFarFromBounds. Both fields start false, so nothing fires before the first
		/// change.
		/// </summary>
		private void HandleOutOfBoundsRequest()
		{
			if (requestOutOfBounds != prevRequestOutOfBounds)
			{
				prevRequestOutOfBounds = requestOutOfBounds;
				if (requestOutOfBounds)
				{
					if (OnOutOfBoundsRequested != null)
						OnOutOfBoundsRequested();
				}
				else
				{
					if (OnFarFromBounds != null)
						OnFarFromBounds();
				}
			}
		}

		private void MovePosition(Vector2Int prev, Vector2Int next)
		{
			// This is the only place the flag is cleared; the helpers called below can only set
			// it, so it ends up describing the new square alone.
			requestOutOfBounds = false;

			// Coming from outside, or on the very first update, the whole square is activated.
			if (prev == INVALID_POSITION)
				HandleFirstValidPosition(next);
			else
			{
				Vector2Int delta = next - prev;
				// A diagonal step (sqrMagnitude 2) or a jump of two or more cells is handled as
				// re-entering. The square around LastValidPosition is deactivated and the new one
				// activated; the request flag is set only if the new square touches the grid edge.
				if (delta.sqrMagnitude > 1)
				{
					HandleFirstValidPosition(next);
				}
				else
				{
					// Both helpers work from the old cell passed in; prevPos moves to next only
					// afterwards.
					ActivateNewItems(delta, prev);
					DeactivateOldItems(delta, prev);
					prevPos = next;
				}
			}
		}

		/// <summary>
		/// For a one-cell step, fires OnItemActivated on the row or column entering the square.
		/// Only one axis is handled, which suffices because diagonal steps never reach here.
		/// </summary>
		private void ActivateNewItems(Vector2Int delta, Vector2Int prev)
		{
			if (delta.x != 0)
			{
				int remaining = delta.x;
				int step = (int)Mathf.Sign(remaining);
				// The start offset plus the first loop step reach prev + 2·step. Moving +X from
				// (1,1) visits column 3, the leading column of the 3×3 square around (2,1) when
				// range is 1.
				Vector2Int current = prev + new Vector2Int(step, 0);
				while (remaining != 0)
				{
					current += new Vector2Int(step, 0);

					// With 4 columns, prev x 2 moving +X reaches column 4: nothing is activated
					// and the square is reported as reaching past the edge.
					if (current.x < 0 || current.x >= matrixBounds.x)
					{
						requestOutOfBounds = true;
						break;
					}

					// Cells of the entering column that lie above or below the grid also set the
					// flag.
					for (int y = -range; y <= range; y++)
					{
						if (current.y + y >= 0 && current.y + y < matrixBounds.y)
						{
							Vector2Int index = current + new Vector2Int(0, y);
							if (GetGridItem(index).OnItemActivated != null)
								GetGridItem(index).OnItemActivated();
						}
						else
							requestOutOfBounds = true;
					}

					remaining -= step;
				}
			}
			else if (delta.y != 0)
			{
				int remaining = delta.y;
				int step = (int)Mathf.Sign(remaining);
				Vector2Int current = prev + new Vector2Int(0, step);
				while (remaining != 0)
				{
					current += new Vector2Int(0, step);

					if (current.y < 0 || current.y >= matrixBounds.y)
					{
						requestOutOfBounds = true;
						break;
					}

					for (int x = -range; x <= range; x++)
					{
						if (current.x + x >= 0 && current.x + x < matrixBounds.x)
						{
							Vector2Int index = current + new Vector2Int(x, 0);
							if (GetGridItem(index).OnItemActivated != null)
								GetGridItem(index).OnItemActivated();
						}
						else
							requestOutOfBounds = true;
					}

					remaining -= step;
				}
			}
		}

		/// <summary>
		/// Fires OnItemDeactivated on the trailing row or column at prev − step. Moving +X from
		/// (1,1), that is column 0, which the square around (2,1) no longer covers. Cells outside
		/// the grid are skipped and never set the flag.
		/// </summary>
		private void DeactivateOldItems(Vector2Int delta, Vector2Int prev)
		{
			if (delta.x != 0)
			{
				int remaining = delta.x;
				int step = (int)Mathf.Sign(remaining);
				Vector2Int current = prev;
				while (remaining != 0)
				{
					current -= new Vector2Int(step, 0);
					
					if (current.x < 0 || current.x >= matrixBounds.x)
						break;

					for (int y = -range; y <= range; y++)
					{
						if (current.y + y >= 0 && current.y + y < matrixBounds.y)
						{
							Vector2Int index = current + new Vector2Int(0, y);
							if (GetGridItem(index).OnItemDeactivated != null)
								GetGridItem(index).OnItemDeactivated();
						}
					}

					remaining -= step;
				}
			}
			
			if (delta.y != 0)
			{
				int remaining = delta.y;
				int step = (int)Mathf.Sign(remaining);
				Vector2Int current = prev;
				while (remaining != 0)
				{
					current -= new Vector2Int(0, step);
					
					if (current.y < 0 || current.y >= matrixBounds.y)
						break;

					for (int x = -range; x <= range; x++)
					{
						if (current.x + x >= 0 && current.x + x < matrixBounds.x)
						{
							Vector2Int index = current + new Vector2Int(x, 0);
							if (GetGridItem(index).OnItemDeactivated != null)
								GetGridItem(index).OnItemDeactivated();
						}
					}

					remaining -= step;
				}
			}
		}

		/// <summary>
		/// Deactivation around LastValidPosition runs before activation, so cells shared by the old
		/// and new squares end up active after getting a deactivate and then an activate. On entry
		/// at the same cell as LastValidPosition nothing is deactivated, and the whole square is
		/// activated again. Neighbours past the edge set the flag.
		/// </summary>
		private void HandleFirstValidPosition(Vector2Int next)
		{
			prevPos = next;

			if (next != LastValidPosition && LastValidPosition != INVALID_POSITION)
				DeactivatePreviousItens(LastValidPosition);

			for (int x = -range; x <= range; x++)
			{
				int nx = prevPos.x + x;
				if (nx < 0 || nx >= matrixBounds.x)
				{
					requestOutOfBounds = true;
				}
				else
				{
					for (int y = -range; y <= range; y++)
					{	
						int ny = prevPos.y + y;

						if (ny < 0 || ny >= matrixBounds.y)
						{
							requestOutOfBounds = true;
						}
						else
						{
							Vector2Int index = new Vector2Int(nx,ny);
							if (GetGridItem(index).OnItemActivated != null)
								GetGridItem(index).OnItemActivated();
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the first invalid update after a valid one sets the flag and clears prevPos. Active
		/// cells stay active until a later entry deactivates them through LastValidPosition.
		/// </summary>
		private void HandleInvalidPosition()
		{
			if (prevPos != INVALID_POSITION)
			{
				requestOutOfBounds = true;
				prevPos = INVALID_POSITION;
			}
		}

		private void DeactivatePreviousItens(Vector2Int position)
		{
			for (int x = -range; x <= range; x++)
			{
				int nx = position.x + x;
				if (nx < 0 || nx >= matrixBounds.x)
					continue;

				for (int y = -range; y <= range; y++)
				{	
					int ny = position.y + y;
					if (ny < 0 || ny >= matrixBounds.y)
						continue;

					Vector2Int index = new Vector2Int(nx,ny);
					if (GetGridItem(index).OnItemDeactivated != null)
						GetGridItem(index).OnItemDeactivated();
				}
			}
		}

		/// <summary>
		/// Returns a point at the bounds' floor height: the cell centre, or the midpoint of the
		/// named edge (North is high Z, East is high X). With 1000 m cells and min at the origin,
		/// cell (1,2) North gives (1500, y, 3000).
		/// </summary>
		public Vector3 GetRealWorldPosition(Vector2Int index, PositionStates direction = PositionStates.InsideGrid)
		{
			Vector3 min, max;
			GetItemWorldBounds(index, out min, out max);

			switch (direction)
			{
			case PositionStates.InsideGrid:
				return Vector3.Lerp(min, max, 0.5f);
			case PositionStates.North:
				return max - Vector3.right * (sliceSize.x / 2f);
			case PositionStates.South:
				return min + Vector3.right * (sliceSize.x / 2f);
			case PositionStates.East:
				return max - Vector3.forward * (sliceSize.y / 2f);
			case PositionStates.West:
				return min + Vector3.forward * (sliceSize.y / 2f);
			default:
				return Vector3.zero;
			}
		}

		/// <summary>
		/// Draws every cell red except the current one, then draws the current cell green; no cell
		/// is green while outside the grid.
		/// </summary>
		public void DebugItemPositions(float time)
		{
			for (int x = 0; x < matrixBounds.x; x++)
			{
				for (int y = 0; y < matrixBounds.y; y++)
				{
					Vector2Int index = new Vector2Int(x,y);
					if (index != prevPos)
						DebugItemPosition(index, Color.red, time);
				}
			}
			if (prevPos != INVALID_POSITION)
				DebugItemPosition(prevPos, Color.green, time);
		}

		/// <summary>
		/// Lines are drawn at height 1000 and shifted by GameManager.WorldOffset. All six segments
		/// between the four corners are drawn, giving the outline plus both diagonals.
		/// </summary>
		public void DebugItemPosition(Vector2Int index, Color color, float time)
		{
			Vector3 min, max;
			GetItemWorldBounds(index, out min, out max);
			Vector3 a = min;
			Vector3 b = min + Vector3.right * sliceSize.x;
			Vector3 c = max;
			Vector3 d = max - Vector3.right * sliceSize.x;
			a.y = 1000f;
			b.y = 1000f;
			c.y = 1000f;
			d.y = 1000f;
			a += GameManager.WorldOffset;
			b += GameManager.WorldOffset;
			c += GameManager.WorldOffset;
			d += GameManager.WorldOffset;
			Debug.DrawLine(a,b, color, time);
			Debug.DrawLine(a,c, color, time);
			Debug.DrawLine(a,d, color, time);
			
			Debug.DrawLine(b,c, color, time);
			Debug.DrawLine(b,d, color, time);
			
			Debug.DrawLine(c,d, color, time);
		}

		/// <summary>
		/// Both corners keep the bounds' minimum Y, so each cell is a flat rectangle at floor
		/// height.
		/// </summary>
		public void GetItemWorldBounds(Vector2Int index, out Vector3 min, out Vector3 max)
		{
			min = worldMatrixMin + Vector3.right * (index.x * sliceSize.x) + Vector3.forward * (index.y * sliceSize.y);
			max = worldMatrixMin + Vector3.right * ((index.x+1) * sliceSize.x) + Vector3.forward * ((index.y+1) * sliceSize.y);
		}
	}

	/// <summary>
	/// Per-cell hook: subscribers add handlers to these delegates, and BoundsGrid invokes them with
	/// a null check when the cell enters or leaves the active square. A handler can receive two
	/// activations in a row on re-entry.
	/// </summary>
	public class BoundsGridItem
	{
		public delegate void onItemActivated();
		public onItemActivated OnItemActivated;

		public delegate void onItemDeactivated();
		public onItemDeactivated OnItemDeactivated;
	}
	
}
