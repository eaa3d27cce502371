// Stand-in for Unity 4's UnityEngine.MonoBehaviour (Unity cannot run here): the scripts' base, with coroutines and Invoke timers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of every script; the frame loop sends it its messages by name.</summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>A pending Invoke / InvokeRepeating call.</summary>
		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		static List<Timer> m_timers = new List<Timer>();

		internal bool b_awoken;
		internal bool b_live;
		internal bool b_started;
		internal bool b_held;

		internal override void EnabledChanged() { Player.Refresh(this); }

		internal override void ResetForCopy(GameObject owner)
		{
			base.ResetForCopy(owner);
			b_awoken = b_live = b_started = b_held = false;
		}

		#region Coroutines
		/// <summary>Runs the routine up to its first yield now; the rest follows in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Coroutine.m_running.Add(co);
			co.Advance();
			return co;
		}

		/// <summary>As in Unity 4 this stops only coroutines started by method name (StartCoroutine(string)),
		/// which the scripts never do; coroutines started from an IEnumerator run on.</summary>
		public void StopCoroutine(string methodName)
		{
		}

		internal void StopAllOwnCoroutines()
		{
			foreach (Coroutine co in Coroutine.m_running.ToArray())
				if (ReferenceEquals(co.m_owner, this)) co.Stop();
		}
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_timers.Add(new Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public bool IsInvoking(string methodName) { return m_timers.Exists(t => ReferenceEquals(t.owner, this) && t.method == methodName); }
		public bool IsInvoking() { return m_timers.Exists(t => ReferenceEquals(t.owner, this)); }
		public void CancelInvoke() { m_timers.RemoveAll(t => ReferenceEquals(t.owner, this)); }
		public void CancelInvoke(string methodName) { m_timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName); }

		/// <summary>Calls every Invoke that is due (once a frame, after Update).</summary>
		internal static void RunTimers()
		{
			foreach (Timer t in m_timers.ToArray())
			{
				if (!m_timers.Contains(t)) continue;
				if (t.owner.b_destroyed) { m_timers.Remove(t); continue; }
				if (Time.time + 0.0001f < t.due) continue;
				if (t.repeat > 0f) t.due += t.repeat;
				else m_timers.Remove(t);
				Player.Call(t.owner, t.method);
			}
		}

		internal static void ClearAll()
		{
			m_timers.Clear();
			Coroutine.m_running.Clear();
		}
		#endregion
	}
}
