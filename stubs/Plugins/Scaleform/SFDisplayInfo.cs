// Stand-in for Scaleform GFx's Scaleform.GFx.SFDisplayInfo (the Scaleform Unity integration cannot
// run here): the display properties of a movie clip, of which the scripts use only Alpha.

namespace Scaleform.GFx
{
	/// <summary>
	/// A copy of a display object's properties: read with Value.GetDisplayInfo, written back with
	/// Value.SetDisplayInfo.
	/// </summary>
	public class SFDisplayInfo
	{
		/// <summary>Opacity as Flash holds it; a fresh display object has 100.</summary>
		public double Alpha = 100;

		public SFDisplayInfo Copy()
		{
			return (SFDisplayInfo)MemberwiseClone();
		}
	}
}
