using UnityEngine;

/// <summary>
/// The boost slots, the upgrades to buy and the character wearing the owned ones.
/// </summary>
public class CharacterScreen : BoobResuceScreen
{
	// The three boost slot buttons, slot 1 first.
	public GameObject[] m_PlayerInventory;
	public UpgradeSelectionWindow m_UpgradeSelectionWindow;
	public CharacterDisplay m_CharacterDisplay;
	// The shop items are listed under it, one below the other.
	public GameObject m_ShopItemList;
	public ShopItemButton m_ShopItemButtonPrefab;

	public override void Open()
	{
		foreach (GameObject slot in m_PlayerInventory)
		{
			InventoryButton button = slot.GetComponent<InventoryButton>();
			if (BoobRescuePlayer.GetPlayer().GetBoostButtonUnlocked(button.m_Idx))
			{
				button.UnlockButton();
			}
			button.UpdateInventoryButton(button.m_Idx);
		}
		m_UpgradeSelectionWindow.UpdateUpgradeButtons();
		m_CharacterDisplay.UpdateDisplay();

		BetterList<BoobRescueItem.ItemDefinition> items = BoobRescueItem.Item().m_ItemList;
		for (int i = 0; i < items.size; i++)
		{
			GameObject item = NGUITools.AddChild(m_ShopItemList, m_ShopItemButtonPrefab.gameObject);
			item.transform.localPosition = new Vector3(0, -50 * i, 0);
			item.GetComponent<ShopItemButton>().Init(items[i]);
		}
		UpdateShopItems();
	}

	public void UpdateShopItems()
	{
		foreach (ShopItemButton item in m_ShopItemList.GetComponentsInChildren<ShopItemButton>(true))
		{
			item.UpdateItemButton();
		}
	}

	/// <summary>
	/// The slot and purchase windows open under the interface root, so they close with the screen.
	/// </summary>
	public override void Close()
	{
		foreach (MonoBehaviour window in transform.parent.GetComponentsInChildren<MonoBehaviour>())
		{
			if (window is BoostPurchaseWindow || window is BoostSelectionWindow || window is UpgradePurchaseWindow)
			{
				NGUITools.Destroy(window.gameObject);
			}
		}
		base.Close();
	}

	public void OnBackButton()
	{
		m_ScreenSystem.SwitchToScreen(ScreenSystem.ScreenId.Main, null);
	}

	public override void HandleSystemKey(string key)
	{
		if (key == "escape")
		{
			OnBackButton();
		}
	}
}
