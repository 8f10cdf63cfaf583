// Stand-in for the Gamelogic Grids library: the component that builds a grid of tile cells on Start.
using System;
using UnityEngine;

namespace Gamelogic.Grids
{
	[Serializable]
	public struct GridDimensions
	{
		public int X;
		public int Y;

		public GridDimensions(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	// Put one of these beside a builder to supply a grid of your own (the builder's Custom shape).
	public abstract class CustomGridBuilder : MonoBehaviour
	{
		public abstract IGrid<TCell, TPoint> MakeGrid<TCell, TPoint>();
	}

	// Put one of these beside a builder to supply a map of your own (the builder's Custom map).
	public abstract class CustomMapBuilder : MonoBehaviour
	{
		public abstract WindowedMap<TPoint> MakeMap<TPoint>();
	}

	public abstract class TileGridBuilder<TPoint> : MonoBehaviour
	{
		private static readonly Color[] Palette =
		{
			Color.white, Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, Color.gray
		};

		public GridDimensions Dimensions = new GridDimensions(5, 5);
		public int Size = 3;
		public TileCell CellPrefab;
		public float CellSpacingFactor = 1f;
		public Rect CenterRect;
		// Colouring period along X, shift per row and row bands; (3, 2, 1) keeps neighbours apart.
		public int ColorX0 = 3;
		public int ColorX1 = 2;
		public int ColorY1 = 1;

		public IGrid<TileCell, TPoint> Grid { get; set; }
		public IMap3D<TPoint> Map { get; set; }

		protected abstract void InitGrid();
		protected abstract WindowedMap<TPoint> CreateWindowedMap();
		protected abstract Func<TPoint, int> GetColorFunc(int x0, int x1, int y1);

		public void Start()
		{
			InitGrid();
			Map = CreateWindowedMap();
			Func<TPoint, int> colorOf = GetColorFunc(ColorX0, ColorX1, ColorY1);
			foreach (TPoint point in Grid)
			{
				GameObject cellObject = Instantiate(CellPrefab.gameObject);
				cellObject.name = point.ToString();
				cellObject.transform.parent = transform;
				cellObject.transform.localPosition = Map[point];
				TileCell cell = cellObject.GetComponent<TileCell>();
				int index = colorOf(point) % Palette.Length;
				cell.Color = Palette[index < 0 ? index + Palette.Length : index];
				Grid[point] = cell;
			}
		}

		protected IGrid<TileCell, TPoint> GetCustomGrid()
		{
			return GetComponent<CustomGridBuilder>().MakeGrid<TileCell, TPoint>();
		}

		protected WindowedMap<TPoint> GetCustomMap()
		{
			return GetComponent<CustomMapBuilder>().MakeMap<TPoint>();
		}
	}
}
