/*
 * Drives a two-part progress bar: the negative bar slides between where it started and the main
 * bar's position, and the main bar's colour blends between two endpoint colours.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	public SpriteRenderer m_MainBar;
	public GameObject m_NegativeBar;
	
	public Color m_0_PercentColor;
	public Color m_100_PercentColor;
	
	private Vector3 m_NegativeStartPosition;
    // Use this for initialization
    void Start()
    {
		// The negative bar's starting spot is the end it returns to at progress 1, so Start must
		// run before SetBarProgress.
		m_NegativeStartPosition = new Vector3(m_NegativeBar.transform.position.x, m_NegativeBar.transform.position.y, m_NegativeBar.transform.position.z);
    }
	
	public void SetBarProgress(float progress)
	{
		float progressNeg = 1.0f - progress;
		
		Vector3 newPosition = new Vector3();
		
		// Example: start (0,0,0), main bar (4,0,0), progress 0.25 gives progressNeg 0.75, so the
		// negative bar moves to (3,0,0).
		newPosition = m_MainBar.gameObject.transform.position - m_NegativeStartPosition;
		
		// scale
		newPosition *= progressNeg;
		
		m_NegativeBar.transform.position = m_NegativeStartPosition + newPosition;
		
		// Linear blend of the two colours: progress 0 gives the 0% colour and progress 1 gives the
		// 100% colour.
		m_MainBar.color = m_0_PercentColor * progressNeg + m_100_PercentColor * progress;
	}
}
