// Stand-in for NGUI's HUD text add-on and its render queue helper.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each added text is a child label that stays for its duration.
/// </summary>
public class HUDText : MonoBehaviour
{
	readonly List<KeyValuePair<UILabel, float>> m_Entries = new List<KeyValuePair<UILabel, float>>();

	public void Add(object obj, Color c, float stayDuration)
	{
		UILabel label = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
		label.text = obj.ToString();
		label.color = c;
		m_Entries.Add(new KeyValuePair<UILabel, float>(label, Time.time + stayDuration));
	}

	void Update()
	{
		foreach (KeyValuePair<UILabel, float> entry in m_Entries.ToArray())
		{
			if (Time.time >= entry.Value)
			{
				m_Entries.Remove(entry);
				NGUITools.Destroy(entry.Key.gameObject);
			}
		}
	}
}

/// <summary>
/// Draws its object just above the target widget; nothing is drawn here, so Init has no order to set.
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
	public UIWidget m_target;

	public void Init()
	{
	}
}
