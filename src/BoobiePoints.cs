/*
 * Shows the player's points in a label. Update polls the value each frame, and when it rises it
 * plays a particle effect, a scale pop and, if sound is enabled, a sound. OnTweenDone turns the
 * effect off again. Clicking opens the real money shop and records which screen to return to.
 * FadeBP hides the object and queues Step2 one second later to show it again.
 */
using UnityEngine;

public class BoobiePoints : MonoBehaviour
{
    public UILabel m_AmountLabel;

    public TweenScale m_TweenScale;
    public ParticleSystem m_UpdateFX;
 
    public UIPlaySound m_UpdateSound;

    public ScreenSystem m_ScreenSystem = null;

    /// <summary>
    /// -1 means nothing has been shown yet, so the first reading only fills the label and plays no
    /// effect.
    /// </summary>
    private long m_PreviousPoints = -1;

	// Use this for initialization
	void Start () 
    {
        m_TweenScale.enabled = false;
        m_UpdateFX.gameObject.SetActive(false);

        TweenHelper.PlayTweenOnObject(m_AmountLabel.gameObject, 0);
    }
	
	// Update is called once per frame
	void Update () 
    {
        long CurrentBP = BoobRescuePlayer.GetPlayer().GetBoobiePoints();

        if (m_PreviousPoints != CurrentBP)
        {
            // Example: going from 100 to 150 plays the effect. Going from -1 to 100, or from 150
            // to 120, only updates the label.
            if (m_PreviousPoints < CurrentBP && m_PreviousPoints > -1)
            {
                BPChanged();
            }
            m_AmountLabel.text = BoobRescuePlayer.GetPlayer().GetBoobiePoints().ToString();
            m_PreviousPoints = BoobRescuePlayer.GetPlayer().GetBoobiePoints();
        }
	}

    public void BPChanged()
    {
        m_UpdateFX.gameObject.SetActive(true);
        m_UpdateFX.Stop();
        m_UpdateFX.Play(true);
        
        m_TweenScale.enabled = true;
        // Resetting first restarts the pop from its start scale, even if an earlier pop is still
        // running.
        m_TweenScale.ResetToBeginning();
        m_TweenScale.PlayForward();

		if(BoobRescuePlayer.GetPlayer().IsSoundEnabled())
		{
        	m_UpdateSound.Play();
		}
    }

    public void OnTweenDone()
    {
        m_TweenScale.enabled = false;
        m_UpdateFX.gameObject.SetActive(false);        
    }

    public void OnButtonClicked()
    {
        // This is skipped when the shop is already showing, so the return screen is never set to
        // the shop itself.
        if(m_ScreenSystem.GetCurrentScreen().GetComponent<BoobResuceScreen>().m_ScreenId != ScreenSystem.ScreenId.RealMoneyShop)
        {
            m_ScreenSystem.m_RealMoneyShopReturnScreen = m_ScreenSystem.GetCurrentScreen().GetComponent<BoobResuceScreen>().m_ScreenId;
            m_ScreenSystem.SwitchToScreen(ScreenSystem.ScreenId.RealMoneyShop, null);
        }
    }

    public void FadeBP()
    {
        gameObject.SetActive(false);
        TweenHelper.PlayTweenOnObject(m_AmountLabel.gameObject, 0);
        Invoke("Step2", 1);
    }

    void OnDisable()
    {
        // Drops any pending Invoke on this component, including a queued Step2.
        CancelInvoke();
    }
    public void Step2()
    {
        gameObject.SetActive(true);       
    }

}
