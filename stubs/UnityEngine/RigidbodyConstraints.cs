// Stand-in for Unity 4's UnityEngine.RigidbodyConstraints (Unity cannot run here): axes a Rigidbody may not move on.
namespace UnityEngine
{
	/// <summary>Frozen axes of a Rigidbody (flags, values as in Unity).</summary>
	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}
}
