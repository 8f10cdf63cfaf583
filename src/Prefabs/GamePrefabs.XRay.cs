/*
 * Builds the X-ray screen: the end-of-round window it keeps as a prefab, its timer, tumour count
 * and tap bar, the scratch puzzle with its cover and tumour area, and four goal tumours. The
 * puzzle uses the tumour prefab BuildPuzzle made, so BuildPuzzle must run first.
 */
using UnityEngine;

public static partial class GamePrefabs
{
	static void BuildXRayScreen()
	{
		ScratchEndWindow end = Prefab.Create<ScratchEndWindow>("ScratchEndWindow");
		Place(end.m_GameStatusLabel.gameObject, 0, 120);
		Place(end.m_TimerVal.gameObject, 0, 60);
		Place(end.m_BonusContainer, 0, 0);
		end.m_BonusContainer.AddComponent<UILabel>().text = Localization.Get("Bonus");
		// The bonus label is kept inside the bonus container, 120 to the right of its text, so
		// both move and hide together.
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
		// The bar is white when empty and red when full.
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
		// This is half the cover's 800 x 600 in each direction.
		puzzle.m_TextureToUse = new Texture2D(400, 300);
		puzzle.m_TumorArea.width = 600;
		puzzle.m_TumorArea.height = 400;
		Place(puzzle.m_TumorArea.gameObject, -300, 100);
		puzzle.m_TumorPrefab = s_ScratchTumor;
		puzzle.gameObject.AddComponent<TweenHelper>();
		// A two-second intro that calls the puzzle's IntroTweenDone when it ends.
		Tween<TweenScale>(puzzle.gameObject, 2f, puzzle, "IntroTweenDone");

		ScratchPuzzleLevelGoals goals = Prefab.Child<ScratchPuzzleLevelGoals>(xray.gameObject, "Goals");
		Place(goals.gameObject, 0, 250);
		goals.Tumors = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Four sprites 100 apart, at x -150, -50, 50 and 150.
			goals.Tumors[i] = Sprite(goals.gameObject, "GoalTumor" + (i + 1), "goal_tumor", -150 + 100 * i, 0).gameObject;
		}
		goals.ScratchTime = Label(goals.gameObject, "ScratchTime", "0:25", 0, -60);
		// This leaves every tweener under the screen disabled.
		Quiet(xray.gameObject);
	}
}
