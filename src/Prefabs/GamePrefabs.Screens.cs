/*
 * Builds the main, level list and quit window prefabs, then hands on to the X-ray and game screen
 * builders. It also builds the parts the scene uses everywhere: the points display, the tutorial
 * window and the sound system. Screen registers each screen in Screens by its id, while the other
 * prefabs are kept in public fields or on the screens that use them.
 */
using UnityEngine;

public static partial class GamePrefabs
{
	public static GameObject BoobiePointsPrefab;
	public static GameObject TutorialSystemPrefab;
	public static GameObject SoundSystemPrefab;

	/// <summary>
	/// The main, level list, X-ray and game screens with their windows.
	/// </summary>
	static void BuildScreens()
	{
		// This is not a screen: it is kept only on the main screen, as that screen's quit window
		// prefab.
		QuitWindow quit = Prefab.Create<QuitWindow>("QuitWindow");
		Label(quit.gameObject, "Question", Localization.Get("QuitQuestion"), 0, 60);
		Button(quit.m_QuitButton, quit, "OnQuitButton");
		// Quit sits on the left and cancel on the right, both 40 below the centre.
		Place(quit.m_QuitButton, -100, -40);
		Button(quit.m_CancelButton, quit, "OnCancelButton");
		Place(quit.m_CancelButton, 100, -40);

		MainScreen main = Screen<MainScreen>("MainScreen", ScreenSystem.ScreenId.Main);
		main.m_QuitWindowPrefab = quit.gameObject;
		Label(main.gameObject, "Title", Localization.Get("Title"), 0, 200);
		Button(main.gameObject, "PlayButton", main, "OnPlayButton", 0, 0);
		Button(main.gameObject, "CharacterButton", main, "OnCharacterButton", 0, -120);

		LevelsScreen levels = Screen<LevelsScreen>("LevelsScreen", ScreenSystem.ScreenId.Levels);
		Place(levels.m_LevelList.gameObject, 0, 40);
		Button(levels.gameObject, "BackButton", levels, "OnBackButton", -560, 300);

		BuildXRayScreen();
		BuildGameScreen();
	}

	/// <summary>
	/// A bar whose negative part slides from its left end onto the main bar as progress falls.
	/// </summary>
	static ProgressBar Bar(GameObject parent, string name, Color empty, Color full)
	{
		ProgressBar bar = Prefab.Child<ProgressBar>(parent, name);
		// This must run before the negative bar is placed, since it is what fills m_NegativeBar.
		Prefab.FillPlaceholders(bar);
		Place(bar.m_NegativeBar, -300, 0);
		bar.m_0_PercentColor = empty;
		bar.m_100_PercentColor = full;
		return bar;
	}

	/// <summary>
	/// The points display, the tutorial window and the music: parts of the opening scene.
	/// </summary>
	static void BuildSceneParts()
	{
		BoobiePoints points = Prefab.Create<BoobiePoints>("BoobiePoints");
		Place(points.gameObject, 540, 320);
		Button(points.gameObject, points, "OnButtonClicked");
		points.m_AmountLabel.gameObject.AddComponent<TweenHelper>();
		// The amount label fades in from transparent when the tween plays.
		Tween<TweenAlpha>(points.m_AmountLabel.gameObject, 0.5f, null, null).from = 0;
		// This runs before the scale tween's callback is wired, and it only disables tweeners.
		Quiet(points.gameObject);
		points.m_TweenScale.onFinished.Add(new EventDelegate(points, "OnTweenDone"));
		BoobiePointsPrefab = points.gameObject;

		TutorialSystem tutorial = Prefab.Create<TutorialSystem>("TutorialSystem");
		// With the text under the window, it hides and shows along with the window; passing false
		// keeps its local position.
		tutorial.m_Text.transform.SetParent(tutorial.m_Window.transform, false);
		tutorial.m_Window.AddComponent<UISprite>().spriteName = "tutorial_window";
		Button(tutorial.m_Window, "CloseTutorialButton", tutorial, "OnCloseButton", 0, -150);
		TutorialSystemPrefab = tutorial.gameObject;

		SoundSystemPrefab = Prefab.Create<SoundSystem>("SoundSystem").gameObject;
	}
}
