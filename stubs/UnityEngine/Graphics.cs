// Stand-in for Unity 4's UnityEngine.Graphics (Unity cannot run here): immediate drawing, with no pixels.
namespace UnityEngine
{
	/// <summary>Immediate drawing. Nothing is rendered here, so a draw changes no state.</summary>
	public static class Graphics
	{
		/// <summary>Draws part of a texture on the screen (nothing to render in the stand-in).</summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
		}
	}
}
