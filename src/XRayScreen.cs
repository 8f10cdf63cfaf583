using UnityEngine;

/// <summary>
/// The X-ray scratch puzzle's screen: runs the scratch timer, counts the tumours, shows the tap bar
/// in the second stage and the end window when the puzzle is won or the time runs out.
/// </summary>
public class XRayScreen : BoobResuceScreen
{
	public delegate void GameEndCallbackFunc();

	public static XRayScreen m_instance = null;

	public GameEndCallbackFunc GameEndCallback;

	public ScratchPuzzle m_ScratchPuzzle;
	public UILabel m_TimerLabel;
	public UILabel m_TumorCountLabel;
	public GameObject m_TapBar;
	public ProgressBar m_TapProgressBar;
	public GameObject m_ScratchEndWindowPrefab;

	float m_TimeLeft = 25;
	bool m_Started = false;
	bool m_Paused = false;
	bool m_Ended = false;
	int m_TumorsUncovered = 0;
	int m_TumorsDestroyed = 0;
	int m_BonusPercent = 0;

	void Awake()
	{
		m_instance = this;
	}

	public override void Open()
	{
		if (m_BoobWorld != null && m_BoobWorld.m_CurrentLevel != null)
		{
			m_TimeLeft = m_BoobWorld.m_CurrentLevel.m_ScratchTimer;
		}
		m_TapBar.SetActive(false);
		UpdateLabels();
	}

	void Update()
	{
		if (!m_Started || m_Paused || m_Ended)
		{
			return;
		}

		m_TimeLeft -= Time.deltaTime;
		if (m_TimeLeft <= 0)
		{
			m_TimeLeft = 0;
			EndPuzzle(false);
		}
		UpdateLabels();
	}

	void UpdateLabels()
	{
		m_TimerLabel.text = TimeText();
		m_TumorCountLabel.text = m_TumorsUncovered.ToString() + " / " + m_TumorsDestroyed.ToString();
	}

	string TimeText()
	{
		return "0:" + Mathf.CeilToInt(m_TimeLeft).ToString("00");
	}

	public void OnPuzzleStarted()
	{
		m_ScratchPuzzle.CreateTumors();
		m_Started = true;
	}

	public void Pause(bool pause)
	{
		m_Paused = pause;
	}

	public void OnTumorUncovered()
	{
		m_TumorsUncovered++;
		UpdateLabels();
	}

	public void OnTumorDestroyed()
	{
		m_TumorsDestroyed++;
		UpdateLabels();
	}

	public void StartPuzzleSecondStage()
	{
		m_TapBar.SetActive(true);
	}

	public void SetTumorTapDisplay(float progress)
	{
		m_TapProgressBar.SetBarProgress(Mathf.Clamp01(progress));
	}

	// A prompted tumour can still be tapped after the time ran out; that ended puzzle stays lost.
	public void WinPuzzle()
	{
		if (!m_Ended)
		{
			EndPuzzle(true);
		}
	}

	/// <summary>
	/// A win pays one bonus percent per second left, rounded up; a time out pays none.
	/// </summary>
	void EndPuzzle(bool won)
	{
		m_Ended = true;
		m_ScratchPuzzle.m_IsRunning = false;
		if (GameEndCallback != null)
		{
			GameEndCallback();
		}

		m_BonusPercent = won ? Mathf.CeilToInt(m_TimeLeft) : 0;
		ScratchEndWindow window = NGUITools.AddChild(gameObject, m_ScratchEndWindowPrefab).GetComponent<ScratchEndWindow>();
		window.m_BonusPercent = m_BonusPercent;
		window.m_TimeValue = TimeText();
		window.m_OnDoneListeners += OnScratchEndWindowDone;
	}

	void OnScratchEndWindowDone()
	{
		GameScreen.BPBonus = m_BonusPercent;
		m_ScreenSystem.SwitchToScreen(ScreenSystem.ScreenId.Game, null);
	}
}
