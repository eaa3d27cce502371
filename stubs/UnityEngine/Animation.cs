// Stand-in for Unity 4's UnityEngine.Animation (Unity cannot run here): legacy animation as clip playback state, no poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Legacy animation: clips by name, each a placeholder of 1 s made on first use. Tracks which clips play and
	/// for how long, by Time.time; poses are not computed. Enumerates its AnimationStates.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		#region Fields
		private List<AnimationState> m_states = new List<AnimationState>();
		private List<AnimationState> m_queue = new List<AnimationState>();
		private WrapMode m_wrapMode = WrapMode.Default;
		#endregion

		#region Properties
		/// <summary>What the clips do past their end: Loop and PingPong never end, ClampForever holds the last pose.</summary>
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

		/// <summary>Whether any clip is playing.</summary>
		public bool isPlaying
		{
			get
			{
				Refresh();
				foreach (AnimationState state in m_states)
					if (state.playing)
						return true;
				return false;
			}
		}

		/// <summary>The clip's state by name (a 1 s placeholder clip is made on first use).</summary>
		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in m_states)
					if (state.name == name)
						return state;
				AnimationState made = new AnimationState(this, name);
				m_states.Add(made);
				return made;
			}
		}
		#endregion

		#region Playback
		/// <summary>Plays the clip, stopping the others.</summary>
		public bool Play(string animation)
		{
			Refresh();
			AnimationState target = this[animation];
			m_queue.Clear();
			foreach (AnimationState state in m_states)
				if (state != target)
					state.Stop();
			target.Start(Time.time);
			Player.Trace("animation " + gameObject.name + " plays " + animation);
			return true;
		}

		/// <summary>Fades to the clip, stopping the others (the fade itself is not modelled).</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			Play(animation);
		}

		/// <summary>Plays the clip alongside the others.</summary>
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			Refresh();
			this[animation].Start(Time.time);
			Player.Trace("animation " + gameObject.name + " blends " + animation);
		}

		/// <summary>Plays the clip once every clip playing now has stopped.</summary>
		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			m_queue.Add(state);
			Refresh();
			return state;
		}

		/// <summary>Checks whether the named clip is playing.</summary>
		public bool IsPlaying(string name)
		{
			Refresh();
			foreach (AnimationState state in m_states)
				if (state.name == name)
					return state.playing;
			return false;
		}

		/// <summary>Stops every clip (rewinding them) and drops the queue.</summary>
		public void Stop()
		{
			m_queue.Clear();
			foreach (AnimationState state in m_states)
				state.Stop();
		}

		/// <summary>Stops the named clip and rewinds it.</summary>
		public void Stop(string name) { this[name].Stop(); }

		/// <summary>Rewinds every clip.</summary>
		public void Rewind()
		{
			foreach (AnimationState state in m_states)
				state.time = 0f;
		}

		/// <summary>Rewinds the named clip.</summary>
		public void Rewind(string name) { this[name].time = 0f; }

		/// <summary>Applies the current pose (there are no poses in the stand-in).</summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
		#endregion

		/// <summary>A copy made by Instantiate gets its own clips (same lengths and speeds), none playing.</summary>
		internal override void ResetForCopy(GameObject owner)
		{
			base.ResetForCopy(owner);
			List<AnimationState> states = m_states;
			m_states = new List<AnimationState>();
			m_queue = new List<AnimationState>();
			foreach (AnimationState state in states)
			{
				AnimationState copy = this[state.name];
				copy.length = state.length;
				copy.speed = state.speed;
			}
		}

		/// <summary>Stops the clips whose time has run out and starts queued clips when nothing plays.</summary>
		internal void Refresh()
		{
			float lastEnd = Time.time;
			bool anyEnded = false;
			while (true)
			{
				bool anyPlaying = false;
				foreach (AnimationState state in m_states)
				{
					if (!state.playing)
						continue;
					float end = state.EndTime();
					if (end <= Time.time)
					{
						state.Stop();
						lastEnd = anyEnded ? System.Math.Max(lastEnd, end) : end;
						anyEnded = true;
					}
					else
						anyPlaying = true;
				}
				if (anyPlaying || m_queue.Count == 0)
					return;
				AnimationState next = m_queue[0];
				m_queue.RemoveAt(0);
				next.Start(anyEnded ? lastEnd : Time.time);
				Player.Trace("animation " + gameObject.name + " plays " + next.name);
			}
		}
	}
}
