// Stand-in for Unity 4's UnityEngine.RenderTexture (Unity cannot run here): a texture a camera draws into.
namespace UnityEngine
{
	/// <summary>A texture a camera renders into (blank here).</summary>
	public class RenderTexture : Texture
	{
	}
}
