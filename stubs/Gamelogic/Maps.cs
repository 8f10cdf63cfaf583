// Stand-in for the Gamelogic Grids library: maps between hex grid points and world positions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic.Grids
{
	public interface IMap<TPoint>
	{
		Vector2 this[TPoint point] { get; }
		Vector2 GridToWorld(TPoint point);
		TPoint RawWorldToGrid(Vector2 worldPoint);
	}

	public interface IMap3D<TPoint>
	{
		Vector3 this[TPoint point] { get; }
		Vector3 GridToWorld(TPoint point);
	}

	// Flat-topped hexes: cellDimensions = (width point to point, height flat to flat).
	public class FlatHexMap : IMap<FlatHexPoint>
	{
		private readonly Vector2 cellDimensions;
		private Vector2 anchor;
		private Vector2 offset;
		private Rect window;

		public FlatHexMap(Vector2 cellDimensions)
		{
			this.cellDimensions = cellDimensions;
			// Until anchored otherwise, the indexer gives the bottom-left corner of the cell's box.
			anchor = cellDimensions / -2f;
			offset = Vector2.zero;
			window = ExampleUtils.ScreenRect;
		}

		public Vector2 this[FlatHexPoint point]
		{
			get { return GridToWorld(point) + anchor; }
		}

		public Vector2 GridToWorld(FlatHexPoint point)
		{
			return Centre(point) + offset;
		}

		// Inverse of GridToWorld, rounded to the hex whose outline contains the point.
		public FlatHexPoint RawWorldToGrid(Vector2 worldPoint)
		{
			Vector2 local = worldPoint - offset;
			float fx = local.x / (0.75f * cellDimensions.x);
			float fy = local.y / cellDimensions.y - fx / 2f;
			float fz = -fx - fy;
			int x = Mathf.RoundToInt(fx);
			int y = Mathf.RoundToInt(fy);
			int z = Mathf.RoundToInt(fz);
			float dx = Mathf.Abs(x - fx);
			float dy = Mathf.Abs(y - fy);
			float dz = Mathf.Abs(z - fz);
			if (dx > dy && dx > dz)
			{
				x = -y - z;
			}
			else if (dy > dz)
			{
				y = -x - z;
			}
			return new FlatHexPoint(x, y);
		}

		public FlatHexMap AnchorCellMiddleCenter()
		{
			anchor = Vector2.zero;
			return this;
		}

		public FlatHexMap WithWindow(Rect window)
		{
			this.window = window;
			return this;
		}

		// Moves the map so the centre of the box around the grid's cell centres lands on the window's centre.
		public IMap<FlatHexPoint> AlignMiddleCenter(IEnumerable<FlatHexPoint> grid)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (FlatHexPoint point in grid)
			{
				Vector2 c = Centre(point);
				minX = Mathf.Min(minX, c.x);
				minY = Mathf.Min(minY, c.y);
				maxX = Mathf.Max(maxX, c.x);
				maxY = Mathf.Max(maxY, c.y);
			}
			offset = window.center - new Vector2((minX + maxX) / 2f, (minY + maxY) / 2f);
			return this;
		}

		private Vector2 Centre(FlatHexPoint point)
		{
			return new Vector2(point.X * 0.75f * cellDimensions.x, (point.Y + point.X / 2f) * cellDimensions.y);
		}
	}

	// A map placed in a window: positions are the layout's positions measured from the window's centre.
	public class WindowedMap<TPoint> : IMap3D<TPoint>
	{
		private readonly Func<TPoint, Vector2> layout;
		private readonly Rect window;

		public WindowedMap(Func<TPoint, Vector2> layout, Rect window)
		{
			this.layout = layout;
			this.window = window;
		}

		public Vector3 this[TPoint point]
		{
			get { return GridToWorld(point); }
		}

		public Vector3 GridToWorld(TPoint point)
		{
			return window.center + layout(point);
		}
	}

	// Pointy-topped hexes: cellSize = (width flat to flat, height point to point).
	public class PointyHexMap
	{
		private readonly Vector2 cellSize;

		public PointyHexMap(Vector2 cellSize)
		{
			this.cellSize = cellSize;
		}

		public Vector2 GridToWorld(PointyHexPoint point)
		{
			return new Vector2((point.X + point.Y / 2f) * cellSize.x, point.Y * 0.75f * cellSize.y);
		}

		public WindowedMap<PointyHexPoint> WithWindow(Rect window)
		{
			return new WindowedMap<PointyHexPoint>(GridToWorld, window);
		}
	}

	// Rectangular bricks in rows, odd rows shifted right by half a brick.
	public class PointyBrickMap
	{
		private readonly Vector2 cellSize;

		public PointyBrickMap(Vector2 cellSize)
		{
			this.cellSize = cellSize;
		}

		public Vector2 GridToWorld(PointyHexPoint point)
		{
			float shift = point.Y % 2 != 0 ? 0.5f : 0f;
			return new Vector2((point.X + shift) * cellSize.x, point.Y * cellSize.y);
		}

		public WindowedMap<PointyHexPoint> WithWindow(Rect window)
		{
			return new WindowedMap<PointyHexPoint>(GridToWorld, window);
		}
	}

	public static class ExampleUtils
	{
		// The screen in world units, centred on the origin.
		public static Rect ScreenRect
		{
			get { return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); }
		}
	}
}
