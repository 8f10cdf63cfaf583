using UnityEngine;

/// <summary>
/// The tumour chain puzzle's screen: joins the grid to its HUD and boost buttons, starts the puzzle
/// and opens the results window when the round ends.
/// </summary>
public class GameScreen : BoobResuceScreen
{
	// The X-ray puzzle's bonus percent, paid on the points of a won round.
	public static int BPBonus = 0;

	public TumorGridBehaviour m_TumorGrid;
	public GameHUD m_GameHUD;
	public BoostButton[] m_BoostButtons;
	public HUDText m_PopUpText;
	public GameObject m_BoostAnnouncementPrefab;
	public GameObject m_GameEndWindowPrefab;

	public override void Open()
	{
		m_TumorGrid.m_GameScreen = this;
		m_TumorGrid.GameHUD = m_GameHUD;
		m_TumorGrid.GameFinishedCallback += GameFinished;

		// Slots are numbered from 1; a locked slot has no button.
		for (int i = 0; i < m_BoostButtons.Length; i++)
		{
			if (BoobRescuePlayer.GetPlayer().GetBoostButtonUnlocked(i + 1))
			{
				m_BoostButtons[i].Init(i + 1, this);
			}
			else
			{
				NGUITools.SetActive(m_BoostButtons[i].gameObject, false);
			}
		}
	}

	public override void Start()
	{
		base.Start();
		m_TumorGrid.StartPuzzle();
	}

	public override void Close()
	{
		m_TumorGrid.OnGameScreenClose();
		base.Close();
	}

	public void StartBoostAnnouncement(BoobRescueItem.EBoostIdentifier boost)
	{
		GameObject announcement = NGUITools.AddChild(gameObject, m_BoostAnnouncementPrefab);
		announcement.GetComponent<BoostAnnouncement>().Init(boost);
	}

	public void PopUpText(string text, Color color)
	{
		m_PopUpText.Add(text, color, 1.5f);
	}

	public void DisableBoostButtons()
	{
		foreach (BoostButton button in m_BoostButtons)
		{
			button.GetComponent<UIButton>().isEnabled = false;
		}
	}

	void GameFinished(TumorGridBehaviour.STumorPuzzleStats stats)
	{
		GameObject window = NGUITools.AddChild(gameObject, m_GameEndWindowPrefab);
		window.GetComponent<GameEndWindow>().Init(stats, m_ScreenSystem);
	}
}
