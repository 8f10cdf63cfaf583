using UnityEngine;

/// <summary>
/// Confirms buying an upgrade with points.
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

	public void Init(PlayerUpgrade item)
	{
		m_Item = item;
		m_CostLabel.text = item.GetCost().ToString();
		m_DescriptionLabel.text = item.GetDescription();
		m_UpgradeSprite.spriteName = item.GetSpriteName();

		// Only enabled while points cover the cost; OnConfirmPurchase does not check again.
		m_ConfirmButton.isEnabled = BoobRescuePlayer.GetPlayer().GetBoobiePoints() >= item.GetCost();
	}

	public void OnConfirmPurchase()
	{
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
