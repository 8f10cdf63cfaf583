/*
 * Checks the saved player profile through the player object and the same clicks a player makes. It
 * covers the defaults of a first run, saved values surviving a restart, and shop items bought on
 * the character screen reaching the next round. It also checks that a win unlocks the next level
 * and that a chapter unlocks once it has both stars and upgrades. Most checks restart the program
 * and read the profile back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
	static BoobRescueItem Items { get { return BoobRescueItem.Item(); } }

	/// <summary>
	/// Buys an item of the character screen's shop list as a player does.
	/// </summary>
	static void Buy(BoobRescueItem.EItemIdentifier id)
	{
		// The shop button is found by the enum member's name, so each identifier must match an
		// object name on the screen.
		Click(id.ToString());
		Click("BuyButton");
	}

	/// <summary>
	/// Plays the level until the current shape lies on plain cells of one colour, then drags it.
	/// </summary>
	void WinRound(BoobRescueLevel level)
	{
		StartRound(level);
		List<TumorCell> shape = null;
		// Polls every half second, up to 60 times or 30 s of game time, until a shape fits on the
		// board; a null shape then fails the assert.
		for (int t = 0; t < 60 && shape == null; t++)
		{
			Frames(0.5f);
			shape = ShapeChain();
		}
		Assert.NotNull(shape);
		Drag(Positions(shape));
		Frames(5f);
	}

	[Fact]
	public void AFirstRunStartsWithTheDefaultsAndTheSystemLanguage()
	{
		// The prefs wipe and system language must be set inside the action, after the engine reset
		// and before the new player reads them.
		Restart(() =>
		{
			PlayerPrefs.DeleteAll();
			Application.systemLanguage = SystemLanguage.German;
		});

		Assert.Equal(1, Player.GetBoostButtonCapacity());
		Assert.Equal(1, Player.GetHealthSegmentCount());
		Assert.True(Player.IsSoundEnabled() && Player.IsMusicEnabled());
		// A German system language gives the lowercase name in the player and the capitalized one
		// in the localization.
		Assert.Equal("german", Player.GetLanguage());
		Assert.Equal("German", Localization.language);
		Assert.Equal(0, Player.GetBoobiePoints());
		Assert.False(Player.GetBoostButtonUnlocked(1) || Player.IsGameAdFree());
	}

	[Fact]
	public void EverySavedValueComesBackAfterARestart()
	{
		// Three billion is past the int range, so the check afterwards shows points are kept as a
		// long.
		Player.AddBoobiePoints(3000000000L);
		Click("CharacterButton");
		Buy(BoobRescueItem.EItemIdentifier.SlowTime);
		Buy(BoobRescueItem.EItemIdentifier.DestroyColor);
		Buy(BoobRescueItem.EItemIdentifier.Capacity_2);
		Buy(BoobRescueItem.EItemIdentifier.Health_Up_1);
		Player.SetBoostButtonUnlocked(2, true);
		Player.SetBoostButtonSelectedBoost(2, Items.GetBoostDefinition(BoobRescueItem.EBoostIdentifier.DestroyColor));
		Player.AddItem(PlayerUpgrade.UpgradeType.CHAMPAGNE);
		Player.EnableSound(false);
		Player.EnableMusic(false);
		Player.SetLanguage("french");
		Player.SetAdFree(true);

		Restart();

		// Three billion minus the four purchase prices, 4000 in all.
		Assert.Equal(3000000000L - 500 - 1500 - 1000 - 1000, Player.GetBoobiePoints());
		Assert.True(Player.GetBoostButtonUnlocked(2));
		Assert.False(Player.GetBoostButtonUnlocked(1));
		Assert.Equal(BoobRescueItem.EBoostIdentifier.DestroyColor, Player.GetBoostButtonSelectedBoost(2).Identifier);
		Assert.Equal("boost_nothing", Player.GetBoostButtonSelectedBoost(1).sSpriteName);
		Assert.Equal(2, Player.GetBoostButtonCapacity());
		Assert.Equal(2, Player.GetHealthSegmentCount());
		Assert.True(Player.HasItem(PlayerUpgrade.UpgradeType.CHAMPAGNE));
		Assert.False(Player.HasItem(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA));
		Assert.True(Items.IsItemPurchased(BoobRescueItem.EItemIdentifier.DestroyColor));
		Assert.True(Items.IsItemUnlocked(BoobRescueItem.EItemIdentifier.Bomb));
		Assert.True(Items.IsItemUnlocked(BoobRescueItem.EItemIdentifier.Capacity_3));
		// A purchase leaves later items unlocked but not purchased, such as Capacity_3.
		Assert.False(Items.IsItemPurchased(BoobRescueItem.EItemIdentifier.Capacity_3));
		Assert.True(Items.IsBoostUnlocked(BoobRescueItem.EBoostIdentifier.SlowTime));
		// An unlocked shop entry does not by itself make the Bomb boost usable.
		Assert.False(Items.IsBoostUnlocked(BoobRescueItem.EBoostIdentifier.Bomb));
		Assert.False(Player.IsSoundEnabled() || Player.IsMusicEnabled());
		Assert.Equal("french", Player.GetLanguage());
		Assert.True(Player.IsGameAdFree() && AdSystem.m_instance.m_AdFree);
	}

	[Fact]
	public void ShopItemsAreBoughtOnTheCharacterScreenAndUsedByTheNextRound()
	{
		Player.AddBoobiePoints(3100);
		Click("CharacterButton");
		Assert.True(Part("DestroyColor", "m_Lock").activeSelf);
		Buy(BoobRescueItem.EItemIdentifier.SlowTime);
		Assert.True(Part("SlowTime", "m_Owned").activeSelf);
		// Buying SlowTime lifts the lock on DestroyColor.
		Assert.False(Part("DestroyColor", "m_Lock").activeSelf);
		Assert.Equal("2600", Label("m_AmountLabel"));
		Buy(BoobRescueItem.EItemIdentifier.Capacity_2);
		Buy(BoobRescueItem.EItemIdentifier.Health_Up_1);
		// 3100 − 500 − 2000 leaves 600.
		Assert.Equal(600, Player.GetBoobiePoints());

		Buy(BoobRescueItem.EItemIdentifier.DestroyColor);
		// 600 cannot pay for DestroyColor, and clicking Bomb and the owned SlowTime afterwards
		// opens no purchase window.
		Click("CancelButton");
		Click("Bomb");
		Click("SlowTime");
		Assert.Null(GameObject.Find("UpgradePurchaseWindow(Clone)"));
		Assert.False(Items.IsItemPurchased(BoobRescueItem.EItemIdentifier.DestroyColor));
		Assert.Equal(600, Player.GetBoobiePoints());
		Click("BoostSlot1");
		// Slot 1 is bought so that its selection can be opened and checked for SlowTime.
		Click("BuyButton");
		Click("BoostSlot1");
		Assert.Contains(GameObject.Find("BoostSelectionWindow(Clone)").GetComponentsInChildren<BoostSelectionButton>(), b => b.m_BoostDefinition.Identifier == BoobRescueItem.EBoostIdentifier.SlowTime);

		StartRound(Level(1, 1));
		Assert.Equal("2", GameObject.Find("BoostButton1").GetComponent<BoostButton>().m_LabelBoostCapacity.text);
		// Capacity_2 shows as a boost capacity of 2 and the health upgrade as a max health of 0.5
		// in the round.
		Assert.Equal(0.5f, TumorGridBehaviour.instance.maxBoobHealth);
	}

	[Fact]
	public void WinningUnlocksTheNextLevelAndAChapterNeedsItsStarsAndItsUpgrade()
	{
		// A three-star threshold of 1 point makes any win worth three stars.
		Level(1, 1).m_ThreeStarPoints = 1;
		WinRound(Level(1, 1));
		Assert.True(Level(1, 2).m_Unlocked);
		Assert.False(Level(1, 3).m_Unlocked);
		Assert.Equal(3, Level(1, 1).GetStars());
		int best = Level(1, 1).GetHighScore();
		Assert.True(best > 0);
		Assert.False(World.GetChapter(1).m_ReadyToUnlock);

		Player.AddItem(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA);
		Player.AddItem(PlayerUpgrade.UpgradeType.CREDITCARD);
		Player.SavePlayerProfile();
		// The two upgrades together with the stars ready chapter 1 once the profile is saved.
		Assert.True(World.GetChapter(1).m_ReadyToUnlock);
		Assert.False(World.GetChapter(2).m_ReadyToUnlock);
		Assert.False(World.GetChapter(1).m_Unlocked);
		// Polls up to ten seconds for the unlock prompt's OK button.
		for (int t = 0; t < 20 && GameObject.Find("m_OkButton") == null; t++)
			Frames(0.5f);
		Click("m_OkButton");
		Frames(1.5f);
		Assert.NotNull(Current<LevelsScreen>());
		Assert.True(World.GetChapter(1).m_Unlocked);
		Assert.False(World.GetChapter(2).m_Unlocked);
		// Playing the first level of the newly unlocked chapter opens the x-ray screen.
		Current<LevelsScreen>().PlayLevel(Level(2, 1));
		Assert.NotNull(Current<XRayScreen>());

		Restart();
		// After the restart, unlocks, stars, best score and stats are read back from the profile.
		Assert.True(World.GetChapter(1).m_Unlocked && Level(1, 2).m_Unlocked);
		Assert.False(World.GetChapter(2).m_Unlocked || Level(1, 3).m_Unlocked);
		Assert.Equal(3, Level(1, 1).GetStars());
		Assert.Equal(best, Level(1, 1).GetHighScore());
		Assert.Equal(best, Player.GetPlayerStats().m_HighestScore);
		Assert.Equal(1, Player.GetPlayerStats().m_TotalGamesWon);
		Assert.Equal(3, Player.GetTotalStarCount());
	}

	[Fact]
	public void TheUnlockAllCheatUnlocksAndSavesEveryChapterAndLevel()
	{
		World.UnlockAllLevels();
		Restart();

		// Ten chapters are checked, by their zero-based index.
		for (int c = 1; c <= 10; c++)
		{
			Assert.True(World.GetChapter(c - 1).m_Unlocked);
			Assert.All(World.GetChapter(c - 1).GetComponentsInChildren<BoobRescueLevel>(), l => Assert.True(l.m_Unlocked));
		}
	}
}
