// Stand-in for Unity 4's UnityEngine.WrapMode (Unity cannot run here): what an animation does past its end.
namespace UnityEngine
{
	/// <summary>What happens when an animation's time passes its end (values as in Unity).</summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
