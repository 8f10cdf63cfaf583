using UnityEngine;

/// <summary>
/// The shop items and the boosts they unlock, held as one shared instance.
/// </summary>
public class BoobRescueItem
{
	// None is 0 because the selected boost is saved as its int value.
	public enum EBoostIdentifier
	{
		None,
		SlowTime,
		DestroyColor,
		Bomb,
		Invincibility
	}

	public enum EItemIdentifier
	{
		Nothing,
		SlowTime,
		DestroyColor,
		Capacity_2,
		Capacity_3,
		Capacity_4,
		Capacity_5,
		Health_Up_1,
		Health_Up_2,
		Health_Up_3,
		Bomb
	}

	/// <summary>
	/// A struct, so every holder keeps its own copy; CoolDown is in seconds and is also how long
	/// slow time and invincibility last.
	/// </summary>
	[System.Serializable]
	public struct BoostDefinition
	{
		public EBoostIdentifier Identifier;
		public string sSpriteName;
		public string sBoostName;
		public int UseCost;
		public float CoolDown;
		public bool bUnlocked;
	}

	public class ItemDefinition
	{
		public EItemIdentifier Identifier;
		public int iCost;
		public EBoostIdentifier BoostIdentifier;
		public EItemIdentifier m_ItemToUnlock;
		public bool bUnlocked;
		public bool bPurchased;
	}

	public BetterList<BoostDefinition> m_BoostList = new BetterList<BoostDefinition>();
	public BetterList<ItemDefinition> m_ItemList = new BetterList<ItemDefinition>();

	static BoobRescueItem g_Item;

	public static BoobRescueItem Item()
	{
		if (g_Item == null)
		{
			g_Item = new BoobRescueItem();
		}
		return g_Item;
	}

	/// <summary>
	/// Refills the list, so running it again never duplicates an item. The first item of each
	/// chain starts unlocked, and buying one unlocks the next.
	/// </summary>
	public void InitItems()
	{
		m_ItemList.Release();
		AddItem(EItemIdentifier.SlowTime, 500, EBoostIdentifier.SlowTime, EItemIdentifier.DestroyColor, true);
		AddItem(EItemIdentifier.DestroyColor, 1500, EBoostIdentifier.DestroyColor, EItemIdentifier.Bomb, false);
		AddItem(EItemIdentifier.Bomb, 3000, EBoostIdentifier.Bomb, EItemIdentifier.Nothing, false);
		AddItem(EItemIdentifier.Capacity_2, 1000, EBoostIdentifier.None, EItemIdentifier.Capacity_3, true);
		AddItem(EItemIdentifier.Capacity_3, 2000, EBoostIdentifier.None, EItemIdentifier.Capacity_4, false);
		AddItem(EItemIdentifier.Capacity_4, 4000, EBoostIdentifier.None, EItemIdentifier.Capacity_5, false);
		AddItem(EItemIdentifier.Capacity_5, 8000, EBoostIdentifier.None, EItemIdentifier.Nothing, false);
		AddItem(EItemIdentifier.Health_Up_1, 1000, EBoostIdentifier.None, EItemIdentifier.Health_Up_2, true);
		AddItem(EItemIdentifier.Health_Up_2, 2500, EBoostIdentifier.None, EItemIdentifier.Health_Up_3, false);
		AddItem(EItemIdentifier.Health_Up_3, 5000, EBoostIdentifier.None, EItemIdentifier.Nothing, false);
	}

	/// <summary>
	/// The first entry is None, the empty slot. Invincibility has no item and starts unlocked.
	/// </summary>
	public void InitBosts()
	{
		m_BoostList.Release();
		AddBoost(EBoostIdentifier.None, "boost_nothing", "Boost_None", 0, 0, false);
		AddBoost(EBoostIdentifier.SlowTime, "boost_slowtime", "Boost_SlowTime", 50, 10, false);
		AddBoost(EBoostIdentifier.DestroyColor, "boost_destroycolor", "Boost_DestroyColor", 75, 15, false);
		AddBoost(EBoostIdentifier.Bomb, "boost_bomb", "Boost_Bomb", 100, 15, false);
		AddBoost(EBoostIdentifier.Invincibility, "boost_invincibility", "Boost_Invincibility", 150, 10, true);
	}

	void AddItem(EItemIdentifier id, int cost, EBoostIdentifier boost, EItemIdentifier next, bool unlocked)
	{
		ItemDefinition item = new ItemDefinition();
		item.Identifier = id;
		item.iCost = cost;
		item.BoostIdentifier = boost;
		item.m_ItemToUnlock = next;
		item.bUnlocked = unlocked;
		m_ItemList.Add(item);
	}

	void AddBoost(EBoostIdentifier id, string sprite, string nameKey, int useCost, float coolDown, bool unlocked)
	{
		BoostDefinition boost = new BoostDefinition();
		boost.Identifier = id;
		boost.sSpriteName = sprite;
		boost.sBoostName = nameKey;
		boost.UseCost = useCost;
		boost.CoolDown = coolDown;
		boost.bUnlocked = unlocked;
		m_BoostList.Add(boost);
	}

	public ItemDefinition GetItemDefinition(EItemIdentifier id)
	{
		for (int i = 0; i < m_ItemList.size; i++)
		{
			if (m_ItemList[i].Identifier == id)
			{
				return m_ItemList[i];
			}
		}
		return null;
	}

	public void UnlockItem(EItemIdentifier id)
	{
		GetItemDefinition(id).bUnlocked = true;
	}

	public bool IsItemUnlocked(EItemIdentifier id)
	{
		return GetItemDefinition(id).bUnlocked;
	}

	public void SetItemPurchased(EItemIdentifier id)
	{
		GetItemDefinition(id).bPurchased = true;
	}

	public bool IsItemPurchased(EItemIdentifier id)
	{
		return GetItemDefinition(id).bPurchased;
	}

	public void SetBoostUnlocked(EBoostIdentifier id)
	{
		for (int i = 0; i < m_BoostList.size; i++)
		{
			if (m_BoostList[i].Identifier == id)
			{
				BoostDefinition boost = m_BoostList[i];
				boost.bUnlocked = true;
				m_BoostList[i] = boost;
			}
		}
	}

	public bool IsBoostUnlocked(EBoostIdentifier id)
	{
		return GetBoostDefinition(id).bUnlocked;
	}

	public BoostDefinition GetBoostDefinition(EBoostIdentifier id)
	{
		for (int i = 0; i < m_BoostList.size; i++)
		{
			if (m_BoostList[i].Identifier == id)
			{
				return m_BoostList[i];
			}
		}
		return m_BoostList[0];
	}
}
