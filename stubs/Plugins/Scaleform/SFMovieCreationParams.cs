// Stand-in for Scaleform GFx's SFMovieCreationParams (the Scaleform Unity integration cannot run here):
// what a movie is created from; only the movie file name and the first-frame flag are kept.

/// <summary>
/// Parameters of a movie to create: its SWF name and whether its first frame runs at creation.
/// </summary>
public class SFMovieCreationParams
{
	/// <summary>The SWF file, e.g. "PauseMenu.swf".</summary>
	public string MovieName;
	/// <summary>
	/// Kept for the caller; the stand-in always runs a movie's first frame (its registration
	/// callback) on the next SFCamera.Update.
	/// </summary>
	public bool IsInitFirstFrame;

	public SFMovieCreationParams(string movieName)
	{
		MovieName = movieName;
		IsInitFirstFrame = true;
	}
}
