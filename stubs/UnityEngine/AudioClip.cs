// Stand-in for Unity 4's UnityEngine.AudioClip (Unity cannot run here): a silent clip with a length.
namespace UnityEngine
{
	/// <summary>A silent clip: a name and a length in seconds (default 1, settable by the stand-in's host).</summary>
	public class AudioClip : Object
	{
		private float m_length = 1f;

		/// <summary>Length in seconds.</summary>
		public float length { get { return m_length; } set { m_length = value; } }
	}
}
