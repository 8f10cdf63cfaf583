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
	/// A new start of the program over the profile saved so far.
	/// </summary>
	protected void Restart()
	{
		Engine.Reset();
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

	/// <summary>
	/// A path of plain tumour cells of one colour, each touching the one before, or null.
	/// </summary>
	protected static List<TumorCell> FindChain(int length)
	{
		Dictionary<FlatHexPoint, TumorCell> board = Board();
		foreach (TumorCell start in board.Values)
		{
			List<TumorCell> chain = Extend(board, new List<TumorCell> { start }, length);
			if (chain != null)
				return chain;
		}
		return null;
	}

	static bool Plain(TumorCell cell)
	{
		return cell.IsTumor && !cell.IsIced() && !cell.IsBomb() && !cell.IsDiamond() && !cell.IsMultiplier2X();
	}

	static List<TumorCell> Extend(Dictionary<FlatHexPoint, TumorCell> board, List<TumorCell> chain, int length)
	{
		TumorCell last = chain[chain.Count - 1];
		if (!Plain(last) || last.ColorIndex != chain[0].ColorIndex)
			return null;
		if (chain.Count == length)
			return chain;
		foreach (TumorCell next in board.Values)
		{
			if (!chain.Contains(next) && Point(next).DistanceFrom(Point(last)) == 1)
			{
				List<TumorCell> found = Extend(board, new List<TumorCell>(chain) { next }, length);
				if (found != null)
					return found;
			}
		}
		return null;
	}

	protected static Vector3[] Positions(IEnumerable<TumorCell> cells)
	{
		return cells.Select(c => c.transform.position).ToArray();
	}

	protected static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}
}
