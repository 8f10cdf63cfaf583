using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One chapter of the story; its levels are its children.
/// </summary>
public class BoobRescueChapter : MonoBehaviour
{
	public int m_Index;
	public bool m_Unlocked = false;
	public bool m_ReadyToUnlock = false;
	public int m_RequiredStars = 0;
	public List<PlayerUpgrade.UpgradeType> m_RequiredUpgrades = new List<PlayerUpgrade.UpgradeType>();

	/// <summary>
	/// Index is the chapter's place in the whole story, starting at 1.
	/// </summary>
	public void Init(int index)
	{
		m_Index = index;
	}
}
