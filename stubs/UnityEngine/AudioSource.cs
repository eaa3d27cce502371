// Stand-in for Unity 4's UnityEngine.AudioSource (Unity cannot run here): playback state of a silent clip.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Plays a clip silently: it counts as playing until the clip's length has passed (at its pitch) by Time.time,
	/// or for ever when looping. Pause keeps the time; Play after Pause resumes, otherwise starts from the beginning.
	/// </summary>
	public class AudioSource : Behaviour
	{
		#region Fields
		private AudioClip m_clip;
		private float m_volume = 1f;
		private float m_pitch = 1f;
		private bool b_loop;
		private bool b_playing;
		private bool b_paused;
		private float m_time;
		private float m_anchor;
		#endregion

		#region Properties
		/// <summary>The clip; changing it stops playback, as in Unity.</summary>
		public AudioClip clip
		{
			get { return m_clip; }
			set
			{
				if (!ReferenceEquals(value, m_clip))
					Stop();
				m_clip = value;
			}
		}
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public bool loop { get { return b_loop; } set { b_loop = value; } }

		/// <summary>Playback rate: 0.5 plays the clip over twice its length.</summary>
		public float pitch
		{
			get { return m_pitch; }
			set { m_time = time; m_anchor = Time.time; m_pitch = value; }
		}

		/// <summary>Playback position in seconds.</summary>
		public float time
		{
			get
			{
				if (!isPlaying)
					return m_time;
				float t = m_time + (Time.time - m_anchor) * Math.Abs(m_pitch);
				return b_loop && m_clip != null && m_clip.length > 0f ? t % m_clip.length : t;
			}
			set { m_time = value; m_anchor = Time.time; }
		}

		/// <summary>Whether the clip is playing (not paused, not past its end unless looping).</summary>
		public bool isPlaying
		{
			get
			{
				if (b_playing && !b_loop && m_clip != null && m_time + (Time.time - m_anchor) * Math.Abs(m_pitch) >= m_clip.length)
				{
					b_playing = false;
					m_time = 0f;
				}
				return b_playing;
			}
		}
		#endregion

		#region Methods
		/// <summary>Plays the clip: from the start, or on from where Pause left it.</summary>
		public void Play()
		{
			if (m_clip == null)
				return;
			if (!b_paused)
				m_time = 0f;
			b_paused = false;
			b_playing = true;
			m_anchor = Time.time;
			Player.Trace("audio " + gameObject.name + " plays " + m_clip.name);
		}

		/// <summary>Pauses, keeping the time.</summary>
		public void Pause()
		{
			if (!isPlaying)
				return;
			m_time = time;
			b_playing = false;
			b_paused = true;
		}

		/// <summary>Stops and rewinds.</summary>
		public void Stop()
		{
			b_playing = false;
			b_paused = false;
			m_time = 0f;
		}
		#endregion
	}
}
