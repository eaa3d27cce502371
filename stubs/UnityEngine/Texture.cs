// Stand-in for Unity 4's UnityEngine.Texture (Unity cannot run here): the base of image assets, without pixels.
using System;

namespace UnityEngine
{
	/// <summary>Base of textures. There are no pixels and no graphics device.</summary>
	public class Texture : Object
	{
		/// <summary>The graphics device's handle: none here.</summary>
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}
}
