// Stand-in for the Unity engine's audio (UnityEngine.AudioClip/AudioSource): no sound, state is kept.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; a blank placeholder clip lasts one second.
		public float length { get; internal set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		private bool m_Playing;
		private float m_StartTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		// True from Play until Stop; a non-looping source also ends when its clip's length has passed
		// (real time, as audio ignores Time.timeScale), so code waiting for the end goes on.
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && (clip == null || Time.realtimeSinceStartup - m_StartTime >= clip.length))
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			m_Playing = clip != null;
			m_StartTime = Time.realtimeSinceStartup + delay;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}
}
