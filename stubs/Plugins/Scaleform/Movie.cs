// Stand-in for Scaleform GFx's Scaleform.GFx.Movie (the Scaleform Unity integration cannot run here):
// a live movie with its root Value tree, focus and replaced textures; creation and destruction are traced.
using System.Collections.Generic;
using UnityEngine;

namespace Scaleform.GFx
{
	/// <summary>
	/// Base of the C# classes that back a SWF. Creating one registers it with the manager; the
	/// manager's next Advance loads it (calls its registration callback with Root).
	/// </summary>
	public class Movie
	{
		static long m_nextId = 1;

		public SFManager SFMgr;

		long m_id;
		bool b_focus;

		/// <summary>The SWF file name (the class name when none was given).</summary>
		public string Name { get; private set; }
		/// <summary>The movie's root object (_root), the top of its member tree.</summary>
		public Value Root { get; private set; }
		public bool IsLoaded { get; internal set; }
		public bool IsDestroyed { get; private set; }
		public bool HasFocus { get { return b_focus; } }
		/// <summary>Images replaced through SFManager.ReplaceTexture, by name.</summary>
		public Dictionary<string, Texture> Textures { get; private set; }

		public Movie(SFManager sfmgr, SFMovieCreationParams cp)
		{
			SFMgr = sfmgr;
			m_id = m_nextId++;
			Name = cp.MovieName ?? GetType().Name;
			Root = Value.DisplayObject(Name + ":_root", m_id);
			Textures = new Dictionary<string, Texture>();
			sfmgr.AddMovie(this);
			Player.Trace("movie created: " + Name + " (" + GetType().Name + ", id " + m_id + ")");
		}

		public long GetID()
		{
			return m_id;
		}

		/// <summary>Whether the movie takes mouse and keyboard input.</summary>
		public void SetFocus(bool focus)
		{
			b_focus = focus;
		}

		public void Destroy()
		{
			if (IsDestroyed)
			{
				return;
			}
			IsDestroyed = true;
			SFMgr.RemoveMovie(this);
			Player.Trace("movie destroyed: " + Name + " (id " + m_id + ")");
		}
	}
}
