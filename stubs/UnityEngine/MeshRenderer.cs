// Stand-in for Unity 4's UnityEngine.MeshRenderer (Unity cannot run here): the renderer of a mesh.
namespace UnityEngine
{
	/// <summary>Renders the object's mesh (state as in Renderer).</summary>
	public class MeshRenderer : Renderer
	{
	}
}
