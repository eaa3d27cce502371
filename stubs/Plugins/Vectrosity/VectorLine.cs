// Stand-in for the Vectrosity line-drawing asset (it draws through Unity's renderer, which cannot run
// here): a line keeps its points and what it last drew; no pixels are made.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous
	}

	/// <summary>
	/// A line through points3 (the caller's array, read at each Draw).
	/// </summary>
	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		/// <summary>The last point Draw uses.</summary>
		public int maxDrawIndex;
		public float textureScale;
		/// <summary>The points the last Draw drew (points3[0..maxDrawIndex]).</summary>
		public Vector3[] drawnPoints = new Vector3[0];
		public bool isDestroyed;

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
			points3 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			maxDrawIndex = points.Length - 1;
		}

		public void Draw()
		{
			drawnPoints = new Vector3[maxDrawIndex + 1];
			System.Array.Copy(points3, drawnPoints, drawnPoints.Length);
		}

		/// <summary>How many times the texture repeats per line width of length.</summary>
		public void SetTextureScale(float scale)
		{
			textureScale = scale;
		}

		/// <summary>Removes the line and clears the caller's reference.</summary>
		public static void Destroy(ref VectorLine line)
		{
			if (line != null)
			{
				line.isDestroyed = true;
				line.drawnPoints = new Vector3[0];
			}
			line = null;
		}
	}
}
