// Stand-in for Unity 4's UnityEngine.GUIContent (Unity cannot run here): what a GUI element shows.
namespace UnityEngine
{
	/// <summary>The text a GUI element shows.</summary>
	public class GUIContent
	{
		/// <summary>The text.</summary>
		public string text;

		public GUIContent(string text) { this.text = text; }
	}
}
