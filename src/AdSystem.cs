using UnityEngine;
using System.Collections;

/// <summary>
/// No file names an ad network, so no advert is shown: an interstitial only waits its delay and
/// then calls back.
/// </summary>
public class AdSystem : MonoBehaviour
{
	public static AdSystem m_instance = null;

	public static string charlie = "KEY_PART_PLACEHOLDER";

	public delegate void InterstitialDoneFunc();

	public bool m_AdFree = false;
	bool m_InterstitialLoaded = false;

	void Awake()
	{
		m_instance = this;
	}

	public void GoAdFree()
	{
		m_AdFree = true;
		m_InterstitialLoaded = false;
	}

	public void LoadInterstitial()
	{
		m_InterstitialLoaded = !m_AdFree;
	}

	public void ShowInterstitial(float delay, InterstitialDoneFunc done)
	{
		StartCoroutine(ShowInterstitialAfterDelay(delay, done));
	}

	IEnumerator ShowInterstitialAfterDelay(float delay, InterstitialDoneFunc done)
	{
		yield return new WaitForSeconds(delay);
		m_InterstitialLoaded = false;
		done();
	}
}
