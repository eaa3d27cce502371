// Stand-in for Unity 4's UnityEngine.Animator and AnimatorStateInfo (Unity cannot run here): Mecanim parameters, and of the
// controller only the states the host names.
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
	/// whose bool is true, else the entry state, is current.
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
			Player.Trace("animator " + gameObject.name + " trigger " + name);
		}

		/// <summary>Clears the trigger.</summary>
		public void ResetTrigger(string name) { m_triggers.Remove(name); }

		/// <summary>Sets a bool parameter.</summary>
		public void SetBool(string name, bool value) { m_bools[name] = value; }

		/// <summary>Makes the named state current.</summary>
		public void Play(string stateName)
		{
			m_state = stateName;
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
