// Stand-in for Unity 4's UnityEngine.AnimationState (Unity cannot run here): one clip of an Animation and its playback.
namespace UnityEngine
{
	/// <summary>
	/// One clip of an Animation: its name, length, speed and time. While it plays, its time runs with Time.time
	/// times the speed; a clip that does not loop stops (and rewinds) when its time passes the end.
	/// </summary>
	public class AnimationState
	{
		#region Fields
		private readonly Animation m_owner;
		private readonly string m_name;
		private float m_length = 1f;
		private float m_speed = 1f;
		private float m_time;
		private float m_anchor;
		private bool b_playing;
		#endregion

		internal AnimationState(Animation owner, string name)
		{
			m_owner = owner;
			m_name = name;
		}

		#region Unity API
		public string name { get { return m_name; } }

		/// <summary>Clip length in seconds (1 for a placeholder clip; the stand-in lets the host set it).</summary>
		public float length { get { return m_length; } set { m_length = value; } }

		/// <summary>Playback speed; negative plays backwards.</summary>
		public float speed
		{
			get { return m_speed; }
			set { m_time = time; m_anchor = Time.time; m_speed = value; }
		}

		/// <summary>Current time in the clip, in seconds.</summary>
		public float time
		{
			get
			{
				m_owner.Refresh();
				return b_playing ? m_time + (Time.time - m_anchor) * m_speed : m_time;
			}
			set { m_time = value; m_anchor = Time.time; }
		}
		#endregion

		#region Playback (used by Animation)
		internal bool playing { get { return b_playing; } }

		/// <summary>Starts playing from the current time, as if started at the given Time.time.</summary>
		internal void Start(float at)
		{
			if (b_playing)
				return;
			b_playing = true;
			m_anchor = at;
		}

		/// <summary>Stops and rewinds.</summary>
		internal void Stop()
		{
			b_playing = false;
			m_time = 0f;
		}

		/// <summary>The Time.time at which the clip reaches its end, or +infinity when it never does.</summary>
		internal float EndTime()
		{
			WrapMode mode = m_owner.wrapMode;
			if (!b_playing || mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || m_speed == 0f)
				return float.PositiveInfinity;
			float remaining = m_speed > 0f ? m_length - m_time : -m_time;
			return m_anchor + remaining / m_speed;
		}
		#endregion
	}
}
