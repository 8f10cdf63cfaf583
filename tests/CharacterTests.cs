/*
 * Exercises the character screen end to end through the same clicks a player makes. Each test
 * seeds the saved profile with PlayerPrefs, restarts the program over it and opens the screen. It
 * then drives boost slot purchases, boost selection and upgrade purchases. Windows are found by
 * their instantiated clone names, so a test can assert both that a window opened and that it
 * closed. Several tests restart again to prove the result was saved and not only shown.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : GameTest
{
	/// <summary>
	/// Saves a profile with these points and keys set to 1, starts the program over it and opens
	/// the character screen.
	/// </summary>
	void Open(long points, params string[] keys)
	{
		// Points are written as text under the points key and each given key as the int 1, so a
		// test can start from any mix of unlocked slots and available boosts.
		PlayerPrefs.SetString("boobiepoints", points.ToString());
		foreach (string key in keys)
			PlayerPrefs.SetInt(key, 1);
		// Writing the values out before Restart lets the new start load them as its profile.
		PlayerPrefs.Save();
		Restart();
		// Leaving the main screen by its character button means every test body begins on the
		// character screen.
		Click("CharacterButton");
	}

	static T Window<T>() where T : Component
	{
		// Instantiated prefabs carry the "(Clone)" suffix, so the window is found by its type name
		// plus that suffix. Find sees only active objects, and a null result is how the tests
		// check that a window is closed.
		GameObject go = GameObject.Find(typeof(T).Name + "(Clone)");
		return go == null ? null : go.GetComponent<T>();
	}

	static string SlotSprite(int i)
	{
		// A slot's chosen boost is read from the sprite name of its Boost child.
		return Part("BoostSlot" + i, "Boost").GetComponent<UISprite>().spriteName;
	}

	static GameObject[] Listed()
	{
		// The selection window's grid children, in transform order, are the listed boost buttons;
		// with no window open the member access throws a NullReferenceException.
		return Window<BoostSelectionWindow>().m_BoostGrid.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
	}

	static GameObject ListedBoost(string sprite)
	{
		// First throws when no listed boost shows that sprite, so a missing boost fails the test
		// at this point.
		return Listed().First(b => b.GetComponent<BoostSelectionButton>().m_BoostImage.spriteName == sprite);
	}

	PlayerUpgradeButton Upgrade(PlayerUpgrade.UpgradeType type)
	{
		// The button array is indexed by the upgrade type's numeric value, so its order must
		// follow the enum.
		return Current<CharacterScreen>().m_UpgradeSelectionWindow.m_UpgradeButtons[(int)type];
	}

	[Fact]
	public void BuyingALockedSlotPaysUnlocksItAndSaves()
	{
		// 2000 points cover slot 1's price of 500, leaving 1500 after the buy.
		Open(2000);
		Assert.True(Part("BoostSlot1", "Lock").activeSelf);

		Click("BoostSlot1");
		Assert.Equal("500", Window<BoostPurchaseWindow>().m_CostLabel.text);
		Click("BuyButton");

		Assert.Null(Window<BoostPurchaseWindow>());
		Assert.Equal(1500, Player.GetBoobiePoints());
		Assert.False(Part("BoostSlot1", "Lock").activeSelf);
		// The restart and reopened screen prove the unlock and the spent points were saved.
		Restart();
		Click("CharacterButton");
		Assert.True(Player.GetBoostButtonUnlocked(1));
		Assert.Equal(1500, Player.GetBoobiePoints());
		Assert.False(Part("BoostSlot1", "Lock").activeSelf);
		// An unlocked slot opens the boost selection instead of the purchase window.
		Click("BoostSlot1");
		Assert.NotNull(Window<BoostSelectionWindow>());
	}

	[Fact]
	public void SlotConfirmNeedsThePointsAndCancelChangesNothing()
	{
		// 1500 points fall short of slot 3's 3000 but are enough for slot 2, so one confirm button
		// is disabled and the other enabled.
		Open(1500);
		Click("BoostSlot3");
		Assert.Equal("3000", Window<BoostPurchaseWindow>().m_CostLabel.text);
		Assert.False(Window<BoostPurchaseWindow>().m_ConfirmButton.isEnabled);
		// Clicking the disabled buy button must not unlock the slot.
		Click("BuyButton");
		Assert.False(Player.GetBoostButtonUnlocked(3));
		Click("CancelButton");
		Assert.Null(Window<BoostPurchaseWindow>());

		Click("BoostSlot2");
		Assert.True(Window<BoostPurchaseWindow>().m_ConfirmButton.isEnabled);
		Click("CancelButton");
		Assert.Null(Window<BoostPurchaseWindow>());
		// Cancelling slot 2 even with enough points leaves the points, the saved unlock and the
		// lock icon unchanged.
		Assert.Equal(1500, Player.GetBoobiePoints());
		Assert.False(Player.GetBoostButtonUnlocked(2));
		Assert.True(Part("BoostSlot2", "Lock").activeSelf);
	}

	[Fact]
	public void SelectionListsTheUnlockedBoostsMarksTheSavedOneAndOnlyAPickIsSavedForTheNextRound()
	{
		// The saved pick for slot 2 is set before Open, so the window must show Bomb as already
		// chosen.
		PlayerPrefs.SetInt("boostbutton_2_selectedboost", (int)BoobRescueItem.EBoostIdentifier.Bomb);
		Open(0, "boostbutton_1_unlocked", "boostbutton_2_unlocked", "Bomb_boostavailable", "SlowTime_boostavailable");
		Click("BoostSlot2");
		// The expected order differs from the order the keys were set in, so the list follows its
		// own boost order.
		Assert.Equal(new[] { "boost_slowtime", "boost_bomb", "boost_invincibility" },
			Listed().Select(b => b.GetComponent<BoostSelectionButton>().m_BoostImage.spriteName));
		Assert.False(Window<BoostSelectionWindow>().m_NoBoosts.gameObject.activeSelf);
		GameObject bomb = ListedBoost("boost_bomb");
		// The saved boost is marked twice: its toggle is on and its button is in the pressed
		// state.
		Assert.True(bomb.GetComponent<UIToggle>().value);
		Assert.Equal(UIButtonColor.State.Pressed, bomb.GetComponent<UIButton>().state);
		Assert.False(ListedBoost("boost_slowtime").GetComponent<UIToggle>().value);
		// The window shows Bomb's use cost of 100; the round at the end shows SlowTime's as 50.
		Assert.Equal("100", Window<BoostSelectionWindow>().m_UseCost.text);
		// OK with the saved pick unchanged keeps Bomb in slot 2.
		Click("OKButton");
		Assert.Equal("boost_bomb", SlotSprite(2));

		Click("BoostSlot1");
		// Slot 1 has no saved pick, so OK without choosing leaves it on the empty boost, on screen
		// and in the player.
		Click("OKButton");
		Assert.Equal("boost_nothing", SlotSprite(1));
		Assert.Equal(BoobRescueItem.EBoostIdentifier.None, Player.GetBoostButtonSelectedBoost(1).Identifier);

		Click("BoostSlot1");
		Click(ListedBoost("boost_slowtime"));
		// A pick followed by Cancel must reach neither the slot sprite nor the player.
		Click("CancelButton");
		Assert.Null(Window<BoostSelectionWindow>());
		Assert.Equal("boost_nothing", SlotSprite(1));
		Assert.Equal(BoobRescueItem.EBoostIdentifier.None, Player.GetBoostButtonSelectedBoost(1).Identifier);

		Click("BoostSlot1");
		Click(ListedBoost("boost_slowtime"));
		// Picking a boost shows its localized description before OK is pressed.
		Assert.Equal(Localization.Get("Boost_SlowTime"), Window<BoostSelectionWindow>().m_SelectedBoostDescription.text);
		Click("OKButton");
		Assert.Null(Window<BoostSelectionWindow>());
		Assert.Equal("boost_slowtime", SlotSprite(1));
		// The slot still shows SlowTime after a restart, so the pick was saved.
		Restart();
		Click("CharacterButton");
		Assert.Equal("boost_slowtime", SlotSprite(1));

		// The round's first boost button takes the saved slot 1 boost, with its sprite and its use
		// cost.
		StartRound(Level(1, 1));
		BoostButton button = GameObject.Find("BoostButton1").GetComponent<BoostButton>();
		Assert.Equal("boost_slowtime", button.m_BoostIcon.spriteName);
		Assert.Equal("50", button.m_LabelUseCost.text);
	}

	[Fact]
	public void WithNoBoostUnlockedTheSelectionSaysSo()
	{
		// Only slot 1 is unlocked and no boost key is saved.
		Open(0, "boostbutton_1_unlocked");
		// Invincibility starts unlocked and has no save key, so only the list itself can lock it.
		BoobRescueItem.BoostDefinition invincibility = BoobRescueItem.Item().m_BoostList[4];
		// The entry is read out, changed and written back, so the change holds even if the
		// definition is a value type.
		invincibility.bUnlocked = false;
		BoobRescueItem.Item().m_BoostList[4] = invincibility;

		Click("BoostSlot1");
		BoostSelectionWindow window = Window<BoostSelectionWindow>();
		// With an empty list the window shows its no-boosts notice and hides the description, coin
		// and sprite of a selection.
		Assert.Empty(Listed());
		Assert.True(window.m_NoBoosts.gameObject.activeSelf);
		Assert.False(window.m_SelectedBoostDescription.gameObject.activeSelf);
		Assert.False(window.m_Coin.activeSelf);
		Assert.False(window.m_SelectedBoostSprite.gameObject.activeSelf);
	}

	[Fact]
	public void BuyingAnUpgradePaysSavesRefreshesAndReadiesItsChapter()
	{
		// Three stars and the unlock key of a first level are saved, yet chapter 1 stays not ready
		// until the encyclopedia is bought.
		PlayerPrefs.SetInt("chapter_1_level_1_STARS", 3);
		// 600 points buy the 500 encyclopedia with 100 left.
		Open(600, "chapter_1_level_1");
		Assert.False(World.GetChapter(1).m_ReadyToUnlock);
		CharacterDisplay display = Current<CharacterScreen>().m_CharacterDisplay;
		// The first upgrade sprite on the character display stays hidden until the encyclopedia is
		// owned.
		Assert.False(display.m_UpgradeSprites[0].gameObject.activeSelf);

		Click(Upgrade(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA).gameObject);
		Assert.Equal("500", Window<UpgradePurchaseWindow>().m_CostLabel.text);
		Click("BuyButton");

		Assert.Null(Window<UpgradePurchaseWindow>());
		Assert.Equal(100, Player.GetBoobiePoints());
		Assert.True(Player.HasItem(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA));
		Assert.Equal(PlayerUpgradeButton.UpgradeState.OWNED, Upgrade(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA).GetState());
		// Owning the encyclopedia makes the credit card available and shows the laptop button.
		Assert.Equal(PlayerUpgradeButton.UpgradeState.AVAILABLE, Upgrade(PlayerUpgrade.UpgradeType.CREDITCARD).GetState());
		Assert.True(Upgrade(PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES).gameObject.activeSelf);
		Assert.True(display.m_UpgradeSprites[0].gameObject.activeSelf);
		// The purchase alone readies chapter 1, before any restart.
		Assert.True(World.GetChapter(1).m_ReadyToUnlock);

		Restart();
		// After a restart, entering play unlocks the readied chapter.
		Click("PlayButton");
		Assert.True(World.GetChapter(1).m_Unlocked);
		Assert.True(Player.HasItem(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA));
	}

	[Fact]
	public void UpgradeListFollowsTheItemsAndABuyNeedsThePoints()
	{
		// With only the credit card owned, the encyclopedia is available, the credit card checked,
		// the laptop a question mark and the briefcase hidden.
		Open(400, "upgrade_credit_card");
		Assert.Equal(PlayerUpgradeButton.UpgradeState.AVAILABLE, Upgrade(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA).GetState());
		Assert.Equal(PlayerUpgradeButton.UpgradeState.OWNED, Upgrade(PlayerUpgrade.UpgradeType.CREDITCARD).GetState());
		Assert.True(Upgrade(PlayerUpgrade.UpgradeType.CREDITCARD).m_Checkbox.gameObject.activeSelf);
		Assert.Equal(PlayerUpgradeButton.UpgradeState.VISIBLE, Upgrade(PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES).GetState());
		Assert.True(Upgrade(PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES).m_QuestionmarkIcon.gameObject.activeSelf);
		Assert.False(Upgrade(PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES).m_UpgradeIcon.gameObject.activeSelf);
		Assert.False(Upgrade(PlayerUpgrade.UpgradeType.BRIEFCASE).gameObject.activeSelf);
		Assert.True(Current<CharacterScreen>().m_CharacterDisplay.m_UpgradeSprites[1].gameObject.activeSelf);

		// A merely visible upgrade opens no purchase window.
		Click(Upgrade(PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES).gameObject);
		Assert.Null(Window<UpgradePurchaseWindow>());

		Click(Upgrade(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA).gameObject);
		// 400 points fall short of the 500 price, so confirm is disabled and neither the buy click
		// nor cancel spends anything.
		Assert.False(Window<UpgradePurchaseWindow>().m_ConfirmButton.isEnabled);
		Click("BuyButton");
		Click("CancelButton");
		Assert.Null(Window<UpgradePurchaseWindow>());
		Assert.Equal(400, Player.GetBoobiePoints());
		Assert.False(Player.HasItem(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA));
		Assert.Equal(PlayerUpgradeButton.UpgradeState.AVAILABLE, Upgrade(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA).GetState());
	}

	[Fact]
	public void TheBackKeyClosesTheScreensWindowsSoNothingIsBoughtFromThem()
	{
		// 3000 points and an unlocked slot 1 let the selection, the slot 3 purchase and the
		// upgrade purchase windows all open.
		Open(3000, "boostbutton_1_unlocked");
		Click("BoostSlot1");
		Click("BoostSlot3");
		Click(Upgrade(PlayerUpgrade.UpgradeType.ENCYCLOPEDIA).gameObject);
		// One Escape press and one frame must close every window and return to the main screen.
		Input.PressKey(KeyCode.Escape);
		Frames(Program.FrameTime);

		Assert.NotNull(Current<MainScreen>());
		Assert.Null(Window<BoostSelectionWindow>());
		Assert.Null(Window<BoostPurchaseWindow>());
		Assert.Null(Window<UpgradePurchaseWindow>());
	}
}
