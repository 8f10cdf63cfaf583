// The effect scripts, the viewport camera and the pointy hex grid builder, each in a small
// scene of its own on the stand-in engine, driven through its own Unity messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;
using Shape = Gamelogic.Grids.PointyHexTileGridBuilder.Shape;
using MapType = Gamelogic.Grids.PointyHexTileGridBuilder.MapType;

public class EffectTests : IDisposable
{
	public EffectTests()
	{
		// Each test starts and ends on a reset engine, so objects from one test cannot reach the
		// next.
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	/// <summary>
	/// Advances n frames of 0.1 s each; Tenths(5) is half a second of engine time.
	/// </summary>
	static void Tenths(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.Frame(0.1f);
	}

	static ParticleSystem System(string name, GameObject parent)
	{
		ParticleSystem ps = new GameObject(name).AddComponent<ParticleSystem>();
		// The new system is parented only when a parent is given.
		if (parent != null)
			ps.transform.parent = parent.transform;
		return ps;
	}

	[Fact]
	public void ShurikenEffectGoesOnceItsSystemsAreDead()
	{
		ParticleSystem fx = System("fx", null);
		ParticleSystem spark = System("spark", fx.gameObject);
		// The looping child keeps the parent effect alive past any duration.
		spark.loop = true;
		fx.gameObject.AddComponent<CFX_AutoDestructShuriken>();
		ParticleSystem once = System("once", null);
		once.duration = 0.6f;
		once.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		// Two seconds pass, well past the 0.6 s duration.
		Tenths(20);
		Assert.True(fx.gameObject != null, "a living child system keeps the effect");
		Assert.True(once.gameObject != null && !once.gameObject.activeSelf, "OnlyDeactivate only deactivates");
		spark.Stop();
		Tenths(4);
		Assert.True(fx.gameObject != null, "checked only every half second");
		Tenths(1);
		Assert.True(fx.gameObject == null);
		// Reactivated, the effect deactivates itself again within half a second.
		once.gameObject.SetActive(true);
		Tenths(5);
		Assert.False(once.gameObject.activeSelf);
	}

	[Fact]
	public void PopupGoesWhenItsLastChildIsGone()
	{
		GameObject popup = new GameObject("popup");
		GameObject text = new GameObject("text");
		text.transform.parent = popup.transform;
		popup.AddComponent<CFX_AutodestructWhenNoChildren>();
		Tenths(3);
		Assert.True(popup != null);
		// Destroy takes effect at the end of the frame, so the popup sees the child gone only on a
		// later frame.
		GameObject.Destroy(text);
		Tenths(2);
		Assert.True(popup == null);
	}

	[Fact]
	public void ThreadFixHoldsEmissionForAFrameThenRestartsEverySystem()
	{
		GameObject fx = new GameObject("fx");
		ParticleSystem[] systems = { System("a", fx), System("b", fx) };
		fx.AddComponent<CFX_ShurikenThreadFix>();
		// After 1.5 s both systems are dead.
		Tenths(15);
		Assert.All(systems, ps => Assert.False(ps.IsAlive(false)));
		fx.SetActive(false);
		// Switching the object off and on must turn emission off on every system within the same
		// call.
		fx.SetActive(true);
		Assert.All(systems, ps => Assert.False(ps.enableEmission));
		// One frame later emission is back on and each system is alive again, so emission is held
		// for one frame.
		Tenths(1);
		Assert.All(systems, ps => Assert.True(ps.enableEmission && ps.IsAlive(false)));
	}

	[Fact]
	public void ViewportFollowsItsCorners()
	{
		// On a 1000 by 500 screen, corners (100, 400) and (300, 100) give x 100/1000 = 0.1, y
		// 100/500 = 0.2, width 200/1000 = 0.2 and height 300/500 = 0.6.
		Screen.SetResolution(1000, 500, false);
		UIViewport view = new GameObject("viewport").AddComponent<UIViewport>();
		view.topLeft = new GameObject("tl").transform;
		view.topLeft.position = new Vector3(100, 400, 0);
		view.bottomRight = new GameObject("br").transform;
		view.bottomRight.position = new Vector3(300, 100, 0);
		view.fullSize = 2f;
		Tenths(1);
		Camera cam = view.GetComponent<Camera>();
		Assert.Equal(new Rect(0.1f, 0.2f, 0.2f, 0.6f), cam.rect);
		// The orthographic size is fullSize times the height fraction: 2 × 0.6 = 1.2.
		Assert.Equal(1.2f, cam.orthographicSize, 4);
		// Moving this corner to (600, 0) gives x 0.1, y 0, width 0.5 and height 400/500 = 0.8, so
		// the size becomes 2 × 0.8 = 1.6.
		view.bottomRight.position = new Vector3(600, 0, 0);
		Tenths(1);
		Assert.Equal(new Rect(0.1f, 0f, 0.5f, 0.8f), cam.rect);
		Assert.Equal(1.6f, cam.orthographicSize, 4);
	}

	/// <summary>
	/// Grid for the Custom shape, which the shape test expects to be a two by one rectangle.
	/// </summary>
	class TwoCells : CustomGridBuilder
	{
		public override IGrid<TCell, TPoint> MakeGrid<TCell, TPoint>()
		{
			// The cast through object lets the concrete grid be returned as the generic interface
			// that the override must return.
			return (IGrid<TCell, TPoint>)(object)PointyHexGrid<TCell>.Rectangle(2, 1);
		}
	}

	/// <summary>
	/// Map for the Custom map type: each step in X or Y moves ten units, so (2, -1) lands at (20,
	/// -10).
	/// </summary>
	class TenApart : CustomMapBuilder
	{
		public override WindowedMap<TPoint> MakeMap<TPoint>()
		{
			return new WindowedMap<TPoint>(p => { PointyHexPoint h = (PointyHexPoint)(object)p; return new Vector2(10 * h.X, 10 * h.Y); }, new Rect());
		}
	}

	/// <summary>
	/// A builder prefab set up as the inspector would, instantiated and started.
	/// </summary>
	static PointyHexTileGridBuilder Build(Shape shape, MapType map, Vector2 cellSize)
	{
		TileCell cell = Prefab.Create("Cell").AddComponent<TileCell>();
		cell.Dimensions = cellSize;
		PointyHexTileGridBuilder asset = Prefab.Create("Grid").AddComponent<PointyHexTileGridBuilder>();
		asset.CellPrefab = cell;
		asset.GridShape = shape;
		// The map type field is private and is set by reflection, so renaming it breaks this line
		// at run time.
		typeof(PointyHexTileGridBuilder).GetField("mapType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(asset, map);
		// Both custom builders sit on the asset so that the Custom shape and Custom map cases can
		// find them.
		asset.gameObject.AddComponent<TwoCells>();
		asset.gameObject.AddComponent<TenApart>();
		PointyHexTileGridBuilder grid = UnityEngine.Object.Instantiate(asset);
		// The grid is built during the frame that follows the instantiation.
		Tenths(1);
		return grid;
	}

	static Vector3 At(PointyHexTileGridBuilder grid, int x, int y)
	{
		return grid.Grid[new PointyHexPoint(x, y)].transform.localPosition;
	}

	[Fact]
	public void BuilderGivesTheChosenShape()
	{
		// Expected points and cell counts for each shape; a radius 3 hexagon, for example, has 1 +
		// 6 + 12 = 19 cells.
		var expected = new (Shape, IEnumerable<PointyHexPoint>, int)[]
		{
			(Shape.Rectangle, PointyHexGrid<TileCell>.Rectangle(5, 5), 25),
			(Shape.Parallelogram, PointyHexGrid<TileCell>.Parallelogram(5, 5), 25),
			(Shape.FatRectangle, PointyHexGrid<TileCell>.FatRectangle(5, 5), 27),
			(Shape.ThinRectangle, PointyHexGrid<TileCell>.ThinRectangle(5, 5), 23),
			(Shape.Hexagon, PointyHexGrid<TileCell>.Hexagon(3), 19),
			(Shape.UpTriangle, PointyHexGrid<TileCell>.UpTriangle(3), 6),
			(Shape.DownTriangle, PointyHexGrid<TileCell>.DownTriangle(3), 6),
			(Shape.Diamond, PointyHexGrid<TileCell>.Diamond(3), 9),
			(Shape.Single, PointyHexGrid<TileCell>.Single(), 1),
			(Shape.Custom, PointyHexGrid<TileCell>.Rectangle(2, 1), 2),
		};
		foreach ((Shape shape, IEnumerable<PointyHexPoint> points, int count) in expected)
		{
			PointyHexTileGridBuilder grid = Build(shape, MapType.Hex, new Vector2(69, 80));
			// Cells are matched by sorted name, which relies on each cell being named by its
			// point's string.
			string[] cells = grid.GetComponentsInChildren<TileCell>().Select(c => c.name).OrderBy(n => n).ToArray();
			Assert.Equal(count, cells.Length);
			Assert.Equal(points.Select(p => p.ToString()).OrderBy(n => n), cells);
		}
		// An undefined shape value must throw.
		Assert.Throws<ArgumentOutOfRangeException>(() => Build((Shape)42, MapType.Hex, new Vector2(69, 80)));
	}

	[Fact]
	public void BuilderPlacesCellsOnTheChosenMapColouredApart()
	{
		PointyHexTileGridBuilder hex = Build(Shape.Hexagon, MapType.Hex, new Vector2(138, 100));
		// On the hex map a cell width of 138 puts (1, 0) a full width across and (0, 1) half a
		// width across, at 69.
		Assert.Equal(new Vector3(138, 0, 0), At(hex, 1, 0));
		Assert.Equal(new Vector3(69, 120, 0), At(hex, 0, 1));
		PointyHexTileGridBuilder brick = Build(Shape.Hexagon, MapType.Brick, new Vector2(138, 100));
		// The brick map steps rows by the cell height of 100, where the hex map steps them by 120.
		Assert.Equal(new Vector3(69, 100, 0), At(brick, 0, 1));
		Assert.Equal(new Vector3(-69, -100, 0), At(brick, -1, -1));
		PointyHexTileGridBuilder custom = Build(Shape.Hexagon, MapType.Custom, new Vector2(138, 100));
		Assert.Equal(new Vector3(20, -10, 0), At(custom, 2, -1));
		// Three of the six side directions are enough, because the other three are the same pairs
		// seen from the neighbour.
		PointyHexPoint[] sides = { new PointyHexPoint(1, 0), new PointyHexPoint(0, 1), new PointyHexPoint(-1, 1) };
		foreach (PointyHexPoint p in hex.Grid)
			foreach (PointyHexPoint d in sides)
			{
				PointyHexPoint n = new PointyHexPoint(p.X + d.X, p.Y + d.Y);
				if (!hex.Grid.IsOutside(n))
					Assert.NotEqual(hex.Grid[p].Color, hex.Grid[n].Color);
			}
		// Adjacent cells never share a colour, and exactly three colours are used over the
		// hexagon.
		Assert.Equal(3, hex.Grid.Select(p => hex.Grid[p].Color).Distinct().Count());
	}
}
