// Stand-in for Unity 4's UnityEngine.Resolution (Unity cannot run here): a screen mode.
namespace UnityEngine
{
	/// <summary>A screen mode: size in pixels and refresh rate.</summary>
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		/// <summary>Unity's form, e.g. "1280 x 720 @ 60Hz".</summary>
		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}
}
