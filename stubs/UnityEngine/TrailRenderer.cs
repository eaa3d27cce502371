// Stand-in for Unity 4's UnityEngine.TrailRenderer (Unity cannot run here): a trail behind a moving object, as state.
namespace UnityEngine
{
	/// <summary>A trail behind the object: its widths at the start and the end.</summary>
	public class TrailRenderer : Renderer
	{
		private float m_startWidth = 1f;
		private float m_endWidth = 1f;

		public float startWidth { get { return m_startWidth; } set { m_startWidth = value; } }
		public float endWidth { get { return m_endWidth; } set { m_endWidth = value; } }
	}
}
