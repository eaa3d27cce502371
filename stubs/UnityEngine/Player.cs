// Stand-in for the Unity 4 player itself (Unity cannot run here): the host-facing API (scenes, prefabs, the frame loop, reset)
// and the engine's own bookkeeping (object list, held Awake, destroys, level loads, messages by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the Unity player does: runs frames, loads levels, keeps the objects. Called by the host.</summary>
	public static class Player
	{
		const float k_step = 0.02f;

		internal static List<GameObject> m_objects = new List<GameObject>();
		internal static int m_frame;

		static Dictionary<string, Action> m_scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> m_prefabs = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
		static List<KeyValuePair<Object, float>> m_destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string, int), MethodInfo> m_methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int m_holdDepth;
		static List<MonoBehaviour> m_held = new List<MonoBehaviour>();
		static string m_pendingLevel;
		static List<AsyncOperation> m_pendingOps = new List<AsyncOperation>();
		static string m_prefsFile;

		#region Host API
		/// <summary>Registers the builder that creates a scene's objects.</summary>
		public static void RegisterScene(string name, Action build) { m_scenes[name] = build; }

		public static bool HasScene(string name) { return m_scenes.ContainsKey(name); }

		/// <summary>Registers a prefab: Resources.Load(path) gives it, Instantiate runs build for a fresh copy.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			m_prefabs[path] = build;
			m_assets.Remove(path);
		}

		/// <summary>Set by Application.Quit (after OnApplicationQuit and saving PlayerPrefs).</summary>
		public static bool QuitRequested { get; private set; }

		/// <summary>The PlayerPrefs file; setting it loads the file (missing file = empty prefs).</summary>
		public static string PrefsFile
		{
			get { return m_prefsFile; }
			set
			{
				m_prefsFile = value;
				PlayerPrefs.Load(value);
			}
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

		/// <summary>Runs ceil(s / 0.02) frames.</summary>
		public static void RunSeconds(float s) { RunFrames((int)Math.Ceiling(s / (double)k_step - 0.0001)); }

		/// <summary>The stand-ins' own trace line.</summary>
		public static void Trace(string message) { Console.WriteLine("[unity] " + message); }

		/// <summary>Destroys every object (OnDisable/OnDestroy sent) and forgets scenes, prefabs, time, prefs, input, quit, level.</summary>
		public static void Reset()
		{
			foreach (GameObject go in m_objects.ToArray())
				if (!go.b_destroyed && go.transform.parent == null) DestroyNow(go);
			m_objects.Clear();
			MonoBehaviour.ClearAll();
			m_scenes.Clear();
			m_prefabs.Clear();
			m_assets.Clear();
			m_destroyQueue.Clear();
			m_held.Clear();
			m_holdDepth = 0;
			m_pendingLevel = null;
			m_pendingOps.Clear();
			m_frame = 0;
			m_prefsFile = null;
			PlayerPrefs.Clear();
			Input.Reset();
			Physics.Reset();
			Random.Reset();
			QuitRequested = false;
			Application.loadedLevelName = "";
		}
		#endregion

		#region Frame loop
		/// <summary>One frame: input edges, time, Starts, FixedUpdate, physics, Update, coroutines and Invokes,
		/// animation events, LateUpdate, OnGUI, end-of-frame destroys, pending level load.</summary>
		public static void Step()
		{
			Input.NewFrame();
			m_frame++;
			foreach (MonoBehaviour mb in LiveScripts()) EnsureStarted(mb);
			Broadcast("FixedUpdate");
			Physics.Step();
			Broadcast("Update");
			Coroutine.RunDue();
			MonoBehaviour.RunTimers();
			Animator.Step();
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			EndOfFrame();
		}

		static List<MonoBehaviour> LiveScripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in m_objects.ToArray())
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.b_live && !mb.b_destroyed) list.Add(mb);
				}
			return list;
		}

		/// <summary>Sends an update message to each live script (Start first if it has not run).</summary>
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in LiveScripts())
			{
				if (!mb.b_live || mb.b_destroyed) continue;
				EnsureStarted(mb);
				if (mb.b_live && !mb.b_destroyed) Call(mb, message);
			}
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.b_started || !mb.b_live) return;
			mb.b_started = true;
			IEnumerator routine = Call(mb, "Start") as IEnumerator;
			if (routine != null && !mb.b_destroyed) mb.StartCoroutine(routine);
		}

		static void EndOfFrame()
		{
			float now = Time.time + 0.0001f;
			foreach (KeyValuePair<Object, float> d in m_destroyQueue.ToArray())
			{
				if (d.Value > now) continue;
				m_destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (m_pendingLevel != null) LoadNow();
		}
		#endregion

		#region Script lifecycle
		/// <summary>A script was attached: held while a builder runs, else woken if its object is active.</summary>
		internal static void Added(MonoBehaviour mb)
		{
			if (m_holdDepth > 0)
			{
				mb.b_held = true;
				m_held.Add(mb);
			}
			else Refresh(mb);
		}

		/// <summary>Brings a script in line with its state: Awake once its object is active, OnEnable when enabled.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.b_held || mb.b_destroyed) return;
			if (!mb.gameObject.activeInHierarchy) return;
			if (!mb.b_awoken)
			{
				mb.b_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.b_live && !mb.b_destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.b_live = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.b_live) Deactivate(mb, false);
		}

		/// <summary>Sends OnDisable to a live script; deactivating its object also stops its coroutines.</summary>
		internal static void Deactivate(MonoBehaviour mb, bool objectDeactivated)
		{
			if (objectDeactivated) mb.StopAllOwnCoroutines();
			if (!mb.b_live) return;
			mb.b_live = false;
			Call(mb, "OnDisable");
		}

		internal static void BeginHold() { m_holdDepth++; }

		/// <summary>Ends a builder: held scripts get Awake then OnEnable, object by object, in the order added.</summary>
		internal static void EndHold()
		{
			if (--m_holdDepth > 0) return;
			List<MonoBehaviour> held = new List<MonoBehaviour>(m_held);
			m_held.Clear();
			List<GameObject> order = new List<GameObject>();
			foreach (MonoBehaviour mb in held)
			{
				mb.b_held = false;
				if (!order.Exists(g => ReferenceEquals(g, mb.gameObject))) order.Add(mb.gameObject);
			}
			foreach (GameObject go in order)
				foreach (MonoBehaviour mb in held)
					if (ReferenceEquals(mb.gameObject, go)) Refresh(mb);
		}
		#endregion

		#region Destroy
		internal static void QueueDestroy(Object obj, float delay)
		{
			m_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		/// <summary>Destroys now: a GameObject with its children (OnDisable, OnDestroy), or one component.</summary>
		static void DestroyNow(Object obj)
		{
			if (obj.b_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					Deactivate(mb, true);
					if (mb.b_awoken) Call(mb, "OnDestroy");
				}
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				// Off the lists first: a destroyed Object equals null, and so any other destroyed one.
				if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
				m_objects.Remove(go);
				foreach (Component c in go.m_components) c.b_destroyed = true;
				go.b_destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) return;
			if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					Deactivate(mb, true);
					if (mb.b_awoken) Call(mb, "OnDestroy");
				}
				comp.gameObject.m_components.Remove(comp);
			}
			obj.b_destroyed = true;
		}
		#endregion

		#region Levels
		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!HasScene(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			m_pendingLevel = name;
			if (op != null) m_pendingOps.Add(op);
		}

		/// <summary>Destroys what is not kept, runs the scene's builder (Awake held), then OnLevelWasLoaded to the kept objects.</summary>
		static void LoadNow()
		{
			string name = m_pendingLevel;
			m_pendingLevel = null;
			List<GameObject> kept = new List<GameObject>();
			foreach (GameObject go in m_objects.ToArray())
			{
				if (go.b_destroyed) continue;
				if (go.transform.root.gameObject.b_keepOnLoad) kept.Add(go);
				else if (go.transform.parent == null) DestroyNow(go);
			}
			Application.loadedLevelName = name;
			Trace("scene loaded: " + name);
			Build(m_scenes[name]);
			foreach (AsyncOperation op in m_pendingOps) op.b_done = true;
			m_pendingOps.Clear();
			foreach (GameObject go in kept)
				if (!go.b_destroyed) SendMessage(go, "OnLevelWasLoaded");
		}

		/// <summary>Runs a builder with Awake/OnEnable held until it returns.</summary>
		static void Build(Action build)
		{
			BeginHold();
			try { build(); }
			finally { EndHold(); }
		}
		#endregion

		#region Assets
		/// <summary>The prefab asset of a registered path (built once, never awake), else null.</summary>
		internal static GameObject LoadPrefab(string path)
		{
			Func<GameObject> build;
			if (!m_prefabs.TryGetValue(path, out build)) return null;
			return MakeAsset(path, build);
		}

		/// <summary>Builds a prefab asset: its objects leave the scene and its scripts stay asleep.</summary>
		internal static GameObject MakeAsset(string key, Func<GameObject> build)
		{
			Object cached;
			if (m_assets.TryGetValue(key, out cached)) return (GameObject)cached;
			int first = m_objects.Count;
			GameObject asset;
			BeginHold();
			try { asset = build(); }
			finally
			{
				List<GameObject> made = m_objects.GetRange(first, m_objects.Count - first);
				foreach (GameObject go in made) go.b_isAsset = true;
				m_objects.RemoveRange(first, made.Count);
				m_held.RemoveAll(mb => mb.gameObject.b_isAsset);
				EndHold();
			}
			asset.m_prefabBuild = build;
			m_assets[key] = asset;
			return asset;
		}

		/// <summary>A cached placeholder asset (one per key), made on first use.</summary>
		internal static Object Placeholder(string key, Func<Object> make)
		{
			Object cached;
			if (!m_assets.TryGetValue(key, out cached))
			{
				cached = make();
				m_assets[key] = cached;
			}
			return cached;
		}
		#endregion

		#region Messages
		/// <summary>Sends a message to each enabled MonoBehaviour of an active object.</summary>
		internal static void SendMessage(GameObject go, string message, params object[] args)
		{
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.b_live && !mb.b_destroyed) Call(mb, message, args);
			}
		}

		/// <summary>Application.Quit: OnApplicationQuit to every script, PlayerPrefs saved, quit flag set.</summary>
		internal static void Quit()
		{
			foreach (MonoBehaviour mb in LiveScripts()) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		/// <summary>Calls a method by name on the script (any access level, most derived first); one taking
		/// no parameters is called even when arguments are offered. Returns what it returns, null if none.</summary>
		internal static object Call(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				LogException(e);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo found;
			if (m_methods.TryGetValue(key, out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == argc && argc > 0) { found = m; break; }
					if (n == 0) none = m;
				}
				if (found == null) found = none;
			}
			m_methods[key] = found;
			return found;
		}

		/// <summary>An exception in a script is logged (as Unity does) and the frame goes on.</summary>
		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		#endregion
	}
}
