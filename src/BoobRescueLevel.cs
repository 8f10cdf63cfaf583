using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One level: the settings of its X-ray puzzle and of its tumour chain puzzle, and the player's
/// progress in it. Levels are the children of their chapter.
/// </summary>
public class BoobRescueLevel : MonoBehaviour
{
	// 1-based position within the chapter.
	public int m_Index = 1;
	public bool m_Unlocked = false;

	// X-ray scratch puzzle
	public int m_ScratchTumorCount = 3;
	public int m_ScratchTimer = 25;
	public int m_ScratchPuzzleDifficulty = 4;
	public TutorialSystem.TutorialMessageType TriggerScratchTutorial = TutorialSystem.TutorialMessageType.eNoMessage;

	// Tumour chain puzzle
	public TutorialSystem.ETutorial TriggerPuzzleTutorial = TutorialSystem.ETutorial.None;
	public int m_ShapesNeededToWin = 5;
	public int m_TwoStarPoints = 1500;
	public int m_ThreeStarPoints = 3000;
	public GameObject m_ShapeSpawnerPrefab;
	public float m_TumorSpawnTimer = 1.5f;
	public int m_TumorSpawnCount = 1;
	public float m_RateOfLifeLoss = 0.008f;
	public int m_RandomBlockedCellCount = 5;
	public List<Vector2> m_ManualBlockedCells = new List<Vector2>();
	public List<Vector2> m_FireTurrets = new List<Vector2>();
	public List<Vector2> m_IceTurrets = new List<Vector2>();
	public int m_BombSpawnProbability = 0;
	public int m_InfectionSpawnProbability = 0;
	public int m_Multiplier2XProbability = 0;
	public int m_DiamondSpawnProbability = 0;
	public int m_ColorChangerSpawnProbability = 0;
	public float m_ColorChangeTime = 5;
	public int m_SkullSpawnProbability = 0;

	public int m_PerStarBoobiePoints = 10;

	int m_HighScore = 0;
	int m_Stars = 0;

	public void SetHighScore(int score)
	{
		m_HighScore = score;
	}

	public int GetHighScore()
	{
		return m_HighScore;
	}

	public void SetStars(int stars)
	{
		m_Stars = stars;
	}

	public int GetStars()
	{
		return m_Stars;
	}

	public int GetPerStarBoobiePoints()
	{
		return m_PerStarBoobiePoints;
	}

	/// <summary>
	/// Points the level list at this level, so it opens scrolled to it.
	/// </summary>
	public void SetLevelScroll()
	{
		BoobWorld.m_instance.m_JumpToLevelIndex = m_Index;
		BoobWorld.m_instance.m_JumpToChapterIndex = transform.parent.GetComponent<BoobRescueChapter>().m_Index;
	}

	/// <summary>
	/// Keeps the best score and stars and unlocks the next level of the chapter; a level just
	/// unlocked becomes the one the list scrolls to.
	/// </summary>
	public void UpdateLevelStats(TumorGridBehaviour.STumorPuzzleStats stats)
	{
		if (stats.points > m_HighScore)
		{
			m_HighScore = stats.points;
		}

		if (stats.stars > m_Stars)
		{
			m_Stars = stats.stars;
		}

		SetLevelScroll();
		BoobWorld.m_instance.UnlockNextLevel(this);
	}
}
