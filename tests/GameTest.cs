// Drives the stand-in engine frame by frame with the test's own input, through the game's own
// scene, screens and prefabs. Each test starts from a reset engine, a new player and an empty
// profile folder; tests share the engine's static state, so none run in parallel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected ScreenSystem Screens;
	readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_DataPath);
		Restart();
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(m_DataPath))
			Directory.Delete(m_DataPath, true);
	}

	/// <summary>
	/// A new start of the program over the profile saved so far; what must be set before the start
	/// (the engine's reset clears it) is set by the given action.
	/// </summary>
	protected void Restart(Action beforeStart = null)
	{
		Engine.Reset();
		if (beforeStart != null)
			beforeStart();
		new BoobRescuePlayer();
		Screens = Program.BuildScene();
		Frames(0.1f);
	}

	protected static BoobRescuePlayer Player { get { return BoobRescuePlayer.GetPlayer(); } }
	protected static BoobWorld World { get { return BoobWorld.m_instance; } }

	protected static void Frames(float seconds)
	{
		for (float t = 0; t < seconds; t += Program.FrameTime)
			Engine.Frame(Program.FrameTime);
	}

	protected T Current<T>() where T : BoobResuceScreen
	{
		return Screens.GetCurrentScreen().GetComponent<T>();
	}

	protected static BoobRescueLevel Level(int chapter, int level)
	{
		return World.GetChapter(chapter - 1).GetComponentsInChildren<BoobRescueLevel>().First(l => l.m_Index == level);
	}

	/// <summary>
	/// A tap on the named active object, as the interface delivers it.
	/// </summary>
	protected static void Click(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object named " + name);
		Click(go);
	}

	protected static void Click(GameObject go)
	{
		UICamera.Notify(go, "OnClick", null);
		Frames(Program.FrameTime);
	}

	protected static void Press(Vector3 at)
	{
		Input.SetMousePosition(at.x, at.y);
		Input.SetMouseButton(true);
		Engine.Frame(Program.FrameTime);
	}

	protected static void Release()
	{
		Input.SetMouseButton(false);
		Engine.Frame(Program.FrameTime);
	}

	/// <summary>
	/// Presses at the first point, moves through the rest a frame each, and lets go.
	/// </summary>
	protected static void Drag(params Vector3[] points)
	{
		Press(points[0]);
		foreach (Vector3 p in points.Skip(1))
		{
			Input.SetMousePosition(p.x, p.y);
			Engine.Frame(Program.FrameTime);
		}
		Release();
	}

	protected static void Tap(Vector3 at)
	{
		Press(at);
		Release();
	}

	protected static void CloseTutorialIfShown()
	{
		if (GameObject.Find("CloseTutorialButton") != null)
			Click("CloseTutorialButton");
	}

	/// <summary>
	/// Opens the chain puzzle of a level through the screen system and waits for the board.
	/// </summary>
	protected void StartRound(BoobRescueLevel level)
	{
		Screens.SwitchToScreen(ScreenSystem.ScreenId.Game, level);
		Frames(1f);
		CloseTutorialIfShown();
		Frames(1f);
	}

	protected static Dictionary<FlatHexPoint, TumorCell> Board()
	{
		return TumorGridBehaviour.instance.GetComponentsInChildren<TumorCell>().ToDictionary(c => Point(c), c => c);
	}

	protected static FlatHexPoint Point(TumorCell cell)
	{
		int[] xy = cell.name.Trim('(', ')').Split(',').Select(s => int.Parse(s.Trim())).ToArray();
		return new FlatHexPoint(xy[0], xy[1]);
	}

	protected static int Dist(TumorCell a, TumorCell b)
	{
		return Point(a).DistanceFrom(Point(b));
	}

	protected static bool Plain(TumorCell c)
	{
		return c.IsTumor && !c.IsIced() && !c.IsBomb() && !c.IsDiamond() && !c.IsMultiplier2X();
	}

	/// <summary>
	/// A path of n tumour cells of one colour that all pass ok, each touching the one before.
	/// </summary>
	protected static List<TumorCell> Chain(int n, Func<TumorCell, bool> ok, List<TumorCell> c = null)
	{
		if (c != null && c.Count == n)
			return c;
		foreach (TumorCell x in Board().Values.Where(x => x.IsTumor && ok(x) && (c == null || (!c.Contains(x) && x.ColorIndex == c[0].ColorIndex && Dist(x, c[c.Count - 1]) == 1))))
		{
			List<TumorCell> r = Chain(n, ok, new List<TumorCell>(c ?? new List<TumorCell>()) { x });
			if (r != null)
				return r;
		}
		return null;
	}

	protected static ShapeDefinition Shape()
	{
		return TumorGridBehaviour.instance.GetComponentInChildren<ShapeSpawner>().GetCurrentShape();
	}

	/// <summary>
	/// The shown shape placed on plain cells of one colour, in an order that can be dragged.
	/// </summary>
	protected static List<TumorCell> ShapeChain()
	{
		if (Shape() == null)
			return null;
		Vector2[] def = ShapeDefinitions.GetShapeDefinition(Shape().m_Shape);
		Dictionary<FlatHexPoint, TumorCell> b = Board();
		foreach (FlatHexPoint p in b.Keys)
		{
			List<TumorCell> cells = def.Select(v => new FlatHexPoint(p.X + (int)(v.x - def[0].x), p.Y + (int)(v.y - def[0].y))).Where(b.ContainsKey).Select(q => b[q]).ToList();
			List<TumorCell> r = cells.Count == def.Length ? Chain(def.Length, x => cells.Contains(x) && Plain(x)) : null;
			if (r != null)
				return r;
		}
		return null;
	}

	protected static Vector3[] Positions(IEnumerable<TumorCell> cells)
	{
		return cells.Select(c => c.transform.position).ToArray();
	}

	/// <summary>
	/// The named child of the named active object.
	/// </summary>
	protected static GameObject Part(string parent, string part)
	{
		return GameObject.Find(parent).transform.Cast<Transform>().First(t => t.name == part).gameObject;
	}

	protected static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}
}
