/*
 * Builds the real-money shop screen, the product button its grid clones, and the confirmation
 * window under the screen. The window starts inactive until a product tap opens it.
 */
using UnityEngine;

public static partial class GamePrefabs
{
	static ProductButton s_ProductButton;

	static void BuildShopScreen()
	{
		// ProductButton's own OnClick takes the tap, so it has a collider and no UIButton.
		s_ProductButton = Prefab.Create<ProductButton>("ProductButton");
		s_ProductButton.gameObject.AddComponent<UISprite>().spriteName = "product_button";
		s_ProductButton.gameObject.AddComponent<BoxCollider>();
		// The name sits on top, then the image, description and price stacked downward; the price
		// background and price label share one spot so the label sits on it.
		Place(s_ProductButton.m_ProductName.gameObject, 0, 130);
		Place(s_ProductButton.m_ProdcutImage.gameObject, 0, 50);
		s_ProductButton.m_AlreadyBought.spriteName = "already_bought";
		Place(s_ProductButton.m_AlreadyBought.gameObject, 60, 10);
		Place(s_ProductButton.m_ProductDescription.gameObject, 0, -40);
		s_ProductButton.m_PriceLabelBG.spriteName = "price_background";
		Place(s_ProductButton.m_PriceLabelBG.gameObject, 0, -120);
		Place(s_ProductButton.m_LabelRealMoneyPrice.gameObject, 0, -120);

		RealMoneyShopScreen screen = Screen<RealMoneyShopScreen>("RealMoneyShopScreen", ScreenSystem.ScreenId.RealMoneyShop);
		GameObject root = screen.gameObject;
		Label(root, "Title", Localization.Get("Shop_Title"), 0, 320);
		Button(root, "BackButton", screen, "OnBackButton", -560, 320);
		// Open clones this once per product into the grid.
		screen.m_ProductButtonPrefab = s_ProductButton;
		Place(screen.m_ProductGrid.gameObject, 0, 20);

		ProductConfirmationWindow window = Prefab.Child<ProductConfirmationWindow>(root, "ProductConfirmationWindow");
		GameObject go = window.gameObject;
		go.AddComponent<UISprite>().spriteName = "popup_window";
		go.AddComponent<BoxCollider>();
		// The image and texts start blank in the prefab.
		window.m_ProductImage = Sprite(go, "ProductImage", "", 0, 90);
		window.m_ProductDescription = Label(go, "Description", "", 0, 20);
		window.m_RealmoneyPrice = Label(go, "Price", "", 0, -40);
		window.m_ConfirmButton = Button(go, "BuyButton", window, "ConfirmPurchase", -100, -120);
		window.m_CancelButton = Button(go, "CancelButton", window, "CancelPurchase", 100, -120);
		// Hidden in the prefab; ProductButtonClicked activates it and then calls Init.
		go.SetActive(false);
		screen.m_ConfirmationWindow = window;
	}
}
