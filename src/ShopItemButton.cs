using UnityEngine;

/// <summary>
/// One item of the shop list with its cost: locked until an earlier item is bought, ticked once
/// owned, and a tap on one that can be bought asks to buy it.
/// </summary>
public class ShopItemButton : MonoBehaviour
{
	public UILabel m_NameLabel;
	public UILabel m_CostLabel;
	public GameObject m_Lock;
	public GameObject m_Owned;

	public UpgradePurchaseWindow m_PurchaseWindowPrefab;

	BoobRescueItem.ItemDefinition m_Item;

	public void Init(BoobRescueItem.ItemDefinition item)
	{
		m_Item = item;
		name = item.Identifier.ToString();
		m_NameLabel.text = Localization.Get("Item_" + name);
		m_CostLabel.text = item.iCost.ToString();
	}

	public void UpdateItemButton()
	{
		NGUITools.SetActive(m_Lock, !m_Item.bUnlocked);
		NGUITools.SetActive(m_Owned, m_Item.bPurchased);
	}

	void OnClick()
	{
		if (m_Item.bUnlocked && !m_Item.bPurchased)
		{
			GameObject root = NGUITools.FindInParents<UIRoot>(gameObject).gameObject;
			NGUITools.AddChild(root, m_PurchaseWindowPrefab.gameObject).GetComponent<UpgradePurchaseWindow>().Init(m_Item, NGUITools.FindInParents<CharacterScreen>(gameObject));
		}
	}
}
