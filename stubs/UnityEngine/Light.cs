// Stand-in for Unity 4's UnityEngine.Light and LightType (Unity cannot run here): a light source, as state.
namespace UnityEngine
{
	/// <summary>Kinds of light.</summary>
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}

	/// <summary>A light source: its kind, intensity, range and the layers it lights.</summary>
	public class Light : Behaviour
	{
		private LightType m_type = LightType.Point;
		private float m_intensity = 1f;
		private float m_range = 10f;
		private int m_cullingMask = -1;

		public LightType type { get { return m_type; } set { m_type = value; } }
		public float intensity { get { return m_intensity; } set { m_intensity = value; } }
		public float range { get { return m_range; } set { m_range = value; } }
		public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
	}
}
