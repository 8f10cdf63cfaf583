// Stand-in for NGUI's helpers: NGUITools, NGUIMath, RealTime, BetterList and Localization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		go.transform.SetParent(parent.transform, false);
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// A copy of the prefab under the parent, at the parent's origin, unscaled, on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// A game object leaves its parent at once and is destroyed at the end of the frame.
	/// </summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null)
			return;
		if (obj is GameObject go)
			go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null)
				return found;
		}
		return null;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		return Camera.main;
	}
}

public static class NGUIMath
{
	/// <summary>
	/// The world box around the active widgets of a hierarchy; an empty box at the transform when
	/// there are none.
	/// </summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
			return new Bounds(trans.position, Vector3.zero);
		Bounds bounds = new Bounds(widgets[0].transform.position, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			Vector3 scale = w.transform.lossyScale;
			Vector3 half = new Vector3(w.width * scale.x * 0.5f, w.height * scale.y * 0.5f, 0);
			bounds.Encapsulate(w.transform.position - half);
			bounds.Encapsulate(w.transform.position + half);
		}
		return bounds;
	}
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/// <summary>
/// A list that may be changed while a foreach runs over it: the loop walks a snapshot.
/// </summary>
public class BetterList<T> : IEnumerable<T>
{
	readonly List<T> m_Items = new List<T>();

	public int size { get { return m_Items.Count; } }

	public T this[int i]
	{
		get { return m_Items[i]; }
		set { m_Items[i] = value; }
	}

	public void Add(T item) { m_Items.Add(item); }
	public bool Remove(T item) { return m_Items.Remove(item); }
	public void RemoveAt(int index) { m_Items.RemoveAt(index); }
	public bool Contains(T item) { return m_Items.Contains(item); }
	public void Clear() { m_Items.Clear(); }
	public void Release() { m_Items.Clear(); }

	public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)m_Items.ToArray()).GetEnumerator(); }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

/// <summary>
/// Reads the game's Resources/Localization.txt: a header "KEY,English,..." then one key a line,
/// comma separated, quotes around values that hold commas, "\n" for a line break.
/// </summary>
public static class Localization
{
	static Dictionary<string, string[]> s_Entries;
	static string[] s_Languages = new string[0];
	static string s_Language = "English";

	public static string language
	{
		get { return s_Language; }
		set { s_Language = value; }
	}

	public static string Get(string key)
	{
		Load();
		if (!s_Entries.TryGetValue(key, out string[] values))
			return key;
		int column = Array.IndexOf(s_Languages, s_Language);
		if (column < 0 || column >= values.Length || values[column] == "")
			column = 0;
		return column < values.Length ? values[column] : key;
	}

	static void Load()
	{
		if (s_Entries != null)
			return;
		s_Entries = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null)
			return;
		string[] lines = asset.text.Replace("\r", "").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			List<string> fields = Split(lines[i]);
			if (fields.Count < 2)
				continue;
			string[] values = fields.GetRange(1, fields.Count - 1).ToArray();
			if (i == 0)
				s_Languages = values;
			else
				s_Entries[fields[0]] = values;
		}
	}

	static List<string> Split(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
				field.Append(line[++i]);
			else if (c == '"')
				quoted = !quoted;
			else if (c == ',' && !quoted)
			{
				fields.Add(field.ToString().Replace("\\n", "\n"));
				field.Clear();
			}
			else
				field.Append(c);
		}
		fields.Add(field.ToString().Replace("\\n", "\n"));
		return fields;
	}
}
