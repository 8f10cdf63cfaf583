// Stand-in for the Gamelogic Grids library: the flat and pointy hex point types and the point list.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
	// Axial coordinates of a flat-topped hex grid; the six neighbours are the directions below.
	public struct FlatHexPoint : IEquatable<FlatHexPoint>
	{
		public static readonly FlatHexPoint North = new FlatHexPoint(0, 1);
		public static readonly FlatHexPoint NorthEast = new FlatHexPoint(1, 0);
		public static readonly FlatHexPoint SouthEast = new FlatHexPoint(1, -1);
		public static readonly FlatHexPoint South = new FlatHexPoint(0, -1);
		public static readonly FlatHexPoint SouthWest = new FlatHexPoint(-1, 0);
		public static readonly FlatHexPoint NorthWest = new FlatHexPoint(-1, 1);

		private readonly int x;
		private readonly int y;

		public FlatHexPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X { get { return x; } }
		public int Y { get { return y; } }

		public int DistanceFrom(FlatHexPoint other)
		{
			int dx = x - other.x;
			int dy = y - other.y;
			return (Math.Abs(dx) + Math.Abs(dy) + Math.Abs(dx + dy)) / 2;
		}

		public static FlatHexPoint operator +(FlatHexPoint a, FlatHexPoint b)
		{
			return new FlatHexPoint(a.x + b.x, a.y + b.y);
		}

		public static bool operator ==(FlatHexPoint a, FlatHexPoint b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(FlatHexPoint a, FlatHexPoint b)
		{
			return !(a == b);
		}

		public bool Equals(FlatHexPoint other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is FlatHexPoint && this == (FlatHexPoint)obj;
		}

		public override int GetHashCode()
		{
			return x * 397 ^ y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	// Axial coordinates of a pointy-topped hex grid; neighbours are (±1, 0), (0, ±1), (-1, 1) and (1, -1).
	public struct PointyHexPoint : IEquatable<PointyHexPoint>
	{
		private readonly int x;
		private readonly int y;

		public PointyHexPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X { get { return x; } }
		public int Y { get { return y; } }

		// Colour index repeating every x0 steps along X, shifted by x1 per row, with y1 row bands.
		// (3, 2, 1) gives a three-colouring where no two neighbours share a colour.
		public int GetColor(int x0, int x1, int y1)
		{
			return Mod(x + x1 * y, x0) + x0 * Mod(y, y1);
		}

		private static int Mod(int a, int n)
		{
			int m = a % n;
			return m < 0 ? m + n : m;
		}

		public static bool operator ==(PointyHexPoint a, PointyHexPoint b)
		{
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(PointyHexPoint a, PointyHexPoint b)
		{
			return !(a == b);
		}

		public bool Equals(PointyHexPoint other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is PointyHexPoint && this == (PointyHexPoint)obj;
		}

		public override int GetHashCode()
		{
			return x * 397 ^ y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	public class PointList<TPoint> : IEnumerable<TPoint>
	{
		private readonly List<TPoint> points = new List<TPoint>();

		public int Count { get { return points.Count; } }

		public TPoint this[int index]
		{
			get { return points[index]; }
			set { points[index] = value; }
		}

		public void Add(TPoint point)
		{
			points.Add(point);
		}

		public void Insert(int index, TPoint point)
		{
			points.Insert(index, point);
		}

		public void RemoveAt(int index)
		{
			points.RemoveAt(index);
		}

		public bool Contains(TPoint point)
		{
			return points.Contains(point);
		}

		public void Clear()
		{
			points.Clear();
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
}
