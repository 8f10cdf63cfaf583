/*
 * Window for choosing which boost a slot uses. Init adds one grid button for each unlocked boost
 * whose identifier is not None, hooks each click to OnBoostSelected, and marks the button matching
 * the slot's saved boost as pressed. Selecting a button shows that boost's localized name, sprite
 * and use cost. Confirming stores the choice, saves the profile and refreshes the slot's inventory
 * button. Both confirm and cancel destroy the window.
 */
using UnityEngine;

public class BoostSelectionWindow : MonoBehaviour
{
    public UIGrid m_BoostGrid;
    public GameObject m_BoostButtonPrefab;

    public UISprite m_SelectedBoostSprite;
    public UILabel  m_SelectedBoostDescription;
    public UILabel m_NoBoosts;
    public UILabel m_UseCost;

    public GameObject m_Coin;

    public BoobRescueItem.BoostDefinition m_SelectedBoost;
    /// <summary>
    /// Holds the spawned buttons so Init can find the one matching the saved boost and can tell
    /// whether any were created.
    /// </summary>
    private BetterList<GameObject> m_Boosts = new BetterList<GameObject>();

    public CharacterScreen m_CharacterScreen;
    public int m_ButtonId;

    public void Init(int idx, CharacterScreen charscreen)
    {
        m_CharacterScreen = charscreen;
        m_ButtonId = idx;

        for (int i = 0; i < BoobRescueItem.Item().m_BoostList.size; i++)
        {
            if (BoobRescueItem.Item().m_BoostList[i].bUnlocked)
            {
                // Unlocked entries whose identifier is None are skipped, so they never appear as
                // choices.
                if (BoobRescueItem.Item().m_BoostList[i].Identifier != BoobRescueItem.EBoostIdentifier.None)
                {
                    GameObject booster = NGUITools.AddChild(m_BoostGrid.gameObject, m_BoostButtonPrefab);
                    booster.GetComponent<BoostSelectionButton>().Init(BoobRescueItem.Item().m_BoostList[i]);                    

                    UIEventListener.Get(booster).onClick += OnBoostSelected;

                    m_Boosts.Add(booster);
                }
            }
        }

        BoobRescueItem.EBoostIdentifier boostID = BoobRescuePlayer.GetPlayer().GetBoostButtonSelectedBoost(idx).Identifier;
        if (boostID != BoobRescueItem.EBoostIdentifier.None)
        {
            for (int i = 0; i < m_Boosts.size; i++)
            {
                // The loop does not break, so if several buttons share the identifier, each is
                // marked and the last one sets the cost text.
                if (m_Boosts[i].GetComponent<BoostSelectionButton>().m_BoostDefinition.Identifier == boostID)
                {
                    UpdateSelection(m_Boosts[i].GetComponent<BoostSelectionButton>().m_BoostDefinition);

                    m_Boosts[i].GetComponent<UIButton>().state = UIButtonColor.State.Pressed;
                    m_Boosts[i].GetComponent<UIToggle>().value = true;

                    m_UseCost.text = m_Boosts[i].GetComponent<BoostSelectionButton>().m_BoostDefinition.UseCost.ToString();

                }
            }
        }

        // With nothing to pick, the description, coin and sprite are hidden and only the no-boosts
        // label shows.
        if (m_Boosts.size == 0)
        {
            NGUITools.SetActive( m_SelectedBoostDescription.gameObject, false);
            NGUITools.SetActive(m_Coin.gameObject, false);
            NGUITools.SetActive(m_SelectedBoostSprite.gameObject, false);

            NGUITools.SetActive(m_NoBoosts.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(m_NoBoosts.gameObject, false);
        }
    }

    public void UpdateSelection(BoobRescueItem.BoostDefinition boost)
    {
        m_SelectedBoostDescription.text = Localization.Get(boost.sBoostName);
        m_SelectedBoostSprite.spriteName = boost.sSpriteName;
        
        m_UseCost.text = boost.UseCost.ToString();
    }

    public void OnBoostSelected(GameObject go)
    {
        m_SelectedBoost = go.GetComponent<BoostSelectionButton>().m_BoostDefinition;
        UpdateSelection(m_SelectedBoost);
    }

    public void OnConfirmSelection()
    {
        // A None identifier leaves the profile unchanged; the window still closes below.
        if (m_SelectedBoost.Identifier != BoobRescueItem.EBoostIdentifier.None)
        {
            BoobRescuePlayer.GetPlayer().SetBoostButtonSelectedBoost(m_ButtonId, m_SelectedBoost);

            // Saving here keeps the new choice even if the game exits before another save.
            BoobRescuePlayer.GetPlayer().SavePlayerProfile();

            // update inventory button
            m_CharacterScreen.m_PlayerInventory[m_ButtonId - 1].GetComponent<InventoryButton>().UpdateInventoryButton(m_ButtonId);
        }

        NGUITools.Destroy(gameObject);
    }

    public void OnCancelSelection()
    {
        NGUITools.Destroy(gameObject);
    }	
}
