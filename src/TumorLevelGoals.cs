/*
 * Fills three labels once at start with the current level's shapes needed to win and its two-star
 * and three-star point targets; the labels stay unchanged when no world or level is set.
 */
using UnityEngine;

public class TumorLevelGoals : MonoBehaviour {
	
	public UILabel ShapeCountLabel;
	public UILabel TwoStarLabel;
	public UILabel ThreeStarLabel;
	
	// Use this for initialization
	void Start () {
		if (BoobWorld.m_instance != null && BoobWorld.m_instance.m_CurrentLevel != null)
		{
			BoobRescueLevel level = BoobWorld.m_instance.m_CurrentLevel;
			ShapeCountLabel.text = level.m_ShapesNeededToWin.ToString ();
			TwoStarLabel.text = level.m_TwoStarPoints.ToString ();
			ThreeStarLabel.text = level.m_ThreeStarPoints.ToString ();
		}
	}

}
