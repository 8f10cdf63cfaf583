/*
 * Drives the real-money shop, the purchase flow, purchases restored at start-up, the points
 * display, the quit window and screen switching through the GameTest input helpers. The shop is
 * opened by clicking the "BoobiePoints(Clone)" display, and its products are read as the
 * ProductButton children of the product grid. Store state is seeded through GoogleIAB: catalogue
 * entries and owned purchases in the callback given to Restart, approvals directly before a
 * purchase. Buy then drives a purchase through the product's confirmation window.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Queried again on each call, so it finds whichever grid is active at that moment; the order
	/// is the grid's child order, which the index-based assertions rely on.
	/// </summary>
	static ProductButton[] Products()
	{
		return GameObject.Find("m_ProductGrid").GetComponentsInChildren<ProductButton>();
	}

	/// <summary>
	/// The description is derived from the title, for example "Medium pack" gives "Medium pack for
	/// you".
	/// </summary>
	static GoogleSkuInfo Sku(string id, string title, string price)
	{
		GoogleSkuInfo sku = new GoogleSkuInfo();
		sku.productId = id;
		sku.title = title;
		sku.description = title + " for you";
		sku.price = price;
		return sku;
	}

	/// <summary>
	/// Clicking the product opens its confirmation window and BuyButton confirms it; the 0.1 s of
	/// frames gives the purchase result time to reach the player before the caller asserts.
	/// </summary>
	static void Buy(ProductButton button)
	{
		Click(button.gameObject);
		Click("BuyButton");
		Frames(0.1f);
	}

	[Fact]
	public void WithoutAStoreTheShopShowsFourPlaceholdersThatBuyNothingAndBackReturns()
	{
		Click("PlayButton");
		Click("BoobiePoints(Clone)");
		Assert.NotNull(Current<RealMoneyShopScreen>());
		Assert.Equal(new[] { "bp_small", "bp_medium", "bp_large", "addfree" }, Products().Select(p => p.m_productID));
		// With no catalogue, each of the four slots keeps its placeholder name.
		Assert.All(Products(), p => Assert.Equal("NO PRODUCT", p.m_ProductName.text));

		Click(Products()[3].gameObject);
		Assert.Equal("NO PRODUCT", Label("Description"));
		Click("CancelButton");
		Assert.Null(GameObject.Find("ProductConfirmationWindow"));
		// Buying a placeholder grants nothing: points stay 0 and ads stay on.
		Buy(Products()[0]);
		Buy(Products()[3]);
		Assert.Equal(0, Player.GetBoobiePoints());
		Assert.False(Player.IsGameAdFree());

		// The shop was opened from the levels screen, so Back leads there.
		Click("BoobiePoints(Clone)");
		Click("BackButton");
		Assert.NotNull(Current<LevelsScreen>());
	}

	[Fact]
	public void AStoreCatalogueShowsItsProductsAndPaidPurchasesArrive()
	{
		// The catalogue has no bp_small, and the grid then lists only the three entries in the
		// order they were added.
		Restart(() =>
		{
			GoogleIAB.AddCatalogueEntry(Sku("bp_medium", "Medium pack", "$1.99"));
			GoogleIAB.AddCatalogueEntry(Sku("bp_large", "Large pack", "$4.99"));
			GoogleIAB.AddCatalogueEntry(Sku("addfree", "No ads", "$0.99"));
		});
		Click("BoobiePoints(Clone)");
		ProductButton[] products = Products();
		Assert.Equal(new[] { "Medium pack", "Large pack", "No ads" }, products.Select(p => p.m_ProductName.text));
		// The price label prefixes the store price with a space: "$1.99" becomes " $1.99".
		Assert.Equal(" $1.99", products[0].m_LabelRealMoneyPrice.text);

		Click(products[0].gameObject);
		// The confirmation shows the points the pack grants, not the catalogue description.
		Assert.Equal("5,000 points", Label("Description"));
		Assert.Equal(" $1.99", Label("Price"));
		// Without an approval the purchase grants nothing.
		Click("BuyButton");
		Frames(0.1f);
		Assert.Equal(0, Player.GetBoobiePoints());

		GoogleIAB.ApprovePurchase("bp_medium");
		GoogleIAB.ApprovePurchase("addfree");
		Buy(products[0]);
		Assert.Equal(5000, Player.GetBoobiePoints());
		// The ad-free purchase is persisted in PlayerPrefs, and only its own button is marked
		// bought, loses its collider and is greyed.
		Buy(products[2]);
		Assert.True(Player.IsGameAdFree() && AdSystem.m_instance.m_AdFree);
		Assert.Equal(1, PlayerPrefs.GetInt("adfree"));
		Assert.True(products[2].m_AlreadyBought.gameObject.activeSelf);
		Assert.False(products[2].GetComponent<BoxCollider>().enabled);
		Assert.Equal(Color.gray, products[2].GetComponent<UISprite>().color);
		Assert.False(products[0].m_AlreadyBought.gameObject.activeSelf);
	}

	[Fact]
	public void UnconsumedPurchasesAreAppliedOnceAtStart()
	{
		Restart(() =>
		{
			// Owned but unconsumed purchases: bp_small is worth 1000 points.
			GoogleIAB.AddOwnedPurchase("bp_small");
			GoogleIAB.AddOwnedPurchase("addfree");
		});
		Frames(0.5f);

		Assert.Equal(1000, Player.GetBoobiePoints());
		Assert.True(Player.IsGameAdFree() && AdSystem.m_instance.m_AdFree);
		// A second check must not credit the consumed pack again, so the total stays 1000.
		PaymentSystem.CheckUnconsumedItems();
		Frames(0.5f);
		Assert.Equal(1000, Player.GetBoobiePoints());
	}

	[Fact]
	public void ThePointsDisplayShowsThePointsAndPlaysItsEffectOnlyWhenTheyRise()
	{
		BoobiePoints display = GameObject.Find("BoobiePoints(Clone)").GetComponent<BoobiePoints>();
		Assert.Equal("0", display.m_AmountLabel.text);
		Assert.False(display.m_UpdateFX.gameObject.activeSelf);

		GoogleIAB.ApprovePurchase("bp_small");
		Click("BoobiePoints(Clone)");
		Buy(Products()[0]);
		Assert.Equal("1000", display.m_AmountLabel.text);
		// The effect and scale tween start only on a rise and have ended after 2 s.
		Assert.True(display.m_UpdateFX.gameObject.activeSelf && display.m_TweenScale.enabled);
		Frames(2f);
		Assert.False(display.m_UpdateFX.gameObject.activeSelf);

		// A fall updates the label to 500 without starting the effect.
		Player.RemoveBoobiePoints(500);
		Frames(0.1f);
		Assert.Equal("500", display.m_AmountLabel.text);
		Assert.False(display.m_UpdateFX.gameObject.activeSelf || display.m_TweenScale.enabled);
	}

	[Fact]
	public void TheBackKeyOpensTheQuitWindowWhichCancelsAndQuits()
	{
		Input.PressKey(KeyCode.Escape);
		Frames(0.1f);
		Input.PressKey(KeyCode.Escape);
		Frames(0.1f);
		// After two presses exactly one quit window exists.
		Assert.Single(Screens.GetComponentsInChildren<QuitWindow>());
		Click("m_CancelButton");
		Assert.Empty(Screens.GetComponentsInChildren<QuitWindow>());

		Input.PressKey(KeyCode.Escape);
		Frames(0.1f);
		Assert.False(Application.quitRequested);
		Click("m_QuitButton");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void EachSwitchMakesANewScreenAnchoredToTheRootAndAGivenLevelBecomesCurrent()
	{
		GameObject main = Screens.GetCurrentScreen();
		Screen.SetResolution(800, 600, true);
		Click("PlayButton");
		// Unity's overloaded equality makes a destroyed object compare equal to null, so this
		// checks that the previous screen was destroyed.
		Assert.True(main == null);
		UIWidget levels = Screens.GetCurrentScreen().GetComponent<UIWidget>();
		// The new screen is stretched to the 800-pixel width set just above.
		Assert.Equal(800, levels.width);
		Assert.Equal(Screens.transform, levels.transform.parent);

		// Level 1-2 does not leave the levels screen, while 1-1 opens the X-ray screen and sets
		// level and chapter, where chapter index 0 holds chapter 1.
		Current<LevelsScreen>().PlayLevel(Level(1, 2));
		Assert.NotNull(Current<LevelsScreen>());
		Current<LevelsScreen>().PlayLevel(Level(1, 1));
		Assert.NotNull(Current<XRayScreen>());
		Assert.Equal(Level(1, 1), World.m_CurrentLevel);
		Assert.Equal(World.GetChapter(0), World.m_CurrentChapter);
	}
}
