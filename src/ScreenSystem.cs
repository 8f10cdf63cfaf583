using UnityEngine;

/// <summary>
/// Switches between the screens: each switch closes the current screen and makes a new one from
/// its prefab under the interface root. The back key goes to the current screen.
/// </summary>
public class ScreenSystem : MonoBehaviour
{
	public enum ScreenId
	{
		Main,
		Levels,
		XRay,
		Game,
		Character,
		RealMoneyShop
	}

	public static string emma = "KEY_PART_PLACEHOLDER";

	// One prefab per ScreenId, in its order.
	public GameObject[] m_ScreenPrefabs;
	public AdSystem m_AdSystem;
	public ScreenId m_RealMoneyShopReturnScreen = ScreenId.Main;

	GameObject m_CurrentScreen = null;

	void Start()
	{
		SwitchToScreen(ScreenId.Main, null);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && m_CurrentScreen != null)
		{
			m_CurrentScreen.GetComponent<BoobResuceScreen>().HandleSystemKey("escape");
		}
	}

	public GameObject GetCurrentScreen()
	{
		return m_CurrentScreen;
	}

	/// <summary>
	/// A level given becomes the world's current level, and its chapter the current chapter.
	/// </summary>
	public void SwitchToScreen(ScreenId id, BoobRescueLevel level)
	{
		if (level != null)
		{
			BoobWorld.m_instance.m_CurrentLevel = level;
			BoobWorld.m_instance.m_CurrentChapter = level.transform.parent.GetComponent<BoobRescueChapter>();
		}

		if (m_CurrentScreen != null)
		{
			m_CurrentScreen.GetComponent<BoobResuceScreen>().Close();
		}

		m_CurrentScreen = NGUITools.AddChild(gameObject, m_ScreenPrefabs[(int)id]);
		BoobResuceScreen screen = m_CurrentScreen.GetComponent<BoobResuceScreen>();
		screen.m_ScreenId = id;
		screen.m_BoobWorld = BoobWorld.m_instance;
		screen.SetScreenSystem(this);
		screen.Open();
	}
}
