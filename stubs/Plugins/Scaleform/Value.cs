// Stand-in for Scaleform GFx's Scaleform.GFx.Value (the Scaleform Unity integration cannot run here):
// an ActionScript value. Objects hold a tree of members; every SetMember, Invoke, frame change, text
// and display change is traced, so a run shows what the movie was told.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Scaleform.GFx
{
	/// <summary>
	/// A primitive (new Value(x, movieId)) or a display object of a movie (its root, or a member
	/// reached by GetMember) with members, current frame and display info.
	/// </summary>
	public class Value
	{
		long m_movieId;
		object m_value;
		string m_path;
		Dictionary<string, Value> m_members = new Dictionary<string, Value>();
		SFDisplayInfo m_displayInfo = new SFDisplayInfo();

		/// <summary>A primitive value (bool, number, string) of the movie movieId.</summary>
		public Value(object value, long movieId)
		{
			m_value = value;
			m_movieId = movieId;
		}

		/// <summary>A display object of the movie movieId, named by its path from _root.</summary>
		internal static Value DisplayObject(string path, long movieId)
		{
			Value value = new Value(null, movieId);
			value.m_path = path;
			return value;
		}

		#region State
		/// <summary>The primitive held (null for an object).</summary>
		public object Data { get { return m_value; } }
		/// <summary>The frame label last gone to.</summary>
		public string Frame { get; private set; }

		public long GetMovieId()
		{
			return m_movieId;
		}

		public override string ToString()
		{
			if (m_path != null)
			{
				return m_path;
			}
			if (m_value is string)
			{
				return "\"" + m_value + "\"";
			}
			if (m_value is bool)
			{
				return (bool)m_value ? "true" : "false";
			}
			return m_value == null ? "undefined" : System.Convert.ToString(m_value, CultureInfo.InvariantCulture);
		}
		#endregion

		#region Members
		/// <summary>
		/// The member set last under name, else a new child object stored under it.
		/// </summary>
		public Value GetMember(string name)
		{
			Value member;
			if (!m_members.TryGetValue(name, out member))
			{
				member = DisplayObject(m_path + "." + name, m_movieId);
				m_members[name] = member;
			}
			return member;
		}

		/// <summary>
		/// Stores value (a Value, or a primitive that is wrapped) under name.
		/// </summary>
		public void SetMember(string name, object value)
		{
			Value member = value as Value ?? new Value(value, m_movieId);
			m_members[name] = member;
			Player.Trace("movie " + m_path + "." + name + " = " + member);
		}

		/// <summary>
		/// Sets a text field's text (its "text" member).
		/// </summary>
		public void SetText(string text)
		{
			SetMember("text", text);
		}
		#endregion

		#region Calls
		/// <summary>
		/// Calls the ActionScript function name; the stand-in traces the call and returns undefined.
		/// </summary>
		public Value Invoke(string name, params object[] args)
		{
			List<string> parts = new List<string>();
			foreach (object arg in args)
			{
				parts.Add((arg as Value ?? new Value(arg, m_movieId)).ToString());
			}
			Player.Trace("movie " + m_path + "." + name + "(" + string.Join(", ", parts.ToArray()) + ")");
			return new Value(null, m_movieId);
		}

		public void GotoAndStopFrame(string frame)
		{
			Frame = frame;
			Player.Trace("movie " + m_path + " gotoAndStop " + frame);
		}
		#endregion

		#region Display
		/// <summary>A copy of the display properties.</summary>
		public SFDisplayInfo GetDisplayInfo()
		{
			return m_displayInfo.Copy();
		}

		public void SetDisplayInfo(SFDisplayInfo info)
		{
			m_displayInfo = info.Copy();
			Player.Trace("movie " + m_path + " alpha " + info.Alpha.ToString(CultureInfo.InvariantCulture));
		}
		#endregion
	}
}
