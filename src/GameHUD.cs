using UnityEngine;

/// <summary>
/// The round's health bar, health blocked by skulls, invincibility and score, cells and shapes.
/// </summary>
public class GameHUD : MonoBehaviour
{
	public ProgressBar m_HealthBar;
	public ProgressBar m_BlockerBar;
	public GameObject m_Invincibility;
	public UILabel m_ScoreLabel;
	public UILabel m_CellsLabel;
	public UILabel m_ShapesLabel;

	// Health eases toward its target at this much per second.
	public float m_HealthEaseRate = 0.5f;

	float m_TargetHealth = 1;
	float m_ShownHealth = 1;

	void Update()
	{
		m_ShownHealth = Mathf.MoveTowards(m_ShownHealth, m_TargetHealth, m_HealthEaseRate * RealTime.deltaTime);
		m_HealthBar.SetBarProgress(m_ShownHealth);
	}

	public void SetInvincibility(bool invincible)
	{
		NGUITools.SetActive(m_Invincibility, invincible);
	}

	public void SetBlockerValue(float blockedHealth)
	{
		m_BlockerBar.SetBarProgress(blockedHealth);
	}

	public void SetBoobHealth(float health)
	{
		m_TargetHealth = health;
	}

	public void SetBoobHealthDirect(float health)
	{
		m_TargetHealth = health;
		m_ShownHealth = health;
	}

	public void UpdateStats(int score, int cells, int shapes)
	{
		m_ScoreLabel.text = score.ToString();
		m_CellsLabel.text = cells.ToString();
		m_ShapesLabel.text = shapes.ToString();
	}

	public void SetScoreDirect(int score)
	{
		m_ScoreLabel.text = score.ToString();
	}

	public void GameFinished()
	{
		gameObject.SetActive(false);
	}
}
