/*
 * Pop-up text for a boost. Init sets the text and plays a sound only for the slow time boost, then
 * plays a scale tween. ScaleTweenDone destroys the pop-up.
 */
using UnityEngine;

public class BoostAnnouncement : MonoBehaviour
{
    public UILabel m_MainText;

    public TweenScale m_ScaleTween;

    public AudioSource m_TimeSlowSound;

	// Use this for initialization
    public void Init(BoobRescueItem.EBoostIdentifier boost)
    {
        if (boost == BoobRescueItem.EBoostIdentifier.SlowTime)
        {
            m_MainText.text = "Slow Time Boost!";

            m_TimeSlowSound.enabled = true;
            SoundSystem.PlaySoundEffect(m_TimeSlowSound);
        }
        
        m_ScaleTween.ResetToBeginning();
        m_ScaleTween.PlayForward();
    }
	
	public void ScaleTweenDone()
    {
        NGUITools.Destroy(gameObject);
    }
}
