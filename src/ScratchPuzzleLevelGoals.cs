/*
 * Hides the tumor goal icons from the level's tumor count up to index 3 and shows the timer as
 * "0:" plus seconds; without a level it shows three icons and 0:25.
 */
using UnityEngine;

public class ScratchPuzzleLevelGoals : MonoBehaviour {
	
	public GameObject[]	Tumors;
	
	public UILabel			ScratchTime;
	// Use this for initialization
	void Start () {
		if(BoobWorld.m_instance != null && BoobWorld.m_instance.m_CurrentLevel != null)
		{
			BoobRescueLevel level = BoobWorld.m_instance.m_CurrentLevel;
			
			for(int ii=level.m_ScratchTumorCount;ii<4;++ii)
			{
				Tumors[ii].SetActive(false);
			}
			
			ScratchTime.text = "0:" + level.m_ScratchTimer.ToString();
			
		}
		else
		{
			Tumors[3].SetActive(false);
			
			ScratchTime.text = "0:25";
		}
	}
}
