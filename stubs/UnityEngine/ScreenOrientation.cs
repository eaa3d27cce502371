// Stand-in for Unity 4's UnityEngine.ScreenOrientation (Unity cannot run here): device orientations.
namespace UnityEngine
{
	/// <summary>The screen's orientation, as Unity names them.</summary>
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}
}
