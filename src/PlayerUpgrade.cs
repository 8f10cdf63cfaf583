/*
 * Describes one upgrade item. SetUpgradeType stores the type and sets its fixed cost, item sprite
 * and chapter sprite, which the getters return. Costs rise with the enum value, from 500 for
 * ENCYCLOPEDIA to 6500 for CHAMPAGNE.
 */
using UnityEngine;

public class PlayerUpgrade : MonoBehaviour 
{
	/// <summary>
	/// SetUpgradeType and PlayerUpgradeButton.UpdateState test these names, so a new entry gets no
	/// cost or sprites until both handle it.
	/// </summary>
	public enum UpgradeType 
	{
		ENCYCLOPEDIA = 0,
		CREDITCARD = 1,
		LAPTOP_AND_GLASSES = 2,
		BRIEFCASE = 3,
		CHIHUAHUA = 4,
		YOGAMAT =5,
		SPRAYTAN_AND_TOWEL = 6,
		DIRECTORS_HAT = 7,
		CHAMPAGNE = 8,
	}
	
	UpgradeType m_Type;
	int m_Cost;
	string m_SpriteName;
	string m_ChapterSpriteName;
	
	/// <summary>
	/// Nothing in this class assigns it, so GetDescription returns this text for every type.
	/// </summary>
	string m_Description = "Upgrade Description";
	
	public int GetCost()
	{
		return m_Cost;
	}
	
	public string GetSpriteName()
	{
		return m_SpriteName;
	}
	
	public string GetChapterImageName()
	{
		return m_ChapterSpriteName;
	}
	
	public UpgradeType GetUpgradeType()
	{
		return m_Type;
	}
	
	/// <summary>
	/// A value outside the nine named cases, such as (UpgradeType)9, leaves the cost and both
	/// sprite names at their previous values (0 and null on a fresh component).
	/// </summary>
	public void SetUpgradeType(UpgradeType type)
	{
		m_Type = type;
		
		switch(m_Type)
		{
			case UpgradeType.ENCYCLOPEDIA:
			{
				m_Cost = 500;
				break;
			}
			case UpgradeType.CREDITCARD:
			{
				m_Cost = 1250;
				break;
			}
			case UpgradeType.LAPTOP_AND_GLASSES:
			{
				m_Cost = 1750;
				break;
			}
			case UpgradeType.BRIEFCASE:
			{
				m_Cost = 2500;
				break;
			}
			case UpgradeType.CHIHUAHUA:
			{
				m_Cost = 3750;
				break;
			}
			case UpgradeType.YOGAMAT:
			{
				m_Cost = 4250;
				break;
			}
			case UpgradeType.SPRAYTAN_AND_TOWEL:
			{
				m_Cost = 5000;
				break;
			}
			case UpgradeType.DIRECTORS_HAT:
			{
				m_Cost = 5750;
				break;
			}
			case UpgradeType.CHAMPAGNE:
			{
				m_Cost = 6500;
				break;
			}
		}
		
		// These item sprite names are the same ones PlayerUpgradeButton.UpdateState gives its
		// icon.
		if(GetUpgradeType() == UpgradeType.BRIEFCASE)
		{
			m_SpriteName = "briefcase";
			m_ChapterSpriteName = "office";
		}
		
		if(GetUpgradeType() == UpgradeType.CHAMPAGNE)
		{
			m_SpriteName = "champagne";
			m_ChapterSpriteName = "stripClub";
		}
		
		if(GetUpgradeType() == UpgradeType.CHIHUAHUA)
		{
			m_SpriteName = "dog";
			m_ChapterSpriteName = "citypark";
		}
		
		if(GetUpgradeType() == UpgradeType.CREDITCARD)
		{
			m_SpriteName = "creditcard";
			m_ChapterSpriteName = "shopping_mall";
		}
		
		if(GetUpgradeType() == UpgradeType.DIRECTORS_HAT)
		{
			m_SpriteName = "directors_hat";
			m_ChapterSpriteName = "moviestudio";
		}
		
		if(GetUpgradeType() == UpgradeType.ENCYCLOPEDIA)
		{
			m_SpriteName = "encyclopedia";
			m_ChapterSpriteName = "library01";
		}
		
		if(GetUpgradeType() == UpgradeType.LAPTOP_AND_GLASSES)
		{
			m_SpriteName = "laptop_glasses";
			m_ChapterSpriteName = "coffeeshop";
		}
		
		if(GetUpgradeType() == UpgradeType.SPRAYTAN_AND_TOWEL)
		{
			m_SpriteName = "beachtowel";
			m_ChapterSpriteName = "beach";
		}
		
		if(GetUpgradeType() == UpgradeType.YOGAMAT)
		{
			m_SpriteName = "gym_equipment";
			m_ChapterSpriteName = "gym";
		}
		
		
	}
	
	public string GetDescription()
	{
		return m_Description;
	}
}
