using UnityEngine;

/// <summary>
/// The character with the upgrades the player owns.
/// </summary>
public class CharacterDisplay : MonoBehaviour
{
	// One per PlayerUpgrade.UpgradeType, in its order.
	public UISprite[] m_UpgradeSprites;

	public void UpdateDisplay()
	{
		for (int i = 0; i < m_UpgradeSprites.Length; i++)
		{
			NGUITools.SetActive(m_UpgradeSprites[i].gameObject, BoobRescuePlayer.GetPlayer().HasItem((PlayerUpgrade.UpgradeType)i));
		}
	}
}
