using UnityEngine;
using System.Text;

/// <summary>
/// The level list. Opening it unlocks the chapters the world has marked ready.
/// </summary>
public class LevelsScreen : BoobResuceScreen
{
	public UILabel m_LevelList;

	public override void Open()
	{
		for (int i = 0; i < m_BoobWorld.GetNumberOfChapters(); i++)
		{
			BoobRescueChapter chapter = m_BoobWorld.GetChapter(i);
			if (chapter.m_ReadyToUnlock && !chapter.m_Unlocked)
			{
				m_BoobWorld.UnlockChapter(chapter);
			}
		}

		StringBuilder list = new StringBuilder();
		for (int i = 0; i < m_BoobWorld.GetNumberOfChapters(); i++)
		{
			BoobRescueChapter chapter = m_BoobWorld.GetChapter(i);
			list.Append(Localization.Get("Chapter") + " " + chapter.m_Index + ":");
			foreach (BoobRescueLevel level in chapter.GetComponentsInChildren<BoobRescueLevel>())
			{
				bool playable = chapter.m_Unlocked && level.m_Unlocked;
				list.Append(" " + level.m_Index + (playable ? "=" + level.GetStars() + "*" : "-"));
			}
			list.Append("\n");
		}
		m_LevelList.text = list.ToString();
	}

	/// <summary>
	/// Starts the level's X-ray puzzle when the level and its chapter are unlocked.
	/// </summary>
	public void PlayLevel(BoobRescueLevel level)
	{
		if (level.m_Unlocked && level.transform.parent.GetComponent<BoobRescueChapter>().m_Unlocked)
		{
			m_ScreenSystem.SwitchToScreen(ScreenSystem.ScreenId.XRay, level);
		}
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
