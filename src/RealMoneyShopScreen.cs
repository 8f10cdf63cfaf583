using UnityEngine;

/// <summary>
/// Products bought with real money: the store's products when it is connected, else four
/// placeholders.
/// </summary>
public class RealMoneyShopScreen : BoobResuceScreen
{
	public struct SProductDesc
	{
		public string title;
		public string description;
		public string price;
		public string currencySymbol;
		public string id;
	}

	// The open shop, or null; set on Open and cleared on Close.
	static RealMoneyShopScreen m_OpenShop = null;

	public UIGrid m_ProductGrid;
	public ProductButton m_ProductButtonPrefab;
	public ProductConfirmationWindow m_ConfirmationWindow;

	public override void Open()
	{
		m_OpenShop = this;

		if (PaymentSystem.IsConnected())
		{
			for (int i = 0; i < PaymentSystem.GetProductCount(); i++)
			{
				AddProductButton(i).InitProduct(PaymentSystem.GetProductByIdx(i), this);
			}
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				AddProductButton(i).InitPC(i, this);
			}
		}
	}

	public override void Close()
	{
		m_OpenShop = null;
		base.Close();
	}

	ProductButton AddProductButton(int i)
	{
		GameObject button = NGUITools.AddChild(m_ProductGrid.gameObject, m_ProductButtonPrefab.gameObject);
		button.transform.localPosition = new Vector3(-450 + 300 * i, 0, 0);
		return button.GetComponent<ProductButton>();
	}

	public void ProductButtonClicked(ProductButton button)
	{
		NGUITools.SetActive(m_ConfirmationWindow.gameObject, true);
		m_ConfirmationWindow.Init(button, this);
	}

	public void PurchaseProduct(ProductButton button)
	{
		PaymentSystem.PurchaseProduct(button.m_productID);
	}

	/// <summary>
	/// Redraws the open shop's buttons, which greys the ad-free one once bought; does nothing
	/// while no shop is open.
	/// </summary>
	public static void UpdateAdFreeStatic()
	{
		if (m_OpenShop != null)
		{
			foreach (ProductButton button in m_OpenShop.m_ProductGrid.GetComponentsInChildren<ProductButton>())
			{
				button.SetImage(button.m_productID);
			}
		}
	}

	public void OnBackButton()
	{
		m_ScreenSystem.SwitchToScreen(m_ScreenSystem.m_RealMoneyShopReturnScreen, null);
	}

	public override void HandleSystemKey(string key)
	{
		if (key == "escape")
		{
			OnBackButton();
		}
	}
}
