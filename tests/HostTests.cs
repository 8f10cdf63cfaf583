/*
 * Runs the program's console entry point on a script of commands given as standard input and
 * captures what it writes to standard output. This tests the text interface the way a user types
 * it. Each test gets its own profile folder and a fresh player, and both are torn down afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests : IDisposable
{
	readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));

	public HostTests()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", m_DataPath);
		Engine.Reset();
		new BoobRescuePlayer();
	}

	public void Dispose()
	{
		// CatchExceptions is cleared on teardown so the next test does not inherit it.
		Engine.CatchExceptions = false;
		Engine.Reset();
		if (Directory.Exists(m_DataPath))
			Directory.Delete(m_DataPath, true);
	}

	static string Run(string commands)
	{
		// The console streams are swapped for the run and restored in finally, so a failing Main
		// cannot leave later tests bound to these strings.
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		StringWriter written = new StringWriter();
		Console.SetIn(new StringReader(commands));
		Console.SetOut(written);
		try
		{
			Program.Main(new string[0]);
		}
		finally
		{
			Console.SetIn(input);
			Console.SetOut(output);
		}
		return written.ToString();
	}

	[Fact]
	public void CommandsPlayTheGameAndLookShowsEachScreen()
	{
		string shown = Run("look\nclick PlayButton\nlook\nplay 1 1\nwait 2.5\nlook\n");

		// Splitting on "screen " leaves the text before the first look in element 0, so the checks
		// start at element 1.
		string[] screens = shown.Split("screen ");
		Assert.StartsWith("Main", screens[1]);
		Assert.Contains("label Title \"Main Menu\" (640, 560)", screens[1]);
		Assert.StartsWith("Levels", screens[2]);
		Assert.StartsWith("XRay", screens[3]);
		Assert.Contains("CloseTutorialButton", screens[3]);
	}

	[Fact]
	public void QuittingThroughTheQuitWindowEndsTheProgram()
	{
		// Escape opens the quit window and its quit button ends the program, so the look after it
		// prints nothing.
		string shown = Run("key escape\nclick m_QuitButton\nlook\n");

		Assert.True(Application.quitRequested);
		Assert.Equal("", shown);
	}
}
