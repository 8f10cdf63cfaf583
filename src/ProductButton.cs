/*
 * Fills one shop button, either from a store product or, with InitPC, from a fixed index mapping
 * with placeholder texts, and forwards clicks to the shop screen. SetImage uses the product ID as
 * the sprite name, then greys out and disables the ad-free button once the player owns it.
 */
using UnityEngine;

public class ProductButton : MonoBehaviour 
{
	public string m_productID;
	
	public UILabel m_LabelRealMoneyPrice;
	public UILabel m_ProductDescription;
	public UILabel m_ProductName;
	public UISprite m_ProdcutImage;
	public UISprite m_AlreadyBought;
	public UISprite m_PriceLabelBG;
	
	public RealMoneyShopScreen m_ShopScreen;
	
	
	int m_PointValue;
	public string m_RealMoneyPrice;
	
	public RealMoneyShopScreen.SProductDesc m_Product;
	
	public void SetImage(string productID)
	{
		m_ProdcutImage.spriteName = productID;
		NGUITools.SetActive(m_AlreadyBought.gameObject, false);
		if(productID == PaymentSystem.ADDFREE)
		{
			if(BoobRescuePlayer.GetPlayer().IsGameAdFree())
			{
				NGUITools.SetActive(m_AlreadyBought.gameObject, true);
				m_PriceLabelBG.color = Color.gray;
				// Disabling the collider stops clicks reaching this button; the else branch
				// re-enables it but leaves the colours unchanged.
				GetComponent<BoxCollider>().enabled = false;
				gameObject.GetComponent<UISprite>().color = Color.gray;
			}
			else
			{
				GetComponent<BoxCollider>().enabled = true;
			}
		}
		
	}
	
	public void InitPC(int idx, RealMoneyShopScreen shopscreen)
	{
		m_ShopScreen = shopscreen;
		
		m_LabelRealMoneyPrice.text = "0.0";
		m_ProductName.text = "NO PRODUCT";
		m_ProductDescription.text = "No store connection on PC. Use Android or iOS to test purchases.";
		
		// Index 0 to 3 maps to small, medium, large and ad-free; any other index leaves the image
		// and ID unchanged. m_Product is not set here.
		switch(idx)
		{
		case 0:
			{
				SetImage(PaymentSystem.BP_SMALL);
				m_productID = PaymentSystem.BP_SMALL;
				break;
			}
		case 1:
			{
				SetImage(PaymentSystem.BP_MEDIUM);
				m_productID = PaymentSystem.BP_MEDIUM;
				break;
			}
		case 2:
			{
				SetImage(PaymentSystem.BP_LARGE);
				m_productID = PaymentSystem.BP_LARGE;
				break;
			}
		case 3:
			{
				SetImage(PaymentSystem.ADDFREE);
				m_productID = PaymentSystem.ADDFREE;
				break;
			}
		}
	}
	
	public void InitProduct(RealMoneyShopScreen.SProductDesc product, RealMoneyShopScreen shopscreen)
	{
		m_Product = product;
		m_ShopScreen = shopscreen;
		
		// PaymentSystem leaves currencySymbol empty, so the label starts with a space.
		m_LabelRealMoneyPrice.text = product.currencySymbol + " " + product.price;
		m_RealMoneyPrice = product.price;
		m_ProductName.text = product.title;
		if(product.id == PaymentSystem.ADDFREE)
		{
			m_ProductDescription.text = Localization.Get("Product_AdFree");
		}
		else
		{
			m_ProductDescription.text = product.description;
		}
			

		SetImage(product.id);
		m_productID = product.id;
	}
	
	void OnClick()
	{
		m_ShopScreen.ProductButtonClicked(this);
	}

}
