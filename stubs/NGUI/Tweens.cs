// Stand-in for NGUI's tweens and event delegates. An enabled tween on an active object advances
// with unscaled time, sets its value, and at its end disables itself and runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A call by name on a behaviour, so a copy of a prefab calls the copied behaviour.
/// </summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public UnityEngine.Object parameter;

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (target != null)
			Engine.Call(target, methodName, parameter);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
			del.Execute();
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_Factor;
	int m_Direction = 1;

	public float tweenFactor { get { return m_Factor; } }

	public void ResetToBeginning()
	{
		m_Factor = m_Direction > 0 ? 0f : 1f;
		OnUpdate(m_Factor);
	}

	public void PlayForward() { Play(true); }

	public void Play(bool forward)
	{
		m_Direction = forward ? 1 : -1;
		enabled = true;
	}

	void Update()
	{
		m_Factor += m_Direction * (duration > 0f ? RealTime.deltaTime / duration : 1f);
		bool finished = m_Direction > 0 ? m_Factor >= 1f : m_Factor <= 0f;
		m_Factor = Mathf.Clamp01(m_Factor);
		OnUpdate(m_Factor);
		if (finished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}
}
