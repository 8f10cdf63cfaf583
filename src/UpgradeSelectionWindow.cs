using UnityEngine;

/// <summary>
/// The upgrades in the order they are bought.
/// </summary>
public class UpgradeSelectionWindow : MonoBehaviour
{
	// One per PlayerUpgrade.UpgradeType, in its order.
	public PlayerUpgradeButton[] m_UpgradeButtons;

	/// <summary>
	/// Owned upgrades show as owned; the first one not owned can be bought, the next shows as a
	/// question mark and the rest are hidden. The type is set here because PlayerUpgrade keeps it
	/// in fields a copy of the prefab does not get.
	/// </summary>
	public void UpdateUpgradeButtons()
	{
		int notOwned = 0;
		for (int i = 0; i < m_UpgradeButtons.Length; i++)
		{
			PlayerUpgradeButton button = m_UpgradeButtons[i];
			button.m_Item.SetUpgradeType((PlayerUpgrade.UpgradeType)i);

			if (button.IsOwned())
			{
				button.SetState(PlayerUpgradeButton.UpgradeState.OWNED);
			}
			else
			{
				if (notOwned == 0)
				{
					button.SetState(PlayerUpgradeButton.UpgradeState.AVAILABLE);
				}
				else if (notOwned == 1)
				{
					button.SetState(PlayerUpgradeButton.UpgradeState.VISIBLE);
				}
				else
				{
					button.SetState(PlayerUpgradeButton.UpgradeState.INVISIBLE);
				}
				notOwned++;
			}
			button.UpdateState();
		}
	}
}
