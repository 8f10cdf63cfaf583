/*
 * Quit exits the application; Cancel clears MainScreen.m_QuitWindow and destroys the window.
 */
using UnityEngine;

public class QuitWindow : MonoBehaviour 
{
	public GameObject m_QuitButton;
	public GameObject m_CancelButton;
	
	public void OnCancelButton()
	{
		MainScreen.m_QuitWindow = null;
		NGUITools.Destroy(gameObject);
	}
	
	public void OnQuitButton()
	{
		Application.Quit();
	}
}
