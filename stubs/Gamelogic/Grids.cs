// Stand-in for the Gamelogic Grids library: grids of cells keyed by hex point, in the shapes the game builds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
	public interface IGrid<TCell, TPoint> : IEnumerable<TPoint>
	{
		TCell this[TPoint point] { get; set; }
		bool IsOutside(TPoint point);
	}

	// A fixed set of points, kept in the order the shape produced them, each holding one cell value.
	public abstract class PointGrid<TCell, TPoint> : IGrid<TCell, TPoint>
	{
		private readonly List<TPoint> points = new List<TPoint>();
		private readonly Dictionary<TPoint, TCell> cells = new Dictionary<TPoint, TCell>();

		protected PointGrid(IEnumerable<TPoint> shape)
		{
			foreach (TPoint point in shape)
			{
				if (!cells.ContainsKey(point))
				{
					points.Add(point);
					cells.Add(point, default(TCell));
				}
			}
		}

		public int Count { get { return points.Count; } }

		public TCell this[TPoint point]
		{
			get { return cells[point]; }
			set
			{
				if (IsOutside(point))
				{
					throw new ArgumentOutOfRangeException("point", point + " is outside the grid");
				}
				cells[point] = value;
			}
		}

		public bool IsOutside(TPoint point)
		{
			return !cells.ContainsKey(point);
		}

		public IEnumerable<TPoint> GetStoragePoints()
		{
			return points.AsReadOnly();
		}

		public IEnumerator<TPoint> GetEnumerator()
		{
			return points.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class FlatHexGrid<TCell> : PointGrid<TCell, FlatHexPoint>
	{
		private FlatHexGrid(IEnumerable<FlatHexPoint> shape) : base(shape)
		{
		}

		// Columns x = 0..width-1 of height cells, odd columns one more; each column starts at
		// y = -(x+1)/2 so that rows stay level on screen.
		public static FlatHexGrid<TCell> FatRectangle(int width, int height)
		{
			List<FlatHexPoint> shape = new List<FlatHexPoint>();
			for (int x = 0; x < width; x++)
			{
				int y0 = -((x + 1) / 2);
				int count = x % 2 == 1 ? height + 1 : height;
				for (int y = y0; y < y0 + count; y++)
				{
					shape.Add(new FlatHexPoint(x, y));
				}
			}
			return new FlatHexGrid<TCell>(shape);
		}

		// A grid over the same points whose values are this grid's values cast to TNew.
		public IGrid<TNew, TPoint> CastValues<TNew, TPoint>()
		{
			FlatHexGrid<TNew> result = new FlatHexGrid<TNew>(this);
			foreach (FlatHexPoint point in this)
			{
				result[point] = (TNew)(object)this[point];
			}
			return (IGrid<TNew, TPoint>)(object)result;
		}
	}

	public class PointyHexGrid<TCell> : PointGrid<TCell, PointyHexPoint>
	{
		private PointyHexGrid(IEnumerable<PointyHexPoint> shape) : base(shape)
		{
		}

		// Rows y = 0..height-1; each row starts at x = -(y/2) so that rows line up on screen.
		// extraOnOddRows makes odd rows longer (fat) or shorter (thin); it also shifts them left by one when longer.
		private static PointyHexGrid<TCell> Rows(int width, int height, int extraOnOddRows)
		{
			List<PointyHexPoint> shape = new List<PointyHexPoint>();
			for (int y = 0; y < height; y++)
			{
				bool odd = y % 2 == 1;
				int x0 = -(y / 2) - (odd && extraOnOddRows > 0 ? 1 : 0);
				int count = odd ? width + extraOnOddRows : width;
				for (int x = x0; x < x0 + count; x++)
				{
					shape.Add(new PointyHexPoint(x, y));
				}
			}
			return new PointyHexGrid<TCell>(shape);
		}

		public static PointyHexGrid<TCell> Rectangle(int width, int height)
		{
			return Rows(width, height, 0);
		}

		public static PointyHexGrid<TCell> FatRectangle(int width, int height)
		{
			return Rows(width, height, 1);
		}

		public static PointyHexGrid<TCell> ThinRectangle(int width, int height)
		{
			return Rows(width, height, -1);
		}

		public static PointyHexGrid<TCell> Parallelogram(int width, int height)
		{
			List<PointyHexPoint> shape = new List<PointyHexPoint>();
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					shape.Add(new PointyHexPoint(x, y));
				}
			}
			return new PointyHexGrid<TCell>(shape);
		}

		// All points within side-1 steps of the origin.
		public static PointyHexGrid<TCell> Hexagon(int side)
		{
			int r = side - 1;
			List<PointyHexPoint> shape = new List<PointyHexPoint>();
			for (int y = -r; y <= r; y++)
			{
				for (int x = -r; x <= r; x++)
				{
					if ((Math.Abs(x) + Math.Abs(y) + Math.Abs(x + y)) / 2 <= r)
					{
						shape.Add(new PointyHexPoint(x, y));
					}
				}
			}
			return new PointyHexGrid<TCell>(shape);
		}

		// Rows narrowing upwards: row y holds side - y cells.
		public static PointyHexGrid<TCell> UpTriangle(int side)
		{
			List<PointyHexPoint> shape = new List<PointyHexPoint>();
			for (int y = 0; y < side; y++)
			{
				for (int x = 0; x + y < side; x++)
				{
					shape.Add(new PointyHexPoint(x, y));
				}
			}
			return new PointyHexGrid<TCell>(shape);
		}

		// Rows widening upwards: row y holds y + 1 cells.
		public static PointyHexGrid<TCell> DownTriangle(int side)
		{
			List<PointyHexPoint> shape = new List<PointyHexPoint>();
			for (int y = 0; y < side; y++)
			{
				for (int x = side - 1 - y; x < side; x++)
				{
					shape.Add(new PointyHexPoint(x, y));
				}
			}
			return new PointyHexGrid<TCell>(shape);
		}

		// A side x side rhombus along the two upward directions (0, 1) and (-1, 1), standing on a point.
		public static PointyHexGrid<TCell> Diamond(int side)
		{
			List<PointyHexPoint> shape = new List<PointyHexPoint>();
			for (int i = 0; i < side; i++)
			{
				for (int j = 0; j < side; j++)
				{
					shape.Add(new PointyHexPoint(-j, i + j));
				}
			}
			return new PointyHexGrid<TCell>(shape);
		}

		public static PointyHexGrid<TCell> Single()
		{
			return new PointyHexGrid<TCell>(new PointyHexPoint[] { new PointyHexPoint(0, 0) });
		}
	}
}
