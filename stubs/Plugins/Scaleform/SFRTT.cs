// Stand-in for Scaleform GFx's SFRTT (the Scaleform Unity integration cannot run here): a component that
// creates a movie meant to be rendered into a texture. The movie is created and kept; nothing is rendered.
using System;
using UnityEngine;
using Scaleform;
using Scaleform.GFx;

/// <summary>
/// Render-to-texture movie holder: CreateRenderMovie makes a movie of the given class from SwfName.
/// </summary>
public class SFRTT : MonoBehaviour
{
	/// <summary>The movie's C# class by name (inspector), read by subclasses.</summary>
	public string MovieClassName;
	/// <summary>The SWF to create (inspector).</summary>
	public string SwfName;

	Movie m_movie;

	/// <summary>
	/// Scaleform sets up the render texture here; the stand-in has nothing to set up.
	/// </summary>
	public void Start()
	{
	}

	/// <summary>
	/// Scaleform renders the movie into the texture here; the stand-in renders nothing.
	/// </summary>
	public void Update()
	{
	}

	/// <summary>
	/// Creates the movie through the camera's manager as an instance of movieType (constructor
	/// (SFManager, SFMovieCreationParams)). False while the camera has no manager yet.
	/// </summary>
	public bool CreateRenderMovie(SFCamera camera, Type movieType)
	{
		SFManager mgr = camera.GetSFManager();
		if (mgr == null)
		{
			return false;
		}
		SFMovieCreationParams cp = SFCamera.CreateMovieCreationParams(SwfName);
		m_movie = (Movie)Activator.CreateInstance(movieType, mgr, cp);
		return m_movie != null;
	}
}
