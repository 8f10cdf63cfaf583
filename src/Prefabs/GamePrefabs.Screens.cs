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
		QuitWindow quit = Prefab.Create<QuitWindow>("QuitWindow");
		Label(quit.gameObject, "Question", Localization.Get("QuitQuestion"), 0, 60);
		Button(quit.m_QuitButton, quit, "OnQuitButton");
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

	static void BuildXRayScreen()
	{
		ScratchEndWindow end = Prefab.Create<ScratchEndWindow>("ScratchEndWindow");
		Place(end.m_GameStatusLabel.gameObject, 0, 120);
		Place(end.m_TimerVal.gameObject, 0, 60);
		Place(end.m_BonusContainer, 0, 0);
		end.m_BonusContainer.AddComponent<UILabel>().text = Localization.Get("Bonus");
		end.m_BonusLabel.transform.SetParent(end.m_BonusContainer.transform, false);
		Place(end.m_BonusLabel.gameObject, 120, 0);
		end.m_ParticleSparkle.AddComponent<ParticleSystem>();
		end.m_NoBonusColor = Color.gray;
		Button(end.m_OkButton, end, "OnOkButtonPressed");
		Place(end.m_OkButton, 0, -120);

		XRayScreen xray = Screen<XRayScreen>("XRayScreen", ScreenSystem.ScreenId.XRay);
		xray.m_ScratchEndWindowPrefab = end.gameObject;
		Place(xray.m_TimerLabel.gameObject, -500, 300);
		Place(xray.m_TumorCountLabel.gameObject, 500, 300);
		Place(xray.m_TapBar, 0, -330);
		xray.m_TapProgressBar = Bar(xray.m_TapBar, "TapProgressBar", Color.white, Color.red);

		// The puzzle's origin is the bottom centre of its 800 x 600 cover; tumours are placed in
		// the area's 600 x 400 from its corner, away from the cover's edges.
		ScratchPuzzle puzzle = Prefab.Child<ScratchPuzzle>(xray.gameObject, "ScratchPuzzle");
		xray.m_ScratchPuzzle = puzzle;
		Place(puzzle.gameObject, 0, -300);
		Prefab.FillPlaceholders(puzzle);
		puzzle.m_Texture.width = 800;
		puzzle.m_Texture.height = 600;
		Place(puzzle.m_Texture.gameObject, 0, 300);
		puzzle.m_TextureToUse = new Texture2D(400, 300);
		puzzle.m_TumorArea.width = 600;
		puzzle.m_TumorArea.height = 400;
		Place(puzzle.m_TumorArea.gameObject, -300, 100);
		puzzle.m_TumorPrefab = s_ScratchTumor;
		puzzle.gameObject.AddComponent<TweenHelper>();
		Tween<TweenScale>(puzzle.gameObject, 2f, puzzle, "IntroTweenDone");

		ScratchPuzzleLevelGoals goals = Prefab.Child<ScratchPuzzleLevelGoals>(xray.gameObject, "Goals");
		Place(goals.gameObject, 0, 250);
		goals.Tumors = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			goals.Tumors[i] = Sprite(goals.gameObject, "GoalTumor" + (i + 1), "goal_tumor", -150 + 100 * i, 0).gameObject;
		}
		goals.ScratchTime = Label(goals.gameObject, "ScratchTime", "0:25", 0, -60);
		Quiet(xray.gameObject);
	}

	static void BuildGameScreen()
	{
		GameEndWindow results = Prefab.Create<GameEndWindow>("GameEndWindow");
		Place(results.m_GameWonLabel.gameObject, 0, 200);
		results.m_GameWonLabel.text = Localization.Get("LevelComplete");
		Place(results.m_GameOverLabel.gameObject, 0, 200);
		results.m_GameOverLabel.text = Localization.Get("GameOver");
		Place(results.m_ScoreLabel.gameObject, 0, 130);
		results.m_ScoreLabel.gameObject.AddComponent<TweenHelper>();
		Tween<TweenScale>(results.m_ScoreLabel.gameObject, 0.3f, null, null);
		UISprite[] stars = { results.m_Star1, results.m_Star2, results.m_Star3 };
		GameObject[] animStars = { results.m_AnimStar1, results.m_AnimStar2, results.m_AnimStar3 };
		for (int i = 0; i < 3; i++)
		{
			stars[i].spriteName = "star";
			Place(stars[i].gameObject, -100 + 100 * i, 50);
			animStars[i].AddComponent<UISprite>().spriteName = "star_flying";
			Place(animStars[i], -100 + 100 * i, 50);
		}
		Place(results.m_BoobiePointsContainer, 0, -40);
		results.m_BoobiePointsContainer.AddComponent<UILabel>().text = Localization.Get("BoobiePoints");
		results.m_BoobiePointsValue.transform.SetParent(results.m_BoobiePointsContainer.transform, false);
		Place(results.m_BoobiePointsValue.gameObject, 160, 0);
		results.m_BoobiePointsValue.gameObject.AddComponent<TweenHelper>();
		Tween<TweenScale>(results.m_BoobiePointsValue.gameObject, 0.2f, null, null);
		Place(results.m_BonusBoobiePoints.gameObject, 0, -100);
		Button(results.m_OkButton.gameObject, results, "OnClick");
		Place(results.m_OkButton.gameObject, 0, -220);
		Quiet(results.gameObject);
		// The flying stars and the bonus play as soon as they are shown.
		for (int i = 0; i < 3; i++)
		{
			Tween<TweenScale>(animStars[i], 0.4f, results, "StarTweenDone").enabled = true;
		}
		Tween<TweenScale>(results.m_BonusBoobiePoints.gameObject, 0.6f, results, "BonusTweenDone").enabled = true;

		BoostAnnouncement announcement = Prefab.Create<BoostAnnouncement>("BoostAnnouncement");
		announcement.m_MainText.text = Localization.Get("BoostActivated");
		Place(announcement.gameObject, 0, 150);
		Quiet(announcement.gameObject);
		announcement.m_ScaleTween.duration = 1.5f;
		announcement.m_ScaleTween.onFinished.Add(new EventDelegate(announcement, "ScaleTweenDone"));

		GameScreen game = Screen<GameScreen>("GameScreen", ScreenSystem.ScreenId.Game);
		game.m_GameEndWindowPrefab = results.gameObject;
		game.m_BoostAnnouncementPrefab = announcement.gameObject;

		// The HUD comes first so its bars start before the grid sets them.
		game.m_GameHUD = Prefab.Child<GameHUD>(game.gameObject, "GameHUD");
		Prefab.FillPlaceholders(game.m_GameHUD);
		game.m_GameHUD.m_HealthBar = Bar(game.m_GameHUD.gameObject, "HealthBar", Color.red, Color.green);
		Place(game.m_GameHUD.m_HealthBar.gameObject, 0, 340);
		game.m_GameHUD.m_BlockerBar = Bar(game.m_GameHUD.gameObject, "BlockerBar", Color.white, Color.gray);
		Place(game.m_GameHUD.m_BlockerBar.gameObject, 0, 320);
		game.m_GameHUD.m_Invincibility.AddComponent<UISprite>().spriteName = "invincible";
		game.m_GameHUD.m_Invincibility.SetActive(false);
		Place(game.m_GameHUD.m_ScoreLabel.gameObject, -560, 330);
		Place(game.m_GameHUD.m_CellsLabel.gameObject, -560, 300);
		Place(game.m_GameHUD.m_ShapesLabel.gameObject, -560, 270);

		TumorLevelGoals levelGoals = Prefab.Child<TumorLevelGoals>(game.gameObject, "LevelGoals");
		Prefab.FillPlaceholders(levelGoals);
		Place(levelGoals.gameObject, 560, 300);
		Place(levelGoals.TwoStarLabel.gameObject, 0, -30);
		Place(levelGoals.ThreeStarLabel.gameObject, 0, -60);

		// The grid's space is scaled so that the chain logic's mouse scaling lands on its cells.
		GameObject area = Prefab.Child(game.gameObject, "GameArea");
		UIWidget areaWidget = area.AddComponent<UIWidget>();
		areaWidget.width = 1100;
		areaWidget.height = 640;
		Place(area, 0, -30);
		GameObject gridObject = Prefab.Child(area, "TumorGrid");
		gridObject.transform.localScale = new Vector3(1 / 2.175f, 1 / 2.8f, 1);
		TumorGridBehaviour grid = gridObject.AddComponent<TumorGridBehaviour>();
		grid.cellPrefab = s_Cell;
		grid.root = gridObject;
		grid.TumorNodePrefab = s_TumorNode;
		grid.BombPrefab = s_Bomb;
		grid.m_ScorePopup = s_ScorePopup;
		grid.ShapeSpawnerGO = s_ShapeSpawnerEasy;
		grid.m_GameScreen = game;
		grid.PullAnimTime = 600;
		Prefab.FillPlaceholders(grid);
		grid.DEBUG_PREFAB = null;
		grid.DEBUG_PREFABMOUSE = null;
		game.m_TumorGrid = grid;
		for (int i = 0; i < 3; i++)
		{
			grid.FireBalls.Add(Ball(gridObject, "FireBall" + i, grid, "EnableFireballs"));
			grid.Iceballs.Add(Ball(gridObject, "IceBall" + i, grid, "EnableIceballs"));
		}

		TumorNodePool pool = Prefab.Child<TumorNodePool>(area, "TumorNodePool");
		pool.m_TumorPoolGO = Prefab.Child(pool.gameObject, "Pool");
		pool.m_TumorPoolGO.SetActive(false);
		pool.m_TumorNodePrefab = s_TumorNode;

		ShapePreviewer previewer = Prefab.Child<ShapePreviewer>(game.gameObject, "ShapePreviewer");
		Prefab.FillPlaceholders(previewer);
		Place(previewer.gameObject, 560, 150);
		Place(previewer.m_ExpiryLabel.gameObject, 0, -60);
		previewer.m_ShapeSprite.gameObject.SetActive(false);
		previewer.m_ExpiryLabel.gameObject.SetActive(false);
		grid.m_ShapePreviewer = previewer;

		game.m_BoostButtons = new BoostButton[3];
		for (int i = 0; i < 3; i++)
		{
			BoostButton boost = Prefab.Child<BoostButton>(game.gameObject, "BoostButton" + (i + 1));
			Prefab.FillPlaceholders(boost);
			Place(boost.gameObject, -560, 100 - 120 * i);
			Button(boost.gameObject, boost, "ButtonClicked");
			Place(boost.m_LabelBoostCapacity.gameObject, 40, -30);
			Place(boost.m_LabelUseCost.gameObject, -40, -30);
			boost.m_LabelBoostCapacity.gameObject.AddComponent<TweenScale>();
			boost.m_LabelUseCost.gameObject.AddComponent<TweenScale>();
			boost.m_CooldownLayer.AddComponent<UISprite>().spriteName = "cooldown";
			Tween<TweenHeight>(boost.m_CooldownLayer, 1f, boost, "CooldownFinished").to = 0;
			game.m_BoostButtons[i] = boost;
		}
		Quiet(game.gameObject);
		Place(game.m_PopUpText.gameObject, 0, 200);
	}

	/// <summary>
	/// A bar whose negative part slides from its left end onto the main bar as progress falls.
	/// </summary>
	static ProgressBar Bar(GameObject parent, string name, Color empty, Color full)
	{
		ProgressBar bar = Prefab.Child<ProgressBar>(parent, name);
		Prefab.FillPlaceholders(bar);
		Place(bar.m_NegativeBar, -300, 0);
		bar.m_0_PercentColor = empty;
		bar.m_100_PercentColor = full;
		return bar;
	}

	/// <summary>
	/// A turret's shot: its flight's end hands the ball back to the grid.
	/// </summary>
	static GameObject Ball(GameObject parent, string name, TumorGridBehaviour grid, string onFinished)
	{
		GameObject ball = Prefab.Child(parent, name);
		ball.AddComponent<RenderQueueModifier>();
		ball.AddComponent<ParticleSystem>();
		ball.AddComponent<UISprite>().spriteName = name.StartsWith("Fire") ? "fireball" : "iceball";
		Tween<TweenPosition>(ball, 1f, grid, onFinished).onFinished[0].parameter = ball;
		ball.SetActive(false);
		return ball;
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
		Tween<TweenAlpha>(points.m_AmountLabel.gameObject, 0.5f, null, null).from = 0;
		Quiet(points.gameObject);
		points.m_TweenScale.onFinished.Add(new EventDelegate(points, "OnTweenDone"));
		BoobiePointsPrefab = points.gameObject;

		TutorialSystem tutorial = Prefab.Create<TutorialSystem>("TutorialSystem");
		tutorial.m_Text.transform.SetParent(tutorial.m_Window.transform, false);
		tutorial.m_Window.AddComponent<UISprite>().spriteName = "tutorial_window";
		Button(tutorial.m_Window, "CloseTutorialButton", tutorial, "OnCloseButton", 0, -150);
		TutorialSystemPrefab = tutorial.gameObject;

		SoundSystemPrefab = Prefab.Create<SoundSystem>("SoundSystem").gameObject;
	}
}
