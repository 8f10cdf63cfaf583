using UnityEngine;

/// <summary>
/// Plays the tweens of its object by index, in the order they sit on the object.
/// </summary>
public class TweenHelper : MonoBehaviour
{
	public void PlayTween(int index)
	{
		UITweener tween = GetComponents<UITweener>()[index];
		tween.enabled = true;
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public void StopTween(int index)
	{
		GetComponents<UITweener>()[index].enabled = false;
	}

	/// <summary>
	/// Does nothing where the object has no helper or no tween at that index.
	/// </summary>
	public static void PlayTweenOnObject(GameObject go, int index)
	{
		TweenHelper helper = go.GetComponent<TweenHelper>();
		if (helper != null && index < helper.GetComponents<UITweener>().Length)
		{
			helper.PlayTween(index);
		}
	}

	public static void StopTweenOnObject(GameObject go, int index)
	{
		TweenHelper helper = go.GetComponent<TweenHelper>();
		if (helper != null && index < helper.GetComponents<UITweener>().Length)
		{
			helper.StopTween(index);
		}
	}
}
