// Stand-in for Unity 4's UnityEngine.Animator and AnimatorStateInfo (Unity cannot run here): Mecanim parameters, and of the
// controller only the states and clip events the host names.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The current state of an Animator layer.</summary>
	public struct AnimatorStateInfo
	{
		private readonly string m_name;

		internal AnimatorStateInfo(string name) { m_name = name; }

		/// <summary>Whether the state has this name (bare or as "Base Layer.name").</summary>
		public bool IsName(string name)
		{
			return m_name != null && (name == m_name || name == "Base Layer." + m_name);
		}
	}

	/// <summary>
	/// A Mecanim Animator holding its parameters. With no states from the host, the current state is the one last
	/// named by Play or by SetTrigger. With them, a trigger's state lasts one clip (1 s); otherwise the first state
	/// whose bool is true, else the entry state, is current. Clip events the host adds are sent to the object once their
	/// time has passed in the state: a trigger's state plays once (1 s), a bool's state loops (1 s a cycle) while it is true.
	/// </summary>
	public class Animator : Behaviour
	{
		#region Fields
		private HashSet<string> m_triggers = new HashSet<string>();
		private Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
		private string m_state;
		private float m_speed = 1f;
		/// <summary>The host's states: {state, bool that leads to it}, the entry state with no bool.</summary>
		private List<string[]> m_states = new List<string[]>();
		private float m_beatEnd;
		/// <summary>The host's clip events per state: {time, function, string parameter or null}, by time.</summary>
		private Dictionary<string, List<object[]>> m_events = new Dictionary<string, List<object[]>>();
		/// <summary>The state whose clip events are due (null: none), its time, loop flag, next event, entry count.</summary>
		private string m_clipState;
		private float m_clipTime;
		private float m_clipTick;
		private bool b_clipLoops;
		private int m_clipNext;
		private int m_clipEntry;
		#endregion

		#region Unity API
		/// <summary>Playback speed.</summary>
		public float speed { get { return m_speed; } set { m_speed = value; } }

		/// <summary>Sets the trigger; the state of that name becomes current.</summary>
		public void SetTrigger(string name)
		{
			m_triggers.Add(name);
			m_state = name;
			m_beatEnd = Time.time + 1f;
			EnterClip(name, false);
			Player.Trace("animator " + gameObject.name + " trigger " + name);
		}

		/// <summary>Clears the trigger.</summary>
		public void ResetTrigger(string name)
		{
			m_triggers.Remove(name);
			if (m_clipState == name) m_clipState = null;
		}

		/// <summary>Sets a bool parameter; one that leads to a state with clip events enters or leaves it.</summary>
		public void SetBool(string name, bool value)
		{
			bool was;
			m_bools.TryGetValue(name, out was);
			m_bools[name] = value;
			string state = name;
			foreach (string[] s in m_states)
				if (s[1] == name) state = s[0];
			if (value && !was && m_events.ContainsKey(state)) EnterClip(state, true);
			else if (!value && m_clipState == state) m_clipState = null;
		}

		/// <summary>Makes the named state current.</summary>
		public void Play(string stateName)
		{
			m_state = stateName;
			EnterClip(stateName, false);
			Player.Trace("animator " + gameObject.name + " plays " + stateName);
		}

		/// <summary>The current state of the layer (there is one layer).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (m_states.Count > 0 && Time.time >= m_beatEnd)
			{
				foreach (string[] state in m_states)
				{
					bool on;
					if (state[1] == null || (m_bools.TryGetValue(state[1], out on) && on))
						return new AnimatorStateInfo(state[0]);
				}
			}
			return new AnimatorStateInfo(m_state);
		}
		#endregion

		/// <summary>
		/// Stand-in API for the host, the controller's states the scripts ask for: the state current while the bool
		/// parameter is true, or with no bool the entry state. Add the entry state last.
		/// </summary>
		public void AddState(string state, string whileBool = null)
		{
			m_states.Add(new string[] { state, whileBool });
		}

		/// <summary>
		/// Stand-in API for the host, a clip event: once the state has played for time seconds, the function is sent
		/// to the object's scripts (with the string parameter if given).
		/// </summary>
		public void AddEvent(string state, float time, string functionName, string stringParameter = null)
		{
			if (!m_events.ContainsKey(state)) m_events[state] = new List<object[]>();
			List<object[]> events = m_events[state];
			int at = events.FindLastIndex(e => (float)e[0] <= time) + 1;
			events.Insert(at, new object[] { time, functionName, stringParameter });
		}

		/// <summary>The state starts playing: its clip events are due from now, the previous state's are dropped.</summary>
		private void EnterClip(string state, bool loops)
		{
			m_clipState = state;
			m_clipTime = 0f;
			m_clipTick = Time.time;
			b_clipLoops = loops;
			m_clipNext = 0;
			m_clipEntry++;
		}

		/// <summary>Called by Player.Step after Update: each enabled Animator sends the clip events now due.</summary>
		internal static void Step()
		{
			foreach (Animator animator in Object.FindObjectsOfType(typeof(Animator)))
				if (animator.enabled) animator.SendDueEvents();
		}

		private void SendDueEvents()
		{
			List<object[]> events;
			if (m_clipState == null || !m_events.TryGetValue(m_clipState, out events)) return;
			m_clipTime += (Time.time - m_clipTick) * m_speed;
			m_clipTick = Time.time;
			int entry = m_clipEntry;
			while (m_clipNext < events.Count && (float)events[m_clipNext][0] <= m_clipTime + 0.001f)
			{
				object[] e = events[m_clipNext++];
				if (e[2] == null) Player.SendMessage(gameObject, (string)e[1]);
				else Player.SendMessage(gameObject, (string)e[1], e[2]);
				// The event changed the state.
				if (entry != m_clipEntry) return;
			}
			if (m_clipTime < 0.999f) return;
			if (b_clipLoops)
			{
				m_clipTime -= 1f;
				m_clipNext = 0;
			}
			else m_clipState = null;
		}

		/// <summary>A copy made by Instantiate gets its own parameters.</summary>
		internal override void ResetForCopy(GameObject owner)
		{
			base.ResetForCopy(owner);
			m_triggers = new HashSet<string>(m_triggers);
			m_bools = new Dictionary<string, bool>(m_bools);
			m_states = new List<string[]>(m_states);
		}
	}
}
