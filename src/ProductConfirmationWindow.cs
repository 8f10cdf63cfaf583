/*
 * Confirmation popup for a shop purchase. Init copies the image, text and price from the clicked
 * ProductButton, and confirming asks the shop screen to buy that button's product and hides the
 * window.
 */
using UnityEngine;

public class ProductConfirmationWindow : MonoBehaviour 
{

	public UIButton m_CancelButton;
	public UIButton m_ConfirmButton;
	
	public UISprite m_ProductImage;
	public UILabel m_ProductDescription;
	public UILabel m_RealmoneyPrice;

	public RealMoneyShopScreen m_ShopScreen;
	public ProductButton m_ProductButton;

	public void Init(ProductButton button, RealMoneyShopScreen shopscreen)
	{
		m_ShopScreen = shopscreen;
		m_ProductButton = button;
		m_ProductImage.spriteName = button.m_productID;
		// The product name is the fallback; the checks below replace it with localized text chosen
		// by m_Product.id, not m_productID.
		m_ProductDescription.text = button.m_ProductName.text;
		
		if(button.m_Product.id == PaymentSystem.BP_SMALL)
		{
			m_ProductDescription.text = Localization.Get("Product_1000_BP");
		}
		if(button.m_Product.id == PaymentSystem.BP_MEDIUM)
		{
			m_ProductDescription.text = Localization.Get("Product_5000_BP");
		}
		if(button.m_Product.id == PaymentSystem.BP_LARGE)
		{
			m_ProductDescription.text = Localization.Get("Product_15000_BP");
		}
		if(button.m_Product.id == PaymentSystem.ADDFREE)
		{
			m_ProductDescription.text = Localization.Get("Product_AdFree");
		}
		
		m_RealmoneyPrice.text = button.m_Product.currencySymbol + " " + button.m_Product.price;
	}
	
	public void ConfirmPurchase()
	{
		m_ShopScreen.PurchaseProduct(m_ProductButton);
		// Only deactivated, not destroyed.
		NGUITools.SetActive(gameObject, false);
	}
	
	public void CancelPurchase()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
