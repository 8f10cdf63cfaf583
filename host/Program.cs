// The start program: plays Unity's part over the stand-in engine. It builds the opening scene from
// the game's prefabs, runs 60 frames a second and reads player input, one command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 60f;

	/// <summary>
	/// The opening scene, in the order Unity would start it: PaymentSystem starts before BoobWorld.
	/// </summary>
	public static ScreenSystem BuildScene()
	{
		GamePrefabs.Build();
		new GameObject("Camera").AddComponent<Camera>();
		new GameObject("PaymentSystem").AddComponent<PaymentSystem>();
		AdSystem ads = new GameObject("AdSystem").AddComponent<AdSystem>();
		UnityEngine.Object.Instantiate(GamePrefabs.SoundSystemPrefab);

		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		root.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		ScreenSystem screens = root.AddComponent<ScreenSystem>();
		screens.m_ScreenPrefabs = GamePrefabs.Screens;
		screens.m_AdSystem = ads;
		AddToRoot(root, GamePrefabs.TutorialSystemPrefab);
		AddToRoot(root, GamePrefabs.BoobiePointsPrefab).GetComponent<BoobiePoints>().m_ScreenSystem = screens;

		new GameObject("BoobWorld").AddComponent<BoobWorld>();
		new GameObject("EasyTouch").AddComponent<EasyTouch>();
		return screens;
	}

	static GameObject AddToRoot(GameObject root, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.transform.SetParent(root.transform, false);
		return go;
	}

	/// <summary>
	/// The text stand-in for the renderer: the current screen, then every visible label and sprite
	/// under the interface root with its screen position.
	/// </summary>
	public static string Look(ScreenSystem screens)
	{
		GameObject current = screens.GetCurrentScreen();
		string text = "screen " + (current != null ? current.GetComponent<BoobResuceScreen>().m_ScreenId.ToString() : "none") + "\n";
		foreach (UIWidget widget in screens.GetComponentsInChildren<UIWidget>())
		{
			Vector3 p = widget.transform.position;
			string where = string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", p.x, p.y);
			if (!widget.enabled || widget.alpha <= 0)
				continue;
			if (widget is UILabel label && label.text != "")
				text += "label " + widget.name + " \"" + label.text.Replace("\n", "\\n") + "\" " + where + "\n";
			else if (widget is UISprite sprite && sprite.spriteName != "")
				text += "sprite " + widget.name + " " + sprite.spriteName + " " + where + "\n";
			else if (widget is UITexture)
				text += "texture " + widget.name + " " + widget.width + "x" + widget.height + " " + where + "\n";
		}
		return text;
	}

	static void Frames(float seconds)
	{
		int count = Math.Max(1, (int)Math.Round(seconds / FrameTime));
		for (int i = 0; i < count && !Application.quitRequested; i++)
			Engine.Frame(FrameTime);
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Runs one command; each takes at least one frame, so the game sees the input.
	/// </summary>
	static void Run(ScreenSystem screens, string[] words)
	{
		switch (words[0])
		{
			case "wait":
				Frames(Number(words[1]));
				return;
			case "down":
			case "move":
				Input.SetMousePosition(Number(words[1]), Number(words[2]));
				if (words[0] == "down")
					Input.SetMouseButton(true);
				break;
			case "up":
				Input.SetMouseButton(false);
				break;
			case "click":
				UICamera.Notify(Engine.FindActive(words[1], words.Length > 2 ? int.Parse(words[2]) - 1 : 0), "OnClick", null);
				break;
			case "key":
				Input.PressKey(words[1] == "escape" ? KeyCode.Escape : KeyCode.None);
				break;
			case "play":
				BoobRescueChapter chapter = BoobWorld.m_instance.GetChapter(int.Parse(words[1]) - 1);
				BoobRescueLevel level = chapter.GetComponentsInChildren<BoobRescueLevel>().First(l => l.m_Index == int.Parse(words[2]));
				screens.GetCurrentScreen().GetComponent<LevelsScreen>().PlayLevel(level);
				break;
			case "seed":
				UnityEngine.Random.InitState(int.Parse(words[1]));
				return;
			case "look":
				Console.Write(Look(screens));
				return;
			default:
				Console.Error.WriteLine("unknown command: " + words[0]);
				return;
		}
		Frames(FrameTime);
	}

	public static int Main(string[] args)
	{
		Engine.CatchExceptions = true;
		ScreenSystem screens = BuildScene();
		Frames(FrameTime);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				Run(screens, words);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(line + ": " + e.Message);
			}
		}
		return 0;
	}
}
