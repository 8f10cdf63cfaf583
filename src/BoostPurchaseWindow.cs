/*
 * Confirmation dialog for unlocking a boost slot. Init stores the slot and cost, and enables
 * confirm only if the player has enough points. Confirming deducts the points, marks the slot
 * unlocked, refreshes the matching inventory button and closes the dialog.
 */
using UnityEngine;

public class BoostPurchaseWindow : MonoBehaviour
{
    private int m_BoostIdx;
    private int m_Cost;

    public UILabel m_CostLabel;

    public UIButton m_ConfirmButton;

    CharacterScreen m_CharacterScreen;
	// Use this for initialization
    public void Init(int Idx, int Cost, CharacterScreen charscreen)
    {
        m_BoostIdx = Idx;
        m_Cost = Cost;

        m_CharacterScreen = charscreen;
        m_CostLabel.text = m_Cost.ToString();

        if (BoobRescuePlayer.GetPlayer().GetBoobiePoints() >= m_Cost)
        {
            m_ConfirmButton.isEnabled = true;
        }
        else
        {
            m_ConfirmButton.isEnabled = false;
        }
    }

    public void OnCancelPurchase()
    {
        NGUITools.Destroy(gameObject);
    }

    public void OnConfirmPurchase()
    {
        BoobRescuePlayer.GetPlayer().RemoveBoobiePoints(m_Cost);
        BoobRescuePlayer.GetPlayer().SetBoostButtonUnlocked(m_BoostIdx, true);

        // Slot ids start at 1 while m_PlayerInventory starts at 0, so slot 1 maps to element 0.
        m_CharacterScreen.m_PlayerInventory[m_BoostIdx - 1].GetComponent<InventoryButton>().UnlockButton();
        NGUITools.Destroy(gameObject);
    }	
}
