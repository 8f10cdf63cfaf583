/*
 * In-game button for one boost slot. Init reads that slot's chosen boost and a capacity from the
 * player profile. A click checks cooldown, remaining capacity and points, then asks the tumor grid
 * to trigger the boost. The grid reports back through BoostCallback. Only on success does it
 * announce the boost, use one charge, deduct the cost and start a cooldown. CooldownFinished ends
 * the cooldown, and Update turns the cost label red while the player cannot afford the boost.
 */
using UnityEngine;

public class BoostButton : MonoBehaviour
{
    public bool bUnlocked = false;

    public BoobRescueItem.BoostDefinition m_Boost;
    private int m_Idx;

    public UISprite m_BoostIcon;

    public UILabel m_LabelBoostCapacity;
    public UILabel m_LabelUseCost;

    public ParticleSystem m_SelectionParticle;
    
    public int m_BoostCapacity = 0;

    public bool m_BoostActive = false;
    
    public AudioSource m_BoostFailSound = null;
    public AudioSource m_BoostClickSound = null;

    public GameObject m_CooldownLayer;
    private bool m_IsOnCoolDown = false;

    GameScreen m_GameScreen;

	// Use this for initialization
    public void Init(int idx, GameScreen gamescreen)
    {
        m_GameScreen = gamescreen;

        m_Idx = idx;

        m_Boost = BoobRescuePlayer.GetPlayer().GetBoostButtonSelectedBoost(m_Idx);

        m_BoostIcon.spriteName = m_Boost.sSpriteName;

        // Capacity comes from a parameterless profile call, so every button starts with the same
        // count.
        m_BoostCapacity = BoobRescuePlayer.GetPlayer().GetBoostButtonCapacity();
        m_LabelBoostCapacity.text = m_BoostCapacity.ToString();

        m_LabelUseCost.text = m_Boost.UseCost.ToString();

        m_SelectionParticle.gameObject.SetActive(false);

        NGUITools.SetActive(m_CooldownLayer, false);
    }
	
    public void ButtonClicked()
    {
        if(m_IsOnCoolDown)
        {
            SoundSystem.PlaySoundEffect(m_BoostFailSound);
            return;
        }
        
        if (m_BoostCapacity > 0)
        {
            // Points are only checked here; they are deducted in BoostCallback, after the grid
            // reports success.
            if (BoobRescuePlayer.GetPlayer().GetBoobiePoints() >= m_Boost.UseCost)
            {
                SoundSystem.PlaySoundEffect(m_BoostClickSound);
                // The selection particle stays on until BoostCallback switches it off.
                m_SelectionParticle.gameObject.SetActive(true);

                TumorGridBehaviour.instance.Boost_Trigger(m_Boost.Identifier, BoostCallback);
            }
            else
            {
                SoundSystem.PlaySoundEffect(m_BoostFailSound);

                // The tween flashes the cost label to show which requirement failed. The capacity
                // branch below does the same with the capacity label.
                TweenScale tween = m_LabelUseCost.GetComponent<TweenScale>();
                tween.enabled = true;
                tween.ResetToBeginning();
                tween.PlayForward();


            }
        }
        else
        {
            SoundSystem.PlaySoundEffect(m_BoostFailSound);

            TweenScale tween = m_LabelBoostCapacity.GetComponent<TweenScale>();
            tween.enabled = true;
            tween.ResetToBeginning();
            tween.PlayForward();
        }        
    }

    public void BoostCallback(bool succeeded)
    {
        m_SelectionParticle.gameObject.SetActive(false);

        if (succeeded)
        {
            m_GameScreen.StartBoostAnnouncement(m_Boost.Identifier);


            // Example: a capacity of 3 becomes 2 and the label updates. At 0, UpdateCapacity turns
            // it red, and later clicks fail in the capacity branch.
            m_BoostCapacity--;
            UpdateCapacity();
            BoobRescuePlayer.GetPlayer().RemoveBoobiePoints(m_Boost.UseCost);
            
            StartCooldown();
        }
        else
        {
            SoundSystem.PlaySoundEffect(m_BoostFailSound);
        }
    }
    
    private void StartCooldown()
    {
        // A cooldown of 0 shows no cooldown layer, and the button can be used again at once.
        if(m_Boost.CoolDown != 0)
        {
            NGUITools.SetActive(m_CooldownLayer, true);
            TweenHeight cooldownTween = m_CooldownLayer.GetComponent<TweenHeight>();
            // Using the cooldown as the tween duration makes the layer's height animation last the
            // whole cooldown. m_IsOnCoolDown stays true until CooldownFinished is called.
            cooldownTween.duration = m_Boost.CoolDown;        
            cooldownTween.ResetToBeginning();
            cooldownTween.PlayForward();
            
            m_IsOnCoolDown = true;
        }
    }

    public void CooldownFinished()
    {
        m_IsOnCoolDown = false;
        NGUITools.SetActive(m_CooldownLayer, false);
    }

    public void Update()
    {
        // This is checked every frame because points change elsewhere, for example through shop
        // purchases.
        if (BoobRescuePlayer.GetPlayer().GetBoobiePoints() >= m_Boost.UseCost)
        {
            m_LabelUseCost.color = Color.white;
        }
        else
        {
            m_LabelUseCost.color = Color.red;
        }
    }

    public void UpdateCapacity()
    {
        m_LabelBoostCapacity.text = m_BoostCapacity.ToString();
        if (m_BoostCapacity == 0)
        {
            m_LabelBoostCapacity.color = Color.red;
        }
        else
        {
            m_LabelBoostCapacity.color = Color.white;
        }
    }
}
