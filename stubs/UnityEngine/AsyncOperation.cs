// Stand-in for Unity 4's UnityEngine.AsyncOperation (Unity cannot run here): the pending level load of LoadLevelAsync.
namespace UnityEngine
{
	/// <summary>Done once the level it loads has been switched to (end of the frame).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool b_done;

		public bool isDone { get { return b_done; } }
		public float progress { get { return b_done ? 1f : 0f; } }
	}
}
