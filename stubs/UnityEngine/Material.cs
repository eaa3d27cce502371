// Stand-in for Unity 4's UnityEngine.Material (Unity cannot run here): shader properties kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A material's shader properties by name; color is "_Color" and mainTexture "_MainTex".</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Texture m_mainTexture;

		public Material() { }

		/// <summary>The main colour (white until set).</summary>
		public Color color
		{
			get { Color c; return m_colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { m_colors["_Color"] = value; }
		}

		/// <summary>The main texture.</summary>
		public Texture mainTexture { get { return m_mainTexture; } set { m_mainTexture = value; } }

		/// <summary>The main texture's tiling and offset (what a sprite sheet animator sets).</summary>
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Vector2 mainTextureOffset;

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }

		/// <summary>A float property (0 until set).</summary>
		public float GetFloat(string propertyName)
		{
			float f;
			return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
		}
	}
}
