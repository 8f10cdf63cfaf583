/*
 * Shows one upgrade slot. A caller sets the state with SetState, then UpdateState picks the icon
 * from the item's type and toggles the icon, question mark and checkbox to match. Clicking an
 * AVAILABLE slot opens a purchase window under the UI root. IsOwned reads ownership from the
 * player and is separate from the stored state.
 */
using UnityEngine;

public class PlayerUpgradeButton : MonoBehaviour 
{
	public UISprite m_UpgradeIcon;
	public UISprite m_QuestionmarkIcon;
	public UISprite m_Checkbox;
	public PlayerUpgrade m_Item;
	
	public CharacterDisplay m_CharacterDisplay;
	public UpgradeSelectionWindow m_UpgradeSelectionWindow;
	
	public GameObject m_ConfirmationWindowPrefab;
	
	public enum UpgradeState
	{
		OWNED,
		AVAILABLE,
		VISIBLE,
		INVISIBLE
	}
	
	UpgradeState m_State = UpgradeState.INVISIBLE;
	
	public void Start() 
	{
	}
	
	/// <summary>
	/// Only stores the state; nothing on screen changes until UpdateState runs.
	/// </summary>
	public void SetState(UpgradeState state)
	{
		m_State = state;
	}
	
	public void UpdateState()
	{
		// Repeats PlayerUpgrade's sprite names; a type with no match keeps the icon's current
		// sprite.
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.BRIEFCASE)
		{
			m_UpgradeIcon.spriteName = "briefcase";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.CHAMPAGNE)
		{
			m_UpgradeIcon.spriteName = "champagne";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.CHIHUAHUA)
		{
			m_UpgradeIcon.spriteName = "dog";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.CREDITCARD)
		{
			m_UpgradeIcon.spriteName = "creditcard";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.DIRECTORS_HAT)
		{
			m_UpgradeIcon.spriteName = "directors_hat";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.ENCYCLOPEDIA)
		{
			m_UpgradeIcon.spriteName = "encyclopedia";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.LAPTOP_AND_GLASSES)
		{
			m_UpgradeIcon.spriteName = "laptop_glasses";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.SPRAYTAN_AND_TOWEL)
		{
			m_UpgradeIcon.spriteName = "beachtowel";
		}
		
		if(m_Item.GetUpgradeType() == PlayerUpgrade.UpgradeType.YOGAMAT)
		{
			m_UpgradeIcon.spriteName = "gym_equipment";
		}
		
		// OWNED shows icon and checkbox, AVAILABLE the icon alone, and VISIBLE only the question
		// mark. INVISIBLE deactivates the whole object and leaves child states as they were.
		if(m_State == UpgradeState.OWNED)
		{
			NGUITools.SetActive(gameObject, true);
			NGUITools.SetActive(m_UpgradeIcon.gameObject, true);
			NGUITools.SetActive(m_QuestionmarkIcon.gameObject, false);
			NGUITools.SetActive(m_Checkbox.gameObject, true);
		}
		else if(m_State == UpgradeState.AVAILABLE)
		{
			NGUITools.SetActive(gameObject, true);
			NGUITools.SetActive(m_UpgradeIcon.gameObject, true);
			NGUITools.SetActive(m_QuestionmarkIcon.gameObject, false);
			NGUITools.SetActive(m_Checkbox.gameObject, false);
		}
		else if(m_State == UpgradeState.VISIBLE)
		{
			NGUITools.SetActive(gameObject, true);
			NGUITools.SetActive(m_UpgradeIcon.gameObject, false);
			NGUITools.SetActive(m_QuestionmarkIcon.gameObject, true);
			NGUITools.SetActive(m_Checkbox.gameObject, false);
		}
		else if(m_State == UpgradeState.INVISIBLE)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
	
	public UpgradeState GetState()
	{
		return m_State;
	}
	
	/// <summary>
	/// Can disagree with m_State until the state is set and updated.
	/// </summary>
	public bool IsOwned()
	{
		return BoobRescuePlayer.GetPlayer().HasItem(m_Item.GetUpgradeType());
	}
	
	public void OnClick()
	{
		if(m_State == UpgradeState.AVAILABLE)
		{
			// The window's fields are assigned before Init so they are in place when it runs;
			// clicks in other states do nothing.
			GameObject window = NGUITools.AddChild(NGUITools.FindInParents<UIRoot>(gameObject).gameObject, m_ConfirmationWindowPrefab);
			window.GetComponent<UpgradePurchaseWindow>().m_CharacterDisplay = m_CharacterDisplay;
			window.GetComponent<UpgradePurchaseWindow>().m_UpgradeSelectionWindow = m_UpgradeSelectionWindow;
			window.GetComponent<UpgradePurchaseWindow>().Init(m_Item);
		}
	}
}
