/*
 * The title screen: Play opens the level list, the character button opens the character screen,
 * and escape opens a quit window.
 */
using UnityEngine;

public class MainScreen : BoobResuceScreen
{
	// The open quit window; QuitWindow clears it when cancelled.
	public static GameObject m_QuitWindow = null;

	public GameObject m_QuitWindowPrefab;

	public override void HandleSystemKey(string key)
	{
		// The static field keeps repeated escapes from stacking quit windows.
		if (key == "escape" && m_QuitWindow == null)
		{
			m_QuitWindow = NGUITools.AddChild(transform.parent.gameObject, m_QuitWindowPrefab);
		}
	}

	public void OnPlayButton()
	{
		m_ScreenSystem.SwitchToScreen(ScreenSystem.ScreenId.Levels, null);
	}

	public void OnCharacterButton()
	{
		m_ScreenSystem.SwitchToScreen(ScreenSystem.ScreenId.Character, null);
	}
}
