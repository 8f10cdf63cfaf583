using UnityEngine;

/// <summary>
/// The prefabs that Unity's editor would hold, built in code with the engine stand-in's Prefab
/// helper. Each holds what its scripts look up and wires the finish callbacks and button handlers
/// that the inspector would. Built once; the start program and the tests make the scene from them.
/// Missing art is a blank placeholder: a sprite, texture or sound with nothing behind it.
/// </summary>
public static partial class GamePrefabs
{
	// One per ScreenSystem.ScreenId, in its order.
	public static GameObject[] Screens = new GameObject[6];

	static bool s_Built = false;

	public static void Build()
	{
		if (s_Built)
		{
			return;
		}
		s_Built = true;

		BuildPuzzle();
		BuildWorld();
		BuildScreens();
		BuildCharacterScreen();
		BuildShopScreen();
		BuildSceneParts();
	}

	/// <summary>
	/// A screen's root widget fills the interface root; its children sit around its centre.
	/// </summary>
	static T Screen<T>(string name, ScreenSystem.ScreenId id) where T : BoobResuceScreen
	{
		T screen = Prefab.Create<T>(name);
		UIWidget widget = screen.gameObject.AddComponent<UIWidget>();
		widget.width = 1280;
		widget.height = 720;
		screen.m_ScreenId = id;
		Screens[(int)id] = screen.gameObject;
		return screen;
	}

	static void Place(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0);
	}

	static UILabel Label(GameObject parent, string name, string text, float x, float y)
	{
		UILabel label = Prefab.Child<UILabel>(parent, name);
		label.text = text;
		Place(label.gameObject, x, y);
		return label;
	}

	static UISprite Sprite(GameObject parent, string name, string spriteName, float x, float y)
	{
		UISprite sprite = Prefab.Child<UISprite>(parent, name);
		sprite.spriteName = spriteName;
		Place(sprite.gameObject, x, y);
		return sprite;
	}

	/// <summary>
	/// Makes the object a button whose tap calls the method on the target, as the inspector's
	/// onClick list would; a button without a sprite shows one named after it.
	/// </summary>
	static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		UIButton button = go.GetComponent<UIButton>();
		if (button == null)
		{
			button = go.AddComponent<UIButton>();
			go.AddComponent<BoxCollider>();
		}
		if (go.GetComponent<UIWidget>() == null)
		{
			go.AddComponent<UISprite>().spriteName = go.name;
		}
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, float x, float y)
	{
		GameObject go = Prefab.Child(parent, name);
		Place(go, x, y);
		return Button(go, target, method);
	}

	/// <summary>
	/// A tween that waits to be played, and the method its end calls.
	/// </summary>
	static T Tween<T>(GameObject go, float duration, MonoBehaviour target, string onFinished) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;
		if (target != null)
		{
			tween.onFinished.Add(new EventDelegate(target, onFinished));
		}
		return tween;
	}

	/// <summary>
	/// Placeholder tweens wait to be played, as a designer leaves them in the editor.
	/// </summary>
	static void Quiet(GameObject prefab)
	{
		foreach (UITweener tween in prefab.GetComponentsInChildren<UITweener>(true))
		{
			tween.enabled = false;
		}
	}
}
