// Stand-in for AnimateSpriteSheet, the sprite-sheet animator script (not among the project's sources): it
// steps through a grid of frames, giving the texture scale and offset of the current frame.
using UnityEngine;

/// <summary>
/// Shows frame (time since Init * framesPerSecond) of a columns x rows sheet, the first frame at
/// the top left, by setting the renderer's material texture scale and offset. Does nothing until Init.
/// </summary>
public class AnimateSpriteSheet : MonoBehaviour
{
	public int columns;
	public int rows;
	public float framesPerSecond;

	float m_startTime;


	public void Init(int columns, int rows, float framesPerSecond)
	{
		this.columns = columns;
		this.rows = rows;
		this.framesPerSecond = framesPerSecond;
		m_startTime = Time.time;
	}

	void Update()
	{
		if (columns <= 0 || rows <= 0)
		{
			return;
		}
		int frame = (int)((Time.time - m_startTime) * framesPerSecond) % (columns * rows);
		Vector2 scale = new Vector2(1f / columns, 1f / rows);
		renderer.material.mainTextureScale = scale;
		renderer.material.mainTextureOffset = new Vector2((frame % columns) * scale.x, 1f - scale.y - (frame / columns) * scale.y);
	}
}
