/*
 * Builds the tumour chain puzzle's screen asset, along with the results window and the boost
 * announcement that the screen spawns. The screen's HUD, level goals, grid, node pool, shape
 * previewer and three boost buttons are created as its children and linked to one another. The
 * grid is given asset fields such as s_Cell, s_TumorNode and s_Bomb, which this method only reads,
 * so they must be built before it runs. The grid sits in a scaled game area, and its turrets get
 * three fire balls and three ice balls whose tweens report back to the grid.
 */
using UnityEngine;

public static partial class GamePrefabs
{
	static void BuildGameScreen()
	{
		GameEndWindow results = Prefab.Create<GameEndWindow>("GameEndWindow");
		// The won and game-over labels share one place above the stars.
		Place(results.m_GameWonLabel.gameObject, 0, 200);
		results.m_GameWonLabel.text = Localization.Get("LevelComplete");
		Place(results.m_GameOverLabel.gameObject, 0, 200);
		results.m_GameOverLabel.text = Localization.Get("GameOver");
		Place(results.m_ScoreLabel.gameObject, 0, 130);
		results.m_ScoreLabel.gameObject.AddComponent<TweenHelper>();
		Tween<TweenScale>(results.m_ScoreLabel.gameObject, 0.3f, null, null);
		// Each star and its flying copy sit together at x -100, 0 and 100, y 50.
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
		// Reparented into the container, so its 160 offset is measured from the container and
		// lands at (160, -40) in the window.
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
		// The announcement ends through ScaleTweenDone once its 1.5 s scale tween finishes.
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
		// Hidden until GameHUD.SetInvincibility turns it on.
		game.m_GameHUD.m_Invincibility.SetActive(false);
		// Score, cells and shapes stand in one column 30 apart; these are the three values that
		// GameHUD.UpdateStats writes.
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
		// With this scale, a grid-space step of 217.5 across and 280 up lands 100 by 100 in the
		// game area, which is 1100 by 640 and placed at (0, -30).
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
		// Cleared after FillPlaceholders, so these two debug fields end up empty whatever it put
		// there.
		grid.DEBUG_PREFAB = null;
		grid.DEBUG_PREFABMOUSE = null;
		game.m_TumorGrid = grid;
		// Three fire balls and three ice balls, named FireBall0 to IceBall2; Ball picks the sprite
		// from the Fire prefix of the name.
		for (int i = 0; i < 3; i++)
		{
			grid.FireBalls.Add(Ball(gridObject, "FireBall" + i, grid, "EnableFireballs"));
			grid.Iceballs.Add(Ball(gridObject, "IceBall" + i, grid, "EnableIceballs"));
		}

		TumorNodePool pool = Prefab.Child<TumorNodePool>(area, "TumorNodePool");
		pool.m_TumorPoolGO = Prefab.Child(pool.gameObject, "Pool");
		// Children of this inactive object are inactive too, so nodes parked here neither show nor
		// update.
		pool.m_TumorPoolGO.SetActive(false);
		pool.m_TumorNodePrefab = s_TumorNode;

		ShapePreviewer previewer = Prefab.Child<ShapePreviewer>(game.gameObject, "ShapePreviewer");
		Prefab.FillPlaceholders(previewer);
		Place(previewer.gameObject, 560, 150);
		Place(previewer.m_ExpiryLabel.gameObject, 0, -60);
		// The preview sprite and its expiry label start hidden.
		previewer.m_ShapeSprite.gameObject.SetActive(false);
		previewer.m_ExpiryLabel.gameObject.SetActive(false);
		grid.m_ShapePreviewer = previewer;

		// Buttons 1 to 3 stand at x -560 and y 100, -20 and -140; GameScreen.Open hides each
		// button whose slot the player has not unlocked.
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
			// The cooldown cover shrinks to zero height and then calls CooldownFinished on the
			// button.
			Tween<TweenHeight>(boost.m_CooldownLayer, 1f, boost, "CooldownFinished").to = 0;
			game.m_BoostButtons[i] = boost;
		}
		Quiet(game.gameObject);
		Place(game.m_PopUpText.gameObject, 0, 200);
	}

	/// <summary>
	/// A turret's shot: its flight's end hands the ball back to the grid, and it hides once its
	/// particles are done, a little after the flight, so the flight always ends first.
	/// </summary>
	static GameObject Ball(GameObject parent, string name, TumorGridBehaviour grid, string onFinished)
	{
		GameObject ball = Prefab.Child(parent, name);
		ball.AddComponent<RenderQueueModifier>();
		// 1.2 s of particles against the 1 s flight leaves 0.2 s between the end of the flight and
		// the hide.
		ball.AddComponent<ParticleSystem>().duration = 1.2f;
		// The ball is deactivated rather than destroyed, so the grid's lists keep the same six
		// objects for every shot.
		ball.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		ball.AddComponent<UISprite>().spriteName = name.StartsWith("Fire") ? "fireball" : "iceball";
		// The finish callback's parameter is the ball itself, so the grid's method is told which
		// shot landed.
		Tween<TweenPosition>(ball, 1f, grid, onFinished).onFinished[0].parameter = ball;
		ball.SetActive(false);
		return ball;
	}
}
