// Stand-in for Scaleform GFx's SFCamera (the Scaleform Unity integration cannot run here): the camera
// component that owns the movie manager. Nothing is rendered; each Update plays the movies' first frame,
// which in a real SWF registers the movie with its C# class.
using System.Collections;
using UnityEngine;
using Scaleform;

/// <summary>
/// Base of the cameras that show Scaleform movies. Start makes the shared manager, Update loads
/// newly created movies, and destroying the camera that made the manager destroys its movies.
/// </summary>
public class SFCamera : MonoBehaviour
{
	/// <summary>The manager of every live movie; null until an SFCamera has started.</summary>
	public static SFManager SFMgr;

	static string m_licenseKey;
	static int m_textureCount;
	bool b_ownsManager;

	#region Static setup
	/// <summary>
	/// Middleware licensing: the key is only recorded, never checked.
	/// </summary>
	public static void SF_SetKey(string key)
	{
		m_licenseKey = key;
	}

	/// <summary>
	/// Records how many textures Scaleform may cache; nothing is cached here.
	/// </summary>
	public static void SF_SetTextureCount(int count)
	{
		m_textureCount = count;
	}

	public static SFMovieCreationParams CreateMovieCreationParams(string swfName)
	{
		return new SFMovieCreationParams(swfName);
	}
	#endregion

	#region Unity messages
	/// <summary>
	/// Makes the manager if no camera has one yet.
	/// </summary>
	public IEnumerator Start()
	{
		if (SFMgr == null)
		{
			SFMgr = new SFManager();
			b_ownsManager = true;
		}
		yield break;
	}

	/// <summary>
	/// Plays the first frame of every movie created since the last call.
	/// </summary>
	public void Update()
	{
		if (SFMgr != null)
		{
			SFMgr.Advance();
		}
	}

	/// <summary>
	/// Scaleform draws its movies here; the stand-in draws nothing.
	/// </summary>
	public virtual void OnGUI()
	{
	}

	protected void OnDestroy()
	{
		if (b_ownsManager && SFMgr != null)
		{
			SFMgr.DestroyAll();
			SFMgr = null;
		}
		b_ownsManager = false;
	}
	#endregion

	public SFManager GetSFManager()
	{
		return SFMgr;
	}
}
