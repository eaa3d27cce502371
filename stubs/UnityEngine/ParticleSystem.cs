// Stand-in for Unity 4's UnityEngine.ParticleSystem (Unity cannot run here): a Shuriken particle system, as state.
namespace UnityEngine
{
	/// <summary>A particle system: whether it plays and the start size. No particles exist; a burst is traced.</summary>
	public class ParticleSystem : Component
	{
		private float m_startSize = 1f;
		private bool b_playing;

		public float startSize { get { return m_startSize; } set { m_startSize = value; } }

		/// <summary>Whether it emits (after Play, until Stop).</summary>
		public bool isPlaying { get { return b_playing; } }

		public void Play() { b_playing = true; }
		public void Stop() { b_playing = false; }

		/// <summary>Emits a burst of particles at once.</summary>
		public void Emit(int count) { Player.Trace("particles " + gameObject.name + " emit " + count); }
	}
}
