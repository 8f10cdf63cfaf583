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
