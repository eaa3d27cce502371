// Stand-in for Unity 4's UnityEngine.ParticleEmitter (Unity cannot run here): a legacy particle emitter, as state.
namespace UnityEngine
{
	/// <summary>A legacy particle emitter; disabled, it stops emitting.</summary>
	public class ParticleEmitter : Component
	{
		private bool b_enabled = true;

		public bool enabled { get { return b_enabled; } set { b_enabled = value; } }
	}
}
