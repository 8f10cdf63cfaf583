/*
 * Builds a pointy hex tile grid in Unity. InitGrid picks the grid layout from the serialized shape
 * field and the inherited Dimensions or Size. CreateWindowedMap picks how points are placed in
 * world space from mapType and the cell prefab's dimensions. The TileGridBuilder base calls both
 * overrides and stores their results in Grid and Map. Custom values of either enum hand the work
 * to GetCustomGrid or GetCustomMap.
 */
using System;
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>
	///  A grid builder that creates pointy hex grids.
	/// </summary>
	[AddComponentMenu("Gamelogic/GridBuilders/Tile Grids/Pointy Hex")]
	public class PointyHexTileGridBuilder : TileGridBuilder<PointyHexPoint>
	{
		[Description("The map to use with your grid.")]
		[SerializeField]
		private MapType mapType;

		[Description("The shape that the grid will be built in.")]
		[SerializeField]
		private Shape shape = Shape.Hexagon;

		#region Public Properties

		public new PointyHexGrid<TileCell> Grid
		{
			// The cast throws InvalidCastException if the stored grid is not a
			// PointyHexGrid<TileCell>.
			get { return (PointyHexGrid<TileCell>) base.Grid; }
		}

		public new IMap3D<PointyHexPoint> Map
		{
			get { return base.Map; }
		}

		public Shape GridShape
		{
			get { return shape; }
			set { shape = value; }
		}

		#endregion

		#region Overridden Methods

		protected override void InitGrid()
		{
			var size = Dimensions;

			// Shapes from Rectangle to ThinRectangle take both dimensions, Hexagon to Diamond take
			// the single Size, and Single takes none.
			switch (shape)
			{
				case Shape.Rectangle:
					base.Grid = PointyHexGrid<TileCell>.Rectangle(size.X, size.Y);
					break;
				case Shape.Parallelogram:
					base.Grid = PointyHexGrid<TileCell>.Parallelogram(size.X, size.Y);
					break;
				case Shape.FatRectangle:
					base.Grid = PointyHexGrid<TileCell>.FatRectangle(size.X, size.Y);
					break;
				case Shape.ThinRectangle:
					base.Grid = PointyHexGrid<TileCell>.ThinRectangle(size.X, size.Y);
					break;
				case Shape.Hexagon:
					base.Grid = PointyHexGrid<TileCell>.Hexagon(Size);
					break;
				case Shape.UpTriangle:
					base.Grid = PointyHexGrid<TileCell>.UpTriangle(Size);
					break;
				case Shape.DownTriangle:
					base.Grid = PointyHexGrid<TileCell>.DownTriangle(Size);
					break;
				case Shape.Diamond:
					base.Grid = PointyHexGrid<TileCell>.Diamond(Size);
					break;
				case Shape.Single:
					base.Grid = PointyHexGrid<TileCell>.Single();
					break;
				case Shape.Custom:
					base.Grid = GetCustomGrid();
					break;
				default:
					// This is reached only for an integer outside the enum, such as a stale
					// serialized value.
					throw new ArgumentOutOfRangeException();
			}
		}

		protected override WindowedMap<PointyHexPoint> CreateWindowedMap()
		{
			WindowedMap<PointyHexPoint> map;

			switch (mapType)
			{
				case MapType.Hex:
					float dimX = CellPrefab.Dimensions.x;
					// Height is derived from width at a ratio of 80 to 69, so a 69-wide prefab
					// gives a cell 80 high. The prefab's own y dimension is ignored.
					float dimY = 1f * CellPrefab.Dimensions.x / 69.0f * 80.0f;

					var cellSize = new Vector2(dimX, dimY);

					// The spacing factor scales both axes before the map is windowed to
					// CenterRect.
					map = new PointyHexMap(cellSize*CellSpacingFactor).WithWindow(CenterRect);

					break;
				case MapType.Brick:
					dimX = CellPrefab.Dimensions.x;
					dimY = CellPrefab.Dimensions.y;

					cellSize = new Vector2(dimX, dimY);

					map = new PointyBrickMap(cellSize*CellSpacingFactor).WithWindow(CenterRect);

					break;
				case MapType.Custom:
					map = GetCustomMap();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			return map;
		}

		protected override Func<PointyHexPoint, int> GetColorFunc(int x0, int x1, int y1)
		{
			// The lambda captures the three bounds and passes each point's color choice to
			// GetColor.
			return point => point.GetColor(x0,x1,y1);
		}

		#endregion

		[Serializable]
		public enum MapType
		{
			Hex,
			Brick,
			Custom
		}

		[Serializable]
		public enum Shape
		{
			Rectangle,
			Parallelogram,
			FatRectangle,
			ThinRectangle,
			Hexagon,
			UpTriangle,
			DownTriangle,
			Diamond,
			Single,
			Custom
		}
	}
}
