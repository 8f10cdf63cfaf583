/*
 * A confirmation window set up by one of two Init overloads, for an upgrade or for a shop item.
 * OnConfirmPurchase takes the shop path whenever a shop item was set, refreshes the screen that
 * supplied it, and destroys the window. Cancel only destroys the window.
 */
using UnityEngine;

/// <summary>
/// Confirms buying an upgrade, or an item of the shop list, with points.
/// </summary>
public class UpgradePurchaseWindow : MonoBehaviour
{
	public CharacterDisplay m_CharacterDisplay;
	public UpgradeSelectionWindow m_UpgradeSelectionWindow;

	public UILabel m_CostLabel;
	public UILabel m_DescriptionLabel;
	public UISprite m_UpgradeSprite;
	public UIButton m_ConfirmButton;

	PlayerUpgrade m_Item;
	BoobRescueItem.ItemDefinition m_ShopItem;
	CharacterScreen m_CharacterScreen;

	public void Init(PlayerUpgrade item)
	{
		m_Item = item;
		m_CostLabel.text = item.GetCost().ToString();
		m_DescriptionLabel.text = item.GetDescription();
		m_UpgradeSprite.spriteName = item.GetSpriteName();

		// Only enabled while points cover the cost; OnConfirmPurchase does not check again.
		m_ConfirmButton.isEnabled = BoobRescuePlayer.GetPlayer().GetBoobiePoints() >= item.GetCost();
	}

	public void Init(BoobRescueItem.ItemDefinition item, CharacterScreen screen)
	{
		m_ShopItem = item;
		m_CharacterScreen = screen;
		m_CostLabel.text = item.iCost.ToString();
		m_DescriptionLabel.text = Localization.Get("Item_" + item.Identifier);
		m_ConfirmButton.isEnabled = BoobRescuePlayer.GetPlayer().GetBoobiePoints() >= item.iCost;
	}

	public void OnConfirmPurchase()
	{
		// A shop item takes precedence even if Init(PlayerUpgrade) ran earlier, because neither
		// field is ever cleared.
		if (m_ShopItem != null)
		{
			BoobRescuePlayer.GetPlayer().BuyItemFromShop(m_ShopItem);
			m_CharacterScreen.UpdateShopItems();
			NGUITools.Destroy(gameObject);
			return;
		}

		// Points, ownership and the saved profile change before the refresh below, so
		// UpdateUpgradeButtons, which reads each button's IsOwned, marks this upgrade owned and
		// offers the next one.
		BoobRescuePlayer.GetPlayer().RemoveBoobiePoints(m_Item.GetCost());
		BoobRescuePlayer.GetPlayer().AddItem(m_Item.GetUpgradeType());
		BoobRescuePlayer.GetPlayer().SavePlayerProfile();

		m_UpgradeSelectionWindow.UpdateUpgradeButtons();
		m_CharacterDisplay.UpdateDisplay();
		NGUITools.Destroy(gameObject);
	}

	public void OnCancelPurchase()
	{
		NGUITools.Destroy(gameObject);
	}
}
