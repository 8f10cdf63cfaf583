/*
 * Shows an end-of-round result panel. Start hides every element, fills the timer, status and bonus
 * labels from the public fields, and shows only the status label. Invoke then reveals the timer at
 * 0.5 s, the bonus container at 1.5 s, the bonus label with sound at 2 s and the OK button at 3 s.
 * Pressing OK calls the done listener and then destroys the panel.
 */
using UnityEngine;

public class ScratchEndWindow : MonoBehaviour 
{
    public UILabel m_GameStatusLabel = null;
    public UILabel m_TimerVal;
    public GameObject m_BonusContainer = null;
    public UILabel m_BonusLabel = null;
    public GameObject m_OkButton = null;
    public GameObject m_ParticleSparkle = null;
    public OnDoneCallback m_OnDoneListeners = null;
    public AudioSource BonusBP;

    public Color m_NoBonusColor;
    public int m_BonusPercent = 5;
    public string m_TimeValue = "00:00";
    public Color m_TimerColor = Color.white;
	// Use this for initialization
	void Start () 
    {
        m_OkButton.SetActive(false);
        m_BonusLabel.gameObject.SetActive(false);
        m_GameStatusLabel.gameObject.SetActive(false);
        m_BonusContainer.SetActive(false);
        m_TimerVal.gameObject.SetActive(false);
        m_ParticleSparkle.SetActive(false);

        m_TimerVal.text = m_TimeValue;
        m_TimerVal.color = m_TimerColor;

        // A bonus above zero counts as success; any other value shows the time-ran-out text.
        if (m_BonusPercent > 0)
            m_GameStatusLabel.text = Localization.Get("Success");
        else
            m_GameStatusLabel.text = Localization.Get("TimeRanOut");

        m_BonusLabel.text = "+" + m_BonusPercent.ToString() + "%";

        // A bonus of exactly zero, shown as "+0%", loses the gradient and takes the flat no-bonus
        // colour.
        if (m_BonusPercent == 0)
        {
            m_BonusLabel.applyGradient = false;
            m_BonusLabel.color = m_NoBonusColor;
        }

        m_GameStatusLabel.gameObject.SetActive(true);

        // Invoke finds methods by their string names, so renaming a method stops its reveal.
        Invoke("ActivateTimer", 0.5f);
        Invoke("ActivateBonusContainer", 1.5f);
        Invoke("ActivateBonus", 2.0f);
        Invoke("ActivateOkButton", 3f);
	}

    /// <summary>
    /// Activate Elements onscreen
    /// </summary>
    void ActivateTimer()
    {
        m_TimerVal.gameObject.SetActive(true);
    }

    void ActivateBonusContainer()
    {
        m_BonusContainer.SetActive(true);
    }

    void ActivateBonus()
    {
        m_BonusLabel.gameObject.SetActive(true);

        SoundSystem.PlaySoundEffect(BonusBP);
        // Sparkles appear 2.7 s after Start, and only for a positive bonus.
        if (m_BonusPercent > 0)
            Invoke("ActivateSparkles", 0.7f);
    }

    void ActivateSparkles()
    {
        m_ParticleSparkle.SetActive(true);
    }

    void ActivateOkButton()
    {
        m_OkButton.SetActive(true);
    }

    /// <summary>
    /// Buttons
    /// </summary>
    public delegate void OnDoneCallback();
    public void OnOkButtonPressed()
    {
        if (m_OnDoneListeners != null)
            m_OnDoneListeners();

        // The listener runs first, while the panel still exists.
        NGUITools.Destroy(this.gameObject);
    }
}
