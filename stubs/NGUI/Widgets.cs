// Stand-in for the NGUI user interface library: widgets, buttons, toggles, event listeners and the
// camera that delivers taps. Nothing is drawn; sizes, colours, texts and sprite names are kept.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
	}

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;
}

/// <summary>
/// A centred rectangle of width x height at its transform, scaled with it.
/// </summary>
public class UIWidget : UIRect
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	[SerializeField] Transform m_AnchorTarget;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Fills the target: its widget's size, or the screen's for a target without one, at its
	/// position.
	/// </summary>
	public void SetAnchor(Transform target)
	{
		m_AnchorTarget = target;
		UpdateAnchor();
	}

	void OnEnable()
	{
		UpdateAnchor();
	}

	void UpdateAnchor()
	{
		if (m_AnchorTarget == null)
			return;
		UIWidget target = m_AnchorTarget.GetComponent<UIWidget>();
		width = target != null ? target.width : Screen.width;
		height = target != null ? target.height : Screen.height;
		transform.position = m_AnchorTarget.position;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public bool applyGradient = true;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIRoot : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public State state = State.Normal;
}

/// <summary>
/// Runs its onClick list on the OnClick message while enabled.
/// </summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool m_ButtonEnabled = true;

	public bool isEnabled
	{
		get { return m_ButtonEnabled; }
		set
		{
			m_ButtonEnabled = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	public void Play()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
		source.clip = audioClip;
		source.volume = volume * NGUITools.soundVolume;
		source.Play();
	}
}

public static class UICamera
{
	/// <summary>
	/// Sends a message as a tap would: not to an inactive object, nor to one whose collider or
	/// button is disabled.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		UIButton button = go.GetComponent<UIButton>();
		if ((box != null && !box.enabled) || (button != null && !button.isEnabled))
			return;
		go.SendMessage(funcName, obj);
	}
}
