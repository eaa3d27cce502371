// Stand-in for Unity 4's UnityEngine.Texture2D (Unity cannot run here): a blank image asset.
namespace UnityEngine
{
	/// <summary>A 2D image (blank; Resources makes these as placeholders).</summary>
	public class Texture2D : Texture
	{
		public Texture2D() { }
	}
}
