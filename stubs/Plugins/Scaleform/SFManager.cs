// Stand-in for Scaleform GFx's Scaleform.SFManager (the Scaleform Unity integration cannot run here):
// keeps the live movies, loads each new one (its registration callback, as a real SWF's first frame
// does), records replaced textures, and lets the host press a movie's buttons (CallMovie).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Scaleform.GFx;

namespace Scaleform
{
	/// <summary>
	/// The live movies, oldest first.
	/// </summary>
	public class SFManager
	{
		static readonly string[] m_registerCallbacks = { "SFIn_OnRegisterSWFCallback", "SFin_OnRegisterSWFCallback", "OnRegisterSWFCallback" };

		List<Movie> m_movies = new List<Movie>();

		#region Movies
		internal void AddMovie(Movie movie)
		{
			m_movies.Add(movie);
		}

		internal void RemoveMovie(Movie movie)
		{
			m_movies.Remove(movie);
		}

		/// <summary>
		/// Loads every movie not loaded yet: its root Value goes to the class's registration
		/// callback, whichever of the three names it has.
		/// </summary>
		internal void Advance()
		{
			foreach (Movie movie in m_movies.ToArray())
			{
				if (movie.IsLoaded || movie.IsDestroyed)
				{
					continue;
				}
				movie.IsLoaded = true;
				foreach (string name in m_registerCallbacks)
				{
					MethodInfo callback = movie.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(Value) }, null);
					if (callback != null)
					{
						Player.Trace("movie " + movie.Name + " loaded: " + name);
						callback.Invoke(movie, BindingFlags.DoNotWrapExceptions, null, new object[] { movie.Root }, null);
						break;
					}
				}
			}
		}

		internal void DestroyAll()
		{
			foreach (Movie movie in m_movies.ToArray())
			{
				movie.Destroy();
			}
		}

		internal Movie FindMovie(long id)
		{
			return m_movies.Find(m => m.GetID() == id);
		}

		/// <summary>
		/// The topmost (newest) live movie as the only element, or null there when none is live.
		/// </summary>
		public Movie[] GetTopMovie()
		{
			return new Movie[] { m_movies.Count > 0 ? m_movies[m_movies.Count - 1] : null };
		}

		/// <summary>
		/// Puts texture in place of the movie's image named textureName (recorded on the movie).
		/// </summary>
		public void ReplaceTexture(long movieId, string textureName, Texture texture)
		{
			Movie movie = FindMovie(movieId);
			if (movie == null)
			{
				return;
			}
			movie.Textures[textureName] = texture;
			Player.Trace("movie " + movie.Name + " texture " + textureName + " replaced by " + (texture != null ? texture.name : "null"));
		}
		#endregion

		#region Host
		/// <summary>
		/// What a movie's button does: calls method on the newest loaded live movie whose class
		/// has it with args.Length parameters, each argument converted to its parameter type.
		/// False if no such movie (or no argument conversion fits).
		/// </summary>
		public static bool CallMovie(string method, params string[] args)
		{
			if (SFCamera.SFMgr == null)
			{
				return false;
			}
			List<Movie> movies = SFCamera.SFMgr.m_movies;
			for (int i = movies.Count - 1; i >= 0; i--)
			{
				Movie movie = movies[i];
				if (!movie.IsLoaded || movie.IsDestroyed)
				{
					continue;
				}
				foreach (MethodInfo info in movie.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object[] values;
					if (info.Name != method || !TryConvert(info.GetParameters(), args, out values))
					{
						continue;
					}
					Player.Trace("movie " + movie.Name + " calls " + method + "(" + string.Join(", ", args) + ")");
					info.Invoke(movie, BindingFlags.DoNotWrapExceptions, null, values, null);
					return true;
				}
			}
			return false;
		}

		static bool TryConvert(ParameterInfo[] parameters, string[] args, out object[] values)
		{
			values = new object[args.Length];
			if (parameters.Length != args.Length)
			{
				return false;
			}
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				try
				{
					values[i] = type.IsEnum ? Enum.Parse(type, args[i], true) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
				}
				catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
				{
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
