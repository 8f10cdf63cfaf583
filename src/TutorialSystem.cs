/*
 * Shows each tutorial, named by its enum value, at most once and keeps the names of those already
 * shown. The names are saved to PlayerPrefs under tutorial_ plus the name when a window is closed.
 * LoadPreferences must run to restore them; otherwise every tutorial counts as unseen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows each tutorial once: an unseen one shows its text until closed and then calls back, a seen
/// one calls back at once. The seen ones are kept in PlayerPrefs.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
	public enum ETutorial
	{
		None,
		Chains,
		Specials
	}

	public enum TutorialMessageType
	{
		eNoMessage,
		eScratch
	}

	public delegate void TutorialDoneFunc();

	public static TutorialSystem m_Instance = null;

	public GameObject m_Window;
	public UILabel m_Text;

	/// <summary>
	/// Names from both enums share one list, so a name found in both would count as seen for both.
	/// </summary>
	List<string> m_Seen = new List<string>();
	TutorialDoneFunc m_DoneCallback = null;

	void Awake()
	{
		m_Instance = this;
		m_Window.SetActive(false);
	}

	public void TutorialHookTriggered(ETutorial tutorial, TutorialDoneFunc done)
	{
		ShowTutorial(tutorial.ToString(), done);
	}

	public void TutorialHookTriggered(TutorialMessageType message, TutorialDoneFunc done)
	{
		ShowTutorial(message.ToString(), done);
	}

	void ShowTutorial(string name, TutorialDoneFunc done)
	{
		if (m_Seen.Contains(name))
		{
			done();
			return;
		}

		// The tutorial is marked seen when shown, but written to PlayerPrefs only on close.
		m_Seen.Add(name);
		m_DoneCallback = done;
		m_Text.text = Localization.Get("Tutorial_" + name);
		m_Window.SetActive(true);
	}

	public void OnCloseButton()
	{
		m_Window.SetActive(false);
		SavePreferences();
		PlayerPrefs.Save();

		TutorialDoneFunc done = m_DoneCallback;
		// The callback is cleared before the call, so a callback that opens another tutorial keeps
		// that tutorial's new callback.
		m_DoneCallback = null;
		if (done != null)
		{
			done();
		}
	}

	public void LoadPreferences()
	{
		m_Seen.Clear();
		foreach (string name in System.Enum.GetNames(typeof(ETutorial)))
		{
			if (PlayerPrefs.GetInt("tutorial_" + name, 0) > 0)
			{
				m_Seen.Add(name);
			}
		}
		foreach (string name in System.Enum.GetNames(typeof(TutorialMessageType)))
		{
			if (PlayerPrefs.GetInt("tutorial_" + name, 0) > 0)
			{
				m_Seen.Add(name);
			}
		}
	}

	public void SavePreferences()
	{
		foreach (string name in m_Seen)
		{
			// This only ever sets 1, so nothing here clears a seen tutorial.
			PlayerPrefs.SetInt("tutorial_" + name, 1);
		}
	}
}
