// Stand-in for Unity 4's UnityEngine.Random (Unity cannot run here): System.Random with a fixed seed, so runs repeat.
namespace UnityEngine
{
	/// <summary>Random numbers; the seed is reset by Player.Reset.</summary>
	public static class Random
	{
		const int k_seed = 12345;
		static System.Random m_rng = new System.Random(k_seed);

		internal static void Reset() { m_rng = new System.Random(k_seed); }

		/// <summary>min inclusive, max exclusive; min when max is not above it.</summary>
		public static int Range(int min, int max) { return max > min ? min + m_rng.Next(max - min) : min; }

		/// <summary>Between min and max, both inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)m_rng.NextDouble() * (max - min); }

		/// <summary>A point inside the sphere of radius 1.</summary>
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
