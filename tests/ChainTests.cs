/*
 * Plays whole rounds through the GameTest helpers (StartRound, Frames, Drag, Tap, Click, Label)
 * and checks the results on the visible labels, on the board's cells and in the saved player data.
 * Each test first adjusts a level's spawn rates, timers or point limits, or the player's boosts,
 * and only then starts the round, so that the case under test turns up. Scores are compared as
 * label text, so a round with no points yet shows an empty label rather than "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

public class ChainTests : GameTest
{
	static TumorGridBehaviour Grid { get { return TumorGridBehaviour.instance; } }

	public ChainTests()
	{
		// BPBonus is static, so it is reset here, before each test, in case an earlier test left a
		// bonus set.
		GameScreen.BPBonus = 0;
	}

	/// <summary>
	/// A chain of three or fewer gives 30, and each further cell i adds 10 * (i - 2): four cells
	/// give 30 + 20 = 50, five give 50 + 30 = 80.
	/// </summary>
	static int ChainPoints(int n)
	{
		int p = 30;
		for (int i = 4; i <= n; i++)
			p += 10 * (i - 2);
		return p;
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so a hidden label or sprite counts as not
	/// shown.
	/// </summary>
	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// Waits, as the player would, for the shown shape to lie on the board while health is low,
	/// then drags it; returns the points it should give.
	/// </summary>
	int DragShape()
	{
		// A fixed seed makes the board and the shown shape the same on every run.
		UnityEngine.Random.InitState(1);
		Level(1, 2).m_RateOfLifeLoss = 0.02f;
		Level(1, 2).m_TumorSpawnCount = 3;
		Level(1, 2).m_TwoStarPoints = 300;
		Level(1, 2).m_ThreeStarPoints = 600;
		StartRound(Level(1, 2));
		List<TumorCell> chain = null;
		// Steps at most 120 quarter seconds (30 s) and stops only once a matching chain exists and
		// health is at or below 0.12, so that the later restore of more than 0.1 can be measured.
		for (int i = 0; i < 120 && (chain == null || Grid.boobieHealth > 0.12f); i++)
		{
			Frames(0.25f);
			chain = ShapeChain();
		}
		Assert.NotNull(chain);
		Assert.Equal("shape_" + Shape().m_Shape, GameObject.Find("m_ShapeSprite").GetComponent<UISprite>().spriteName);
		// Counted before the drag, because clearing the cells takes the shape away.
		int points = ChainPoints(chain.Count) + Shape().m_PointsValue;
		float health = Grid.boobieHealth;
		Drag(Positions(chain));
		Assert.True(Grid.boobieHealth > health + 0.1f);
		return points;
	}

	[Fact]
	public void AChainOfThreeClearsItsCellsAndScoresThirty()
	{
		StartRound(Level(1, 1));
		List<TumorCell> chain = Chain(3, Plain);
		Assert.NotNull(chain);
		// Each node starts unrotated; the identity's w is 1.
		Assert.All(chain, cell => Assert.Equal(Quaternion.identity.w, cell.m_TumorNode.transform.rotation.w));

		Drag(Positions(chain));

		Assert.All(chain, cell => Assert.False(cell.IsTumor));
		Assert.Equal("30", Label("m_ScoreLabel"));
		Assert.Equal("3", Label("m_CellsLabel"));
	}

	[Fact]
	public void CellsGrowFromTheStartEachFurtherChainCellPaysAStepMoreAndTheBoardPullsInward()
	{
		UnityEngine.Random.InitState(4);
		StartRound(Level(1, 2));
		// Growth starts at hex (5, 0), and every tumour cell lies within two steps of it.
		TumorCell start = Board()[new FlatHexPoint(5, 0)];
		Assert.True(start.IsTumor);
		Assert.All(Board().Values.Where(c => c.IsTumor), c => Assert.True(Dist(c, start) <= 2));
		List<TumorCell> chain = Chain(5, Plain);
		Drag(Positions(chain));
		Assert.Equal("80", Label("m_ScoreLabel"));

		// Takes each node's distance from the start before the board moves; afterwards the node's
		// cell is read through its parent transform, and the total distance must have fallen.
		Dictionary<TumorNodeScript, int> before = Board().Values.Where(c => c.IsTumor).ToDictionary(c => c.m_TumorNode, c => Dist(c, start));
		Frames(0.6f);
		Assert.True(before.Sum(n => Dist(n.Key.transform.parent.GetComponent<TumorCell>(), start)) < before.Values.Sum());
	}

	[Fact]
	public void ShortWrongColouredOrDetachedChainsAreRefused()
	{
		StartRound(Level(1, 2));
		Frames(6);
		List<TumorCell> c = Chain(3, Plain);
		// odd is a neighbour of c[1] with another colour; far has c[0]'s colour but is not
		// adjacent to c[1].
		TumorCell odd = Board().Values.First(x => x.IsTumor && x.ColorIndex != c[0].ColorIndex && Dist(x, c[1]) == 1);
		TumorCell far = Board().Values.First(x => Plain(x) && x.ColorIndex == c[0].ColorIndex && Dist(x, c[1]) > 1 && x != c[0]);

		// Too short, broken by a wrong colour, and detached; none of the three may clear a cell or
		// score.
		Drag(Positions(c.Take(2)));
		Drag(Positions(new[] { c[0], c[1], odd }));
		Drag(Positions(new[] { c[0], c[1], far }));

		Assert.All(new[] { c[0], c[1], odd, far }, x => Assert.True(x.IsTumor));
		Assert.Equal("", Label("m_ScoreLabel"));
	}

	[Fact]
	public void HealthDrainsAndARoundOutOfHealthEndsWithNoStarsAndPaysForItsPoints()
	{
		Level(1, 2).m_DiamondSpawnProbability = 100;
		Level(1, 2).m_RateOfLifeLoss = 0.05f;
		StartRound(Level(1, 2));
		Drag(Positions(Chain(4, x => x.IsDiamond())));
		Assert.Equal("500", Label("m_ScoreLabel"));
		float health = Grid.boobieHealth;
		Frames(1);
		Assert.True(Grid.boobieHealth < health - 0.02f);

		Frames(10);
		Assert.True(Shown("m_GameOverLabel"));
		Assert.False(Shown("m_Star1"));
		Assert.Equal("500", Label("m_ScoreLabel"));
		Assert.Equal("1", Label("m_BoobiePointsValue"));
		Assert.Equal(1, Player.GetBoobiePoints());
		Click("m_OkButton");
		Frames(1.2f);
		Assert.NotNull(Current<LevelsScreen>());
		Assert.Equal(0, Level(1, 2).GetStars());
		Assert.False(Level(1, 3).m_Unlocked);
	}

	[Fact]
	public void MatchingTheShownShapeScoresItRestoresHealthWinsByThePointLimitsAndSavesTheLevel()
	{
		GameScreen.BPBonus = 20;
		int points = DragShape();
		Assert.Equal(points.ToString(), Label("m_ScoreLabel"));

		Assert.False(Shown("m_ShapeSprite"));
		Frames(13);
		GameScreen.BPBonus = 0;
		Assert.True(Shown("m_GameWonLabel"));
		Assert.Equal(points.ToString(), Label("m_ScoreLabel"));
		// Uses the 300 and 600 star limits set in DragShape.
		int stars = points >= 600 ? 3 : points >= 300 ? 2 : 1;
		Assert.True(Shown("m_Star" + stars));
		Assert.False(Shown("m_Star" + (stars + 1)));
		Assert.Equal("+20 %", Label("m_BonusBoobiePoints"));
		Assert.Equal((12 * stars).ToString(), Label("m_BoobiePointsValue"));
		Assert.Equal(12 * stars, Player.GetBoobiePoints());

		Click("m_OkButton");
		Frames(0.5f);
		// Half a second after OK the levels screen is not yet current; it is by 1.2 s.
		Assert.Null(Current<LevelsScreen>());
		Frames(0.7f);
		Assert.NotNull(Current<LevelsScreen>());

		// Checks that the high score, the stars and the unlock survive a restart.
		Restart();
		Assert.Equal(points, Level(1, 2).GetHighScore());
		Assert.Equal(stars, Level(1, 2).GetStars());
		Assert.True(Level(1, 3).m_Unlocked);
	}

	[Fact]
	public void BombsBlastTheirNeighboursAndSetOffTheBombsCaught()
	{
		Level(1, 2).m_BombSpawnProbability = 100;
		StartRound(Level(1, 2));
		Frames(6);
		List<TumorCell> chain = Chain(3, x => x.IsBomb());
		List<TumorCell> taken = Board().Values.Where(x => x.IsTumor || x.IsBlocked).ToList();
		Drag(Positions(chain));
		List<TumorCell> gone = taken.Where(x => !x.IsTumor && !x.IsBlocked).ToList();
		// 30 for the three bombs, plus 10 for each further cell the blasts cleared.
		Assert.Equal((30 + 10 * (gone.Count - 3)).ToString(), Label("m_ScoreLabel"));
		// A cleared cell that is not adjacent to any chain cell shows that a blast set off another
		// bomb.
		Assert.Contains(gone, x => chain.All(c => Dist(x, c) > 1));
	}

	[Fact]
	public void DiamondsPayAHundredAndEachDoublerDoublesTheChain()
	{
		Level(1, 2).m_Multiplier2XProbability = 50;
		Level(1, 2).m_DiamondSpawnProbability = 100;
		Level(1, 2).m_TumorSpawnCount = 3;
		StartRound(Level(1, 2));
		Frames(4);
		Drag(Positions(Chain(3, x => x.IsDiamond())));
		Assert.Equal("300", Label("m_ScoreLabel"));
		Frames(1);
		Drag(Positions(Chain(3, x => x.IsMultiplier2X())));
		// The second chain adds 240, which is 30 doubled by each of its three doublers: 30 × 2 × 2
		// × 2.
		Assert.Equal("540", Label("m_ScoreLabel"));
	}

	[Fact]
	public void ColourChangersAllTakeANewColourTogether()
	{
		Level(1, 2).m_ColorChangerSpawnProbability = 100;
		Level(1, 2).m_ColorChangeTime = 3;
		StartRound(Level(1, 2));
		Dictionary<TumorCell, int> colours = Board().Values.Where(c => c.IsTumor).ToDictionary(c => c, c => c.ColorIndex);
		Frames(2);
		Assert.All(colours, c => Assert.NotEqual(c.Value, c.Key.ColorIndex));
		// The red sprite is active exactly when the colour index is 3.
		Assert.All(colours.Keys, c => Assert.Equal(c.ColorIndex == 3, c.m_TumorNode.Cell_Red.activeSelf));
	}

	[Fact]
	public void InfectedCellsTurnIntoBlockers()
	{
		Level(1, 2).m_InfectionSpawnProbability = 100;
		StartRound(Level(1, 2));
		List<TumorCell> infected = Board().Values.Where(c => c.IsTumor).ToList();
		Frames(7);
		Assert.All(infected, c => Assert.True(c.IsTumor));
		Frames(3);
		// Still tumours at 7 s, blockers by 10 s.
		Assert.All(infected, c => Assert.True(c.IsBlocked && !c.IsTumor));
	}

	[Fact]
	public void SkullsHoldBackHealthUntilTheyAreCleared()
	{
		Player.SetHealthSegmentCount(4);
		Level(1, 2).m_SkullSpawnProbability = 100;
		Level(1, 2).m_TumorSpawnTimer = 1000;
		Level(1, 2).m_RateOfLifeLoss = 0.02f;
		StartRound(Level(1, 2));
		Drag(Positions(Chain(3, x => x.IsHealthBlocker())));
		Frames(10);
		Assert.True(Grid.GameInProgress);
		Frames(15);
		// After the skulls are cleared the round is still running at 10 s, and health has run out
		// by 25 s.
		Assert.True(Shown("m_GameOverLabel"));
	}

	[Fact]
	public void FireTurretsClearCellsAndIceTurretsFreezeThem()
	{
		BoobRescueLevel level = Level(1, 2);
		level.m_FireTurrets.Add(new Vector2(1, 2));
		level.m_IceTurrets.Add(new Vector2(9, -2));
		level.m_TumorSpawnCount = 100;
		level.m_TumorSpawnTimer = 1000;
		level.m_RateOfLifeLoss = 0;
		StartRound(level);
		Assert.True(Board()[new FlatHexPoint(1, 2)].IsTurret);
		Assert.DoesNotContain(Board().Values, c => !c.IsTumor && !c.IsBlocked);
		Frames(8);
		Assert.Contains(Board().Values, c => !c.IsTumor && !c.IsBlocked);
		Assert.Contains(Board().Values, c => c.IsIced());
		Assert.Equal(3, Grid.FireBalls.Count);
		Assert.Equal(3, Grid.Iceballs.Count);
	}

	/// <summary>
	/// Unlocks buttons 1, 2, … in order and gives each the boost at the same position in the list.
	/// </summary>
	static void Boosts(params BoobRescueItem.EBoostIdentifier[] boosts)
	{
		for (int i = 0; i < boosts.Length; i++)
		{
			Player.SetBoostButtonUnlocked(i + 1, true);
			Player.SetBoostButtonSelectedBoost(i + 1, BoobRescueItem.Item().GetBoostDefinition(boosts[i]));
		}
	}

	[Fact]
	public void SlowTimeAndInvincibilityLastTheirTime()
	{
		Player.AddBoobiePoints(200);
		Boosts(BoobRescueItem.EBoostIdentifier.SlowTime, BoobRescueItem.EBoostIdentifier.Invincibility);
		StartRound(Level(1, 2));
		Click("BoostButton1");
		Assert.Equal(0.4f, Time.timeScale);
		Assert.Equal("Slow Time Boost!", Label("m_MainText"));
		// Slow time costs 50: 200 leaves 150.
		Assert.Equal(150, Player.GetBoobiePoints());
		Frames(10.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("m_MainText"));

		Click("BoostButton2");
		// Invincibility costs the remaining 150.
		Assert.Equal(0, Player.GetBoobiePoints());
		Assert.Equal(Grid.maxBoobHealth, Grid.boobieHealth);
		Assert.True(Shown("m_Invincibility"));
		Frames(9.5f);
		Assert.Equal(Grid.maxBoobHealth, Grid.boobieHealth);
		Frames(1);
		Assert.False(Shown("m_Invincibility"));
		// Health stays full through 9.5 s and drops once invincibility ends, about a second later.
		Assert.True(Grid.boobieHealth < Grid.maxBoobHealth);
	}

	[Fact]
	public void DestroyColourAndBombActOnTheNextTap()
	{
		Player.AddBoobiePoints(175);
		Boosts(BoobRescueItem.EBoostIdentifier.DestroyColor, BoobRescueItem.EBoostIdentifier.Bomb);
		StartRound(Level(1, 2));
		Frames(4);
		Click("BoostButton1");
		Tap(Board().Values.First(c => !c.IsTumor && !c.IsBlocked).transform.position);
		Click("BoostButton1");
		// Neither the tap on an empty cell nor the second click has cost any points.
		Assert.Equal(175, Player.GetBoobiePoints());
		TumorCell target = Board().Values.First(c => Plain(c));
		List<TumorCell> same = Board().Values.Where(c => c.IsTumor && c.ColorIndex == target.ColorIndex).ToList();
		Tap(target.transform.position);
		Assert.All(same, c => Assert.False(c.IsTumor));
		// Every cell of the tapped colour clears at 10 points each, and the boost costs 75: 175
		// leaves 100.
		Assert.Equal((10 * same.Count).ToString(), Label("m_ScoreLabel"));
		Assert.Equal(100, Player.GetBoobiePoints());

		Frames(1);
		Click("BoostButton2");
		target = Board()[new FlatHexPoint(5, 0)];
		Tap(target.transform.position);
		// The bomb boost costs the remaining 100.
		Assert.Equal(0, Player.GetBoobiePoints());
		Frames(0.8f);
		Assert.DoesNotContain(Board().Values, c => c.IsTumor && Dist(c, target) <= 1);
	}

	[Fact]
	public void BoostsNeedCapacityPointsAndNoCooldownAndChargeOnlyOnSuccess()
	{
		Player.AddBoobiePoints(200);
		Player.SetBoostButtonCapacity(2);
		Boosts(BoobRescueItem.EBoostIdentifier.SlowTime, BoobRescueItem.EBoostIdentifier.Bomb, BoobRescueItem.EBoostIdentifier.Invincibility);
		Level(1, 2).m_RateOfLifeLoss = 0;
		StartRound(Level(1, 2));
		BoostButton[] buttons = Current<GameScreen>().m_BoostButtons;
		Click("BoostButton2");
		// A tap near the top edge, off the board, uses no charge, so the capacity still reads 2.
		Tap(new Vector3(640, 700, 0));
		Assert.Equal("2", buttons[1].m_LabelBoostCapacity.text);

		// 200 drops to 150 on the first click; an immediate second click is refused; after 10.5 s
		// the third click charges 50 more; the fourth finds the capacity of 2 used up.
		long[] left = { 150, 150, 100, 100 };
		for (int i = 0; i < 4; i++)
		{
			Click("BoostButton1");
			Assert.Equal(left[i], Player.GetBoobiePoints());
			Frames(i > 0 ? 10.5f : 0);
		}
		Assert.Equal("0", buttons[0].m_LabelBoostCapacity.text);
		// Invincibility costs 150 and only 100 is left, so it is refused and nothing is charged.
		Click("BoostButton3");
		Assert.Equal(100, Player.GetBoobiePoints());
		Assert.False(Shown("m_Invincibility"));
	}
}
