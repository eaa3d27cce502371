// Stand-in for ManagedSteam, the C# wrapper of the Steamworks API (no Steam client or servers here): a
// plain local Steam for one user, up from the start. The user's data folder sits beside the PlayerPrefs
// file (a fresh prefs file is a fresh user); StoreStats writes the stats and achievements to a file there,
// which the next session reads back. Callbacks wait in a queue until RunCallbacks, as Steam's do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using ManagedSteam.CallbackStructures;
using ManagedSteam.SteamTypes;

namespace ManagedSteam
{
	/// <summary>
	/// Starts Steam for the app.
	/// </summary>
	public static class Steam
	{
		/// <summary>
		/// Connects to Steam as the one local user; never fails here.
		/// </summary>
		public static ISteam Initialize(uint appID)
		{
			Player.Trace("steam: up for app " + appID);
			return new LocalSteam(appID);
		}
	}

	/// <summary>
	/// A Steam session.
	/// </summary>
	public interface ISteam
	{
		uint AppID { get; }
		IUser User { get; }
		IStats Stats { get; }
		/// <summary>Delivers the callbacks queued so far (events of Stats).</summary>
		void RunCallbacks();
		/// <summary>Ends the session; pending callbacks are dropped.</summary>
		void Shutdown();
	}

	public interface IUser
	{
		UserDataFolder GetUserDataFolder();
	}

	/// <summary>
	/// The user's local data folder for this app.
	/// </summary>
	public struct UserDataFolder
	{
		public string Path;
	}

	/// <summary>
	/// The user's stats and achievements for this app.
	/// </summary>
	public interface IStats
	{
		event Action<UserStatsReceived> UserStatsReceived;
		event Action<UserStatsStored> UserStatsStored;

		/// <summary>Asks for the user's stats; UserStatsReceived follows at RunCallbacks.</summary>
		bool RequestCurrentStats();
		/// <summary>False if the stat holds the other type; a stat never set reads 0.</summary>
		bool GetStat(string name, out int value);
		bool GetStat(string name, out float value);
		bool SetStat(string name, int value);
		bool SetStat(string name, float value);
		/// <summary>Uploads stats and achievements; UserStatsStored follows at RunCallbacks.</summary>
		bool StoreStats();
		bool SetAchievement(string name);
		bool ClearAchievement(string name);
		bool GetAchievement(string name, out bool achieved);
	}

	class LocalSteam : ISteam, IUser, IStats
	{
		uint m_appID;
		bool b_shutDown;
		Dictionary<string, object> m_stats = new Dictionary<string, object>();
		HashSet<string> m_achieved = new HashSet<string>();
		Queue<Action> m_callbacks = new Queue<Action>();

		public event Action<UserStatsReceived> UserStatsReceived;
		public event Action<UserStatsStored> UserStatsStored;

		public LocalSteam(uint appID)
		{
			m_appID = appID;
			string storeFile = StoreFile;
			if (File.Exists(storeFile))
			{
				foreach (string line in File.ReadAllLines(storeFile))
				{
					string[] f = line.Split('\t');
					if (f[0] == "achievement")
					{
						m_achieved.Add(f[1]);
					}
					else
					{
						m_stats[f[1]] = f[0] == "int" ? (object)int.Parse(f[2], CultureInfo.InvariantCulture) : float.Parse(f[2], CultureInfo.InvariantCulture);
					}
				}
			}
		}

		/// <summary>
		/// The file in the user's data folder that holds what StoreStats uploaded: "int|float TAB name TAB value"
		/// and "achievement TAB name" lines.
		/// </summary>
		string StoreFile
		{
			get { return Path.Combine(GetUserDataFolder().Path, "stats.txt"); }
		}

		#region ISteam
		public uint AppID { get { return m_appID; } }
		public IUser User { get { return this; } }
		public IStats Stats { get { return this; } }

		public void RunCallbacks()
		{
			for (int n = m_callbacks.Count; n > 0 && !b_shutDown; n--)
			{
				m_callbacks.Dequeue()();
			}
		}

		public void Shutdown()
		{
			b_shutDown = true;
			m_callbacks.Clear();
			Player.Trace("steam: shut down");
		}
		#endregion

		#region IUser
		public UserDataFolder GetUserDataFolder()
		{
			UserDataFolder folder;
			folder.Path = Path.Combine(Player.PrefsFile + ".steam", "userdata", m_appID.ToString(), "local");
			Directory.CreateDirectory(folder.Path);
			return folder;
		}
		#endregion

		#region IStats
		public bool RequestCurrentStats()
		{
			m_callbacks.Enqueue(() =>
			{
				if (UserStatsReceived != null)
				{
					UserStatsReceived(new UserStatsReceived { GameID = m_appID, Result = Result.OK });
				}
			});
			return true;
		}

		public bool GetStat(string name, out int value)
		{
			value = 0;
			object stat;
			if (!m_stats.TryGetValue(name, out stat))
			{
				return true;
			}
			if (!(stat is int))
			{
				return false;
			}
			value = (int)stat;
			return true;
		}

		public bool GetStat(string name, out float value)
		{
			value = 0;
			object stat;
			if (!m_stats.TryGetValue(name, out stat))
			{
				return true;
			}
			if (!(stat is float))
			{
				return false;
			}
			value = (float)stat;
			return true;
		}

		public bool SetStat(string name, int value)
		{
			return SetStat(name, (object)value);
		}

		public bool SetStat(string name, float value)
		{
			return SetStat(name, (object)value);
		}

		bool SetStat(string name, object value)
		{
			object stat;
			if (m_stats.TryGetValue(name, out stat) && stat.GetType() != value.GetType())
			{
				return false;
			}
			m_stats[name] = value;
			return true;
		}

		public bool StoreStats()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> stat in m_stats)
			{
				lines.Add((stat.Value is int ? "int" : "float") + "\t" + stat.Key + "\t" + Convert.ToString(stat.Value, CultureInfo.InvariantCulture));
			}
			foreach (string name in m_achieved)
			{
				lines.Add("achievement\t" + name);
			}
			File.WriteAllLines(StoreFile, lines);
			Player.Trace("steam: stats stored");
			m_callbacks.Enqueue(() =>
			{
				if (UserStatsStored != null)
				{
					UserStatsStored(new UserStatsStored { GameID = m_appID, Result = Result.OK });
				}
			});
			return true;
		}

		public bool SetAchievement(string name)
		{
			m_achieved.Add(name);
			Player.Trace("steam: achievement set " + name);
			return true;
		}

		public bool ClearAchievement(string name)
		{
			m_achieved.Remove(name);
			Player.Trace("steam: achievement cleared " + name);
			return true;
		}

		public bool GetAchievement(string name, out bool achieved)
		{
			achieved = m_achieved.Contains(name);
			return true;
		}
		#endregion
	}
}
