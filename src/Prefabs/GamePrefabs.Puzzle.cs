/*
 * Builds the chain puzzle's prefabs, the X-ray puzzle's tumour and the ten world chapters, and
 * keeps each prefab in a static field that later builders read. BuildPuzzle must run before
 * BuildWorld, because every level takes one of the two shape spawners it makes. BuildTumorNode
 * runs first inside BuildPuzzle so the cell can hold the node. Shape prefabs follow the shape
 * enum's order, and the easy spawner takes the first four. Tweens are added disabled, so nothing
 * plays until a script starts it.
 */
using UnityEngine;
using System.Collections.Generic;

public static partial class GamePrefabs
{
	/// <summary>
	/// BuildPuzzle sets these once, and BuildWorld and BuildXRayScreen read them, so they stay null
	/// until it has run.
	/// </summary>
	static GameObject s_Cell;
	static GameObject s_TumorNode;
	static GameObject s_Bomb;
	static GameObject s_ScorePopup;
	static GameObject s_ShapeSpawnerEasy;
	static GameObject s_ShapeSpawnerAll;
	static GameObject s_ScratchTumor;

	/// <summary>
	/// The chain puzzle's cell, tumour node, bomb, score popup and shape spawners, and the X-ray
	/// puzzle's tumour.
	/// </summary>
	static void BuildPuzzle()
	{
		// This must come before the cell, whose TumorNodePrefab would otherwise stay null.
		BuildTumorNode();

		// A cell's second child is its highlight.
		TumorCell cell = Prefab.Create("Cell").AddComponent<TumorCell>();
		Prefab.Child(cell.gameObject, "Background");
		Prefab.Child<UISprite>(cell.gameObject, "Highlight").spriteName = "cell_highlight";
		cell.TumorNodePrefab = s_TumorNode;
		s_Cell = cell.gameObject;

		// A placed bomb shows until its effect has played out.
		ParticleSystem bombEffect = Prefab.Create("Bomb").AddComponent<ParticleSystem>();
		bombEffect.duration = 1.2f;
		bombEffect.gameObject.AddComponent<UISprite>().spriteName = "bomb_placed";
		bombEffect.gameObject.AddComponent<CFX_AutoDestructShuriken>();
		s_Bomb = bombEffect.gameObject;
		cell.BombPrefab = s_Bomb;

		// The popup removes itself once its texts are gone.
		s_ScorePopup = Prefab.Create<HUDText>("ScorePopup").gameObject;
		s_ScorePopup.AddComponent<CFX_AutodestructWhenNoChildren>();

		List<GameObject> shapes = new List<GameObject>();
		// The enum's order decides which shapes count as easy, so the enum needs at least four
		// values or GetRange below throws.
		foreach (ShapeDefinitions.EShapeDefs shape in System.Enum.GetValues(typeof(ShapeDefinitions.EShapeDefs)))
		{
			ShapeDefinition definition = Prefab.Create<ShapeDefinition>("Shape" + shape);
			definition.m_Shape = shape;
			// Each entry in the shape's definition is worth fifty points, so a definition of four
			// entries is worth 200.
			definition.m_PointsValue = 50 * ShapeDefinitions.GetShapeDefinition(shape).Length;
			shapes.Add(definition.gameObject);
		}
		ShapeSpawner easy = Prefab.Create<ShapeSpawner>("ShapeSpawnerEasy");
		// This spawner has only the first four shapes, and chapters 1 and 2 use it.
		easy.m_AvailableShapes = shapes.GetRange(0, 4).ToArray();
		s_ShapeSpawnerEasy = easy.gameObject;
		ShapeSpawner all = Prefab.Create<ShapeSpawner>("ShapeSpawnerAll");
		all.m_AvailableShapes = shapes.ToArray();
		s_ShapeSpawnerAll = all.gameObject;

		// Tweens 0-2 wake the tumour up, 3, 4 and 6 prompt a tap, 5 answers one.
		GameObject tumor = Prefab.Create("ScratchTumor");
		UITexture body = tumor.AddComponent<UITexture>();
		body.width = 80;
		body.height = 80;
		TumorMood mood = tumor.AddComponent<TumorMood>();
		mood.TumorBody = body;
		// This fills the mood's placeholder fields, which must happen before Destroyed is used on
		// the next line.
		Prefab.FillPlaceholders(mood);
		mood.Destroyed.AddComponent<UISprite>().spriteName = "tumor_destroyed";
		mood.Destroyed.SetActive(false);
		tumor.AddComponent<TweenHelper>();
		// These are seven scale tweens of 0.3 s each, reached by index in the order the comment
		// above gives, so adding or removing one shifts that order.
		for (int i = 0; i < 7; i++)
		{
			Tween<TweenScale>(tumor, 0.3f, null, null);
		}
		s_ScratchTumor = tumor;
	}

	/// <summary>
	/// Dresses each part of the node with its sprite, label or particle system and adds its tweens.
	/// It then wires the four finish callbacks to the node's methods by name, so those method names
	/// must stay in step with the strings here.
	/// </summary>
	static void BuildTumorNode()
	{
		TumorNodeScript node = Prefab.Create<TumorNodeScript>("TumorNode");
		node.SpriteCircle.spriteName = "tumor_circle";
		node.SpriteBomb.spriteName = "tumor_bomb";
		node.SpriteBlocker.spriteName = "tumor_blocker";
		node.SpriteBlocker.gameObject.AddComponent<TweenHelper>();
		Tween<TweenScale>(node.SpriteBlocker.gameObject, 0.3f, null, null);
		node.Diamond.AddComponent<UISprite>().spriteName = "diamond";
		node.SpriteSkull.AddComponent<UISprite>().spriteName = "skull";
		node.Multiplier2X.AddComponent<UILabel>().text = "2x";
		Prefab.Child<UILabel>(node.Multiplier2X, "Shadow").text = "2x";
		node.Backside.AddComponent<UISprite>().spriteName = "tumor_backside";
		node.Backside.AddComponent<TweenHelper>();
		Tween<TweenScale>(node.Backside, 0.3f, null, null);
		node.FX_BombFire.AddComponent<UISprite>().spriteName = "bomb_fire";
		// The infection effect repeats for as long as it is active.
		node.FX_Infected.AddComponent<ParticleSystem>().loop = true;
		node.FX_Infected.AddComponent<UISprite>().spriteName = "infected";
		node.Cell_Red.AddComponent<UISprite>().spriteName = "tumor_red";
		node.Cell_Blue.AddComponent<UISprite>().spriteName = "tumor_blue";
		node.Cell_Green.AddComponent<UISprite>().spriteName = "tumor_green";
		node.ColorChangerGO.AddComponent<UISprite>().spriteName = "color_changer";
		node.Turret.AddComponent<UISprite>().spriteName = "turret";
		node.TurretIceFX.AddComponent<UISprite>().spriteName = "turret_ice";
		node.TurretFireFX.AddComponent<UISprite>().spriteName = "turret_fire";
		node.Icing.AddComponent<UISprite>().spriteName = "icing";
		node.Icing.AddComponent<TweenHelper>();
		// The first icing tween fades in from transparent, and the second fades out to
		// transparent.
		Tween<TweenAlpha>(node.Icing, 0.3f, null, null).from = 0;
		Tween<TweenAlpha>(node.Icing, 0.3f, null, null).to = 0;
		node.m_ParticleDestroy.AddComponent<ParticleSystem>();
		node.m_ParticleExplode.AddComponent<ParticleSystem>();
		// The node keeps these for its colour change: a scale and a fade on the circle sprite.
		node.m_TweenColorChange1 = Tween<TweenScale>(node.SpriteCircle.gameObject, 0.25f, null, null);
		node.m_TweenColorChange2 = Tween<TweenAlpha>(node.SpriteCircle.gameObject, 0.25f, null, null);
		// This disables every tweener on the node and its children, whatever made it, before the
		// callbacks are wired.
		Quiet(node.gameObject);
		node.m_TweenHighlight.onFinished.Add(new EventDelegate(node, "HighlightTweenEnd"));
		node.m_TweenSpawn.onFinished.Add(new EventDelegate(node, "SpawningTweenEnd"));
		node.m_TweenDestroy.onFinished.Add(new EventDelegate(node, "DestructionTweenEnd"));
		node.m_TweenMoveScale.onFinished.Add(new EventDelegate(node, "AnimateMoveEnd"));
		// This runs last, so every tweener under the node, the colour-change pair included, ends
		// with a 0.3 s duration.
		foreach (UITweener tween in node.GetComponentsInChildren<UITweener>(true))
		{
			tween.duration = 0.3f;
		}
		s_TumorNode = node.gameObject;
	}

	/// <summary>
	/// Ten chapters of three levels, loaded from Resources "World/Chapter1".."World/Chapter10".
	/// Chapter 1 and the first level of every chapter (nothing else unlocks it) start unlocked; each
	/// later chapter needs three stars per chapter before it and the upgrade shown on it. Every
	/// chapter adds one kind of special cell.
	/// </summary>
	static void BuildWorld()
	{
		for (int c = 1; c <= 10; c++)
		{
			BoobRescueChapter chapter = Prefab.Create<BoobRescueChapter>("Chapter" + c);
			// Keys are unique per chapter and per level, such as chapter_3 and chapter_3_level_2.
			chapter.gameObject.AddComponent<SaveIdentifierString>().SaveIdentifier = "chapter_" + c;
			chapter.m_Unlocked = c == 1;
			if (c > 1)
			{
				chapter.m_RequiredStars = 3 * (c - 1);
				// This is the upgrade enum's value c - 2: chapter 2 needs value 0 and chapter 10
				// needs value 8, so the enum needs at least nine values for the cast to name one.
				chapter.m_RequiredUpgrades.Add((PlayerUpgrade.UpgradeType)(c - 2));
			}

			for (int l = 1; l <= 3; l++)
			{
				GameObject levelObject = Prefab.Child(chapter.gameObject, "Level" + l);
				levelObject.AddComponent<SaveIdentifierString>().SaveIdentifier = "chapter_" + c + "_level_" + l;
				BoobRescueLevel level = levelObject.AddComponent<BoobRescueLevel>();
				level.m_Index = l;
				level.m_Unlocked = l == 1;
				// Chapter 1 gives 2 X-ray tumours at difficulty 4, chapter 7 gives 4 tumours at
				// difficulty 6, and chapter 10 stays at 4 tumours at difficulty 7.
				level.m_ScratchTumorCount = Mathf.Min(4, 2 + (c - 1) / 3);
				level.m_ScratchPuzzleDifficulty = 4 + c / 3;
				// Integer halves: chapter 1 level 1 needs 1 shape, and chapter 10 level 3 needs 6.
				level.m_ShapesNeededToWin = (c + l) / 2;
				// Chapter 1 level 1 gives 200 * 1 + 100 = 300 points for two stars and 600 for
				// three; chapter 10 level 3 gives 1200 + 1000 = 2200 and 4400.
				level.m_TwoStarPoints = 200 * level.m_ShapesNeededToWin + 100 * c;
				level.m_ThreeStarPoints = 2 * level.m_TwoStarPoints;
				level.m_ShapeSpawnerPrefab = c <= 2 ? s_ShapeSpawnerEasy : s_ShapeSpawnerAll;
				// This ranges from 2 blocked cells in chapter 1 level 1 to 13 in chapter 10 level
				// 3.
				level.m_RandomBlockedCellCount = c + l;
				level.m_PerStarBoobiePoints = 10 * c;
				// Each special switches on from its chapter and stays on for every later one.
				level.m_BombSpawnProbability = c >= 2 ? 8 : 0;
				level.m_DiamondSpawnProbability = c >= 3 ? 5 : 0;
				level.m_Multiplier2XProbability = c >= 4 ? 5 : 0;
				level.m_ColorChangerSpawnProbability = c >= 5 ? 5 : 0;
				level.m_InfectionSpawnProbability = c >= 6 ? 3 : 0;
				level.m_SkullSpawnProbability = c >= 7 ? 5 : 0;
				if (c >= 8)
				{
					level.m_FireTurrets.Add(new Vector2(1, 2));
				}
				// Chapters 9 and 10 get both turrets.
				if (c >= 9)
				{
					level.m_IceTurrets.Add(new Vector2(9, -2));
				}
				// Only the first levels of chapters 1 and 2 trigger tutorials.
				if (l == 1 && c == 1)
				{
					level.TriggerScratchTutorial = TutorialSystem.TutorialMessageType.eScratch;
					level.TriggerPuzzleTutorial = TutorialSystem.ETutorial.Chains;
				}
				if (l == 1 && c == 2)
				{
					level.TriggerPuzzleTutorial = TutorialSystem.ETutorial.Specials;
				}
			}
			// The chapter is registered only after its three levels are children, so loading this
			// path gives the whole chapter.
			Resources.Register("World/Chapter" + c, chapter.gameObject);
		}
	}
}
