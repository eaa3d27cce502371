// Stand-in for Unity 4's UnityEngine.Coroutine / YieldInstruction / WaitForSeconds (Unity cannot run here), and the coroutine runner.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the objects a coroutine can yield to wait on.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>Suspends a coroutine for the given seconds of game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>A running coroutine; yield it to wait until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> m_running = new List<Coroutine>();

		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool b_done;
		int m_lastFrame = -1;
		float m_resumeAt;
		Coroutine m_waitFor;
		Coroutine m_parent;
		AsyncOperation m_waitOp;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal void Stop()
		{
			b_done = true;
			m_running.Remove(this);
		}

		/// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
		internal void Advance()
		{
			while (true)
			{
				m_lastFrame = Player.m_frame;
				m_resumeAt = 0f;
				m_waitOp = null;
				bool more;
				try { more = m_routine.MoveNext(); }
				catch (Exception e)
				{
					Player.LogException(e);
					more = false;
				}
				if (b_done) return;
				if (!more)
				{
					Stop();
					if (m_parent != null && !m_parent.b_done && m_parent.m_waitFor == this)
					{
						m_parent.m_waitFor = null;
						m_parent.Advance();
					}
					return;
				}
				object y = m_routine.Current;
				if (y is WaitForSeconds) m_resumeAt = Time.time + ((WaitForSeconds)y).m_seconds;
				else if (y is AsyncOperation) m_waitOp = (AsyncOperation)y;
				else if (y is IEnumerator || y is Coroutine)
				{
					Coroutine child = y as Coroutine ?? m_owner.StartCoroutine((IEnumerator)y);
					if (child == null || child.b_done) continue;
					m_waitFor = child;
					child.m_parent = this;
				}
				return;
			}
		}

		/// <summary>Resumes every coroutine whose wait is over (once a frame, after Update).</summary>
		internal static void RunDue()
		{
			foreach (Coroutine co in m_running.ToArray())
			{
				if (co.b_done) continue;
				if (co.m_owner.b_destroyed) { co.Stop(); continue; }
				if (co.m_waitFor != null || co.m_lastFrame >= Player.m_frame) continue;
				if (co.m_waitOp != null && !co.m_waitOp.isDone) continue;
				if (Time.time + 0.0001f < co.m_resumeAt) continue;
				co.Advance();
			}
		}
	}
}
