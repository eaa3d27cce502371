// Stand-in for Unity 4's UnityEngine.Space (Unity cannot run here): the frame Translate/Rotate work in.
namespace UnityEngine
{
	/// <summary>World or the transform's own (local) axes.</summary>
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
