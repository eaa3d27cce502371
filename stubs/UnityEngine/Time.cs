// Stand-in for Unity 4's UnityEngine.Time (Unity cannot run here): a fixed 0.02 s step per frame.
namespace UnityEngine
{
	/// <summary>Game time; every frame is one fixed step of 0.02 s.</summary>
	public static class Time
	{
		const float k_step = 0.02f;

		/// <summary>Seconds since the start: 0.02 times the frames run.</summary>
		public static float time { get { return (float)(Player.m_frame * (double)k_step); } }
		public static float deltaTime { get { return k_step; } }
		public static float fixedDeltaTime { get { return k_step; } }
	}
}
