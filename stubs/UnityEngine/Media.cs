// Stand-in for the Unity engine's media components: textures, particle systems, audio, sprite
// renderers and colliders. Nothing is drawn or heard; their state and timing are kept.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	/// <summary>
	/// Pixels are stored row by row from the bottom-left corner.
	/// </summary>
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;

		/// <summary>
		/// A new texture is opaque white, a blank placeholder for missing art.
		/// </summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color32[width * height];
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = new Color32(255, 255, 255, 255);
		}

		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length != m_Pixels.Length)
				throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
			m_Pixels = (Color32[])colors.Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				for (int col = 0; col < blockWidth; col++)
					block[row * blockWidth + col] = m_Pixels[(y + row) * width + x + col];
			return block;
		}

		/// <summary>
		/// Uploads to the graphics card in Unity; there is none here, the pixels are already set.
		/// </summary>
		public void Apply(bool updateMipmaps) { }

		internal Texture2D Copy()
		{
			Texture2D copy = new Texture2D(width, height);
			copy.m_Pixels = (Color32[])m_Pixels.Clone();
			copy.name = name + "(Clone)";
			return copy;
		}
	}

	/// <summary>
	/// Alive while playing and within its duration, or while looping; child systems count too.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startSize = 1f;

		bool m_Playing;
		double m_StartTime;

		public bool isPlaying { get { return m_Playing && (loop || Time.s_Time - m_StartTime < duration); } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_Playing = true;
				ps.m_StartTime = Time.s_Time;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem ps in Systems(true))
				ps.m_Playing = false;
		}

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				if (ps.isPlaying)
					return true;
			return false;
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		internal override void OnFirstActive()
		{
			if (playOnAwake)
				Play(false);
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Plays for the clip's length (or until stopped when looping); a disabled source or one on an
	/// inactive object does not play.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public float time;

		bool m_Playing;
		double m_StartTime;

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || Time.s_Time - m_StartTime < clip.length - time); }
		}

		public void Play() { PlayDelayed(0); }

		public void PlayDelayed(float delay)
		{
			if (!enabled || !gameObject.activeInHierarchy)
				return;
			m_Playing = true;
			m_StartTime = Time.s_Time + delay;
		}

		public void Stop() { m_Playing = false; }
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class BoxCollider : Behaviour
	{
	}
}
