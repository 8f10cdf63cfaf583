/*
 * Builds the character screen asset and the three windows it opens: buying a boost slot, choosing
 * a slot's boost and buying an upgrade. The windows are built first and kept in static fields,
 * because the screen's slots, shop items and upgrade buttons link to them. The screen gets a shop
 * item list, three priced boost slots, and one upgrade button for each PlayerUpgrade.UpgradeType,
 * each with a matching sprite on the character.
 */
using UnityEngine;

public static partial class GamePrefabs
{
	static BoostSelectionButton s_BoostSelectionButton;
	static BoostPurchaseWindow s_BoostPurchaseWindow;
	static BoostSelectionWindow s_BoostSelectionWindow;
	static UpgradePurchaseWindow s_UpgradePurchaseWindow;

	static void BuildCharacterScreen()
	{
		// The collider lets the button take taps, as with every tappable asset built here; this
		// button becomes the selection window's grid entry.
		s_BoostSelectionButton = Prefab.Create<BoostSelectionButton>("BoostSelectionButton");
		s_BoostSelectionButton.gameObject.AddComponent<UIButton>();
		s_BoostSelectionButton.gameObject.AddComponent<UIToggle>();
		s_BoostSelectionButton.gameObject.AddComponent<BoxCollider>();
		s_BoostSelectionButton.m_BoostSelectionFrame.spriteName = "boost_frame";

		s_BoostPurchaseWindow = Popup<BoostPurchaseWindow>("BoostPurchaseWindow");
		GameObject go = s_BoostPurchaseWindow.gameObject;
		Label(go, "Question", Localization.Get("BoostSlot_Unlock"), 0, 100);
		s_BoostPurchaseWindow.m_CostLabel = Label(go, "Cost", "0", 0, 0);
		s_BoostPurchaseWindow.m_ConfirmButton = Button(go, "BuyButton", s_BoostPurchaseWindow, "OnConfirmPurchase", -100, -120);
		Button(go, "CancelButton", s_BoostPurchaseWindow, "OnCancelPurchase", 100, -120);

		s_BoostSelectionWindow = Popup<BoostSelectionWindow>("BoostSelectionWindow");
		go = s_BoostSelectionWindow.gameObject;
		s_BoostSelectionWindow.m_BoostButtonPrefab = s_BoostSelectionButton.gameObject;
		s_BoostSelectionWindow.m_BoostGrid = Prefab.Child<UIGrid>(go, "BoostGrid");
		// The boost grid and the NoBoosts label share one place.
		Place(s_BoostSelectionWindow.m_BoostGrid.gameObject, 0, 100);
		s_BoostSelectionWindow.m_NoBoosts = Label(go, "NoBoosts", Localization.Get("Boost_NoBoosts"), 0, 100);
		s_BoostSelectionWindow.m_SelectedBoostSprite = Sprite(go, "SelectedBoost", "boost_nothing", -150, 0);
		s_BoostSelectionWindow.m_SelectedBoostDescription = Label(go, "Description", Localization.Get("Boost_Choose"), 50, 0);
		s_BoostSelectionWindow.m_Coin = Sprite(go, "Coin", "coin", 0, -60).gameObject;
		s_BoostSelectionWindow.m_UseCost = Label(go, "UseCost", "0", 60, -60);
		Button(go, "OKButton", s_BoostSelectionWindow, "OnConfirmSelection", -100, -140);
		Button(go, "CancelButton", s_BoostSelectionWindow, "OnCancelSelection", 100, -140);

		s_UpgradePurchaseWindow = Popup<UpgradePurchaseWindow>("UpgradePurchaseWindow");
		go = s_UpgradePurchaseWindow.gameObject;
		Label(go, "Question", Localization.Get("Upgrade_Buy"), 0, 140);
		// The sprite name and the description start empty, and Program.Look lists no sprite or
		// label while its text is empty.
		s_UpgradePurchaseWindow.m_UpgradeSprite = Sprite(go, "Upgrade", "", 0, 70);
		s_UpgradePurchaseWindow.m_DescriptionLabel = Label(go, "Description", "", 0, 0);
		s_UpgradePurchaseWindow.m_CostLabel = Label(go, "Cost", "0", 0, -50);
		s_UpgradePurchaseWindow.m_ConfirmButton = Button(go, "BuyButton", s_UpgradePurchaseWindow, "OnConfirmPurchase", -100, -120);
		Button(go, "CancelButton", s_UpgradePurchaseWindow, "OnCancelPurchase", 100, -120);

		CharacterScreen screen = Screen<CharacterScreen>("CharacterScreen", ScreenSystem.ScreenId.Character);
		GameObject root = screen.gameObject;
		// CharacterScreen.Open stacks one ShopItemButton per item, each 50 lower than the last;
		// with the ten items of InitItems the last sits at local -450, so at y 150 - 450 = -300.
		screen.m_ShopItemList = Prefab.Child(root, "ShopItems");
		Place(screen.m_ShopItemList, 560, 150);
		ShopItemButton item = Prefab.Create<ShopItemButton>("ShopItemButton");
		item.gameObject.AddComponent<BoxCollider>();
		item.gameObject.AddComponent<UISprite>().spriteName = "shop_item";
		Place(item.m_CostLabel.gameObject, 0, -20);
		item.m_Lock.AddComponent<UISprite>().spriteName = "boost_slot_locked";
		item.m_Owned.AddComponent<UISprite>().spriteName = "checkbox";
		Place(item.m_Owned, 60, 0);
		// Shop items open the same upgrade purchase window as the upgrade buttons below.
		item.m_PurchaseWindowPrefab = s_UpgradePurchaseWindow;
		screen.m_ShopItemButtonPrefab = item;
		Label(root, "Title", Localization.Get("Character_Title"), 0, 320);
		Button(root, "BackButton", screen, "OnBackButton", -560, 320);

		// Entry i is the price of slot i + 1, matching InventoryButton.m_Idx and the 1-based slots
		// that GameScreen.Open checks; the slots sit at x 100, 280 and 460.
		int[] slotCosts = { 500, 1500, 3000 };
		screen.m_PlayerInventory = new GameObject[slotCosts.Length];
		for (int i = 0; i < slotCosts.Length; i++)
		{
			InventoryButton slot = Prefab.Child<InventoryButton>(root, "BoostSlot" + (i + 1));
			Place(slot.gameObject, 100 + 180 * i, 220);
			slot.gameObject.AddComponent<BoxCollider>();
			slot.m_Idx = i + 1;
			slot.m_Cost = slotCosts[i];
			slot.m_BoostPurchaseWindowPrefab = s_BoostPurchaseWindow;
			slot.m_BoostSelectionWindowPrefab = s_BoostSelectionWindow;
			slot.m_BoostSprite = Sprite(slot.gameObject, "Boost", "boost_nothing", 0, 0);
			// The cost label is a child of the lock, so when UnlockButton hides the lock it hides
			// the price with it.
			slot.m_Lock = Sprite(slot.gameObject, "Lock", "boost_slot_locked", 0, 0).gameObject;
			Label(slot.m_Lock, "Cost", slotCosts[i].ToString(), 0, -60);
			screen.m_PlayerInventory[i] = slot.gameObject;
		}

		screen.m_CharacterDisplay = Prefab.Child<CharacterDisplay>(root, "CharacterDisplay");
		Place(screen.m_CharacterDisplay.gameObject, -400, 60);
		screen.m_CharacterDisplay.gameObject.AddComponent<UISprite>().spriteName = "character";
		screen.m_UpgradeSelectionWindow = Prefab.Child<UpgradeSelectionWindow>(root, "UpgradeSelectionWindow");
		Place(screen.m_UpgradeSelectionWindow.gameObject, 250, -60);

		// Casting i back to the enum assumes its values run from 0 without gaps;
		// CharacterDisplay.UpdateDisplay reads m_UpgradeSprites by the same index.
		int count = System.Enum.GetValues(typeof(PlayerUpgrade.UpgradeType)).Length;
		screen.m_CharacterDisplay.m_UpgradeSprites = new UISprite[count];
		screen.m_UpgradeSelectionWindow.m_UpgradeButtons = new PlayerUpgradeButton[count];
		for (int i = 0; i < count; i++)
		{
			PlayerUpgrade.UpgradeType type = (PlayerUpgrade.UpgradeType)i;
			PlayerUpgradeButton button = Prefab.Child<PlayerUpgradeButton>(screen.m_UpgradeSelectionWindow.gameObject, type.ToString());
			// Three columns 130 apart: for i = 4, x is (4 % 3 - 1) * 130 = 0 and y is 100 - 1 *
			// 130 = -30.
			Place(button.gameObject, (i % 3 - 1) * 130, 100 - (i / 3) * 130);
			button.gameObject.AddComponent<BoxCollider>();
			// The PlayerUpgrade on each button supplies the sprite name used for its icon and,
			// with a character_ prefix, for the matching sprite on the character.
			button.m_Item = button.gameObject.AddComponent<PlayerUpgrade>();
			button.m_Item.SetUpgradeType(type);
			button.m_UpgradeIcon = Sprite(button.gameObject, "Icon", button.m_Item.GetSpriteName(), 0, 0);
			button.m_QuestionmarkIcon = Sprite(button.gameObject, "Questionmark", "questionmark", 0, 0);
			button.m_Checkbox = Sprite(button.gameObject, "Checkbox", "checkbox", 40, -40);
			button.m_CharacterDisplay = screen.m_CharacterDisplay;
			button.m_UpgradeSelectionWindow = screen.m_UpgradeSelectionWindow;
			button.m_ConfirmationWindowPrefab = s_UpgradePurchaseWindow.gameObject;
			screen.m_UpgradeSelectionWindow.m_UpgradeButtons[i] = button;

			// The character sprites sit in one row 50 apart, starting at x -200, relative to the
			// display.
			screen.m_CharacterDisplay.m_UpgradeSprites[i] = Sprite(screen.m_CharacterDisplay.gameObject, type.ToString(), "character_" + button.m_Item.GetSpriteName(), -200 + 50 * i, -200);
		}
	}

	/// <summary>
	/// A window asset: a background that takes the taps behind it, with the window's script on it.
	/// The caller sets every field, so no placeholder stands in for one.
	/// </summary>
	static T Popup<T>(string name) where T : MonoBehaviour
	{
		// Creating the object around a BoxCollider gives the background its collider first; the
		// script is added last, and the script, not the object, is returned.
		GameObject go = Prefab.Create<BoxCollider>(name).gameObject;
		go.AddComponent<UISprite>().spriteName = "popup_window";
		return go.AddComponent<T>();
	}
}
