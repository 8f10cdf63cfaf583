/*
 * A boost slot on the character screen. UpdateInventoryButton shows the boost the player has
 * chosen for the slot. A tap opens the selection window if the player owns the slot, or else the
 * purchase window with the slot's cost, and both windows are given the slot number and the
 * CharacterScreen above the button.
 */
using UnityEngine;

/// <summary>
/// One boost slot: a tap buys it while locked and picks its boost once unlocked.
/// </summary>
public class InventoryButton : MonoBehaviour
{
	// Slot 1 to 3.
	public int m_Idx;
	public int m_Cost;

	public UISprite m_BoostSprite;
	public GameObject m_Lock;

	public BoostPurchaseWindow m_BoostPurchaseWindowPrefab;
	public BoostSelectionWindow m_BoostSelectionWindowPrefab;

	public void UnlockButton()
	{
		NGUITools.SetActive(m_Lock, false);
	}

	public void UpdateInventoryButton(int idx)
	{
		m_BoostSprite.spriteName = BoobRescuePlayer.GetPlayer().GetBoostButtonSelectedBoost(idx).sSpriteName;
	}

	void OnClick()
	{
		// Windows go under the interface root, which is where CharacterScreen.Close looks for them
		// to destroy.
		GameObject root = NGUITools.FindInParents<UIRoot>(gameObject).gameObject;
		CharacterScreen screen = NGUITools.FindInParents<CharacterScreen>(gameObject);

		if (BoobRescuePlayer.GetPlayer().GetBoostButtonUnlocked(m_Idx))
		{
			NGUITools.AddChild(root, m_BoostSelectionWindowPrefab.gameObject).GetComponent<BoostSelectionWindow>().Init(m_Idx, screen);
		}
		else
		{
			NGUITools.AddChild(root, m_BoostPurchaseWindowPrefab.gameObject).GetComponent<BoostPurchaseWindow>().Init(m_Idx, m_Cost, screen);
		}
	}
}
