using UnityEngine;

/// <summary>
/// Plays sound effects while the player's sound is on and runs the music. The static calls work
/// before an instance exists, since the profile loads early; the instance applies the music state
/// when it starts.
/// </summary>
public class SoundSystem : MonoBehaviour
{
	public AudioSource m_Music;

	static SoundSystem m_Instance = null;
	static bool m_MusicEnabled = true;

	void Awake()
	{
		m_Instance = this;
		m_Music.loop = true;
		EnableMusic(m_MusicEnabled);
	}

	public static void PlaySoundEffect(AudioSource source, float delay = 0.0f)
	{
		if (source != null && BoobRescuePlayer.GetPlayer().IsSoundEnabled())
		{
			source.PlayDelayed(delay);
		}
	}

	public static void EnableMusic(bool enable)
	{
		m_MusicEnabled = enable;
		if (m_Instance == null)
		{
			return;
		}

		if (enable && !m_Instance.m_Music.isPlaying)
		{
			m_Instance.m_Music.Play();
		}
		else if (!enable)
		{
			m_Instance.m_Music.Stop();
		}
	}

	public static void StopMusic()
	{
		if (m_Instance != null)
		{
			m_Instance.m_Music.Stop();
		}
	}

	public static void SlowDownMusic(float pitch)
	{
		if (m_Instance != null)
		{
			m_Instance.m_Music.pitch = pitch;
		}
	}
}
