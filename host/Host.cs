using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Scaleform;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The Unity player's part: starts the game at LogoScene and runs the typed commands of the design
/// (frames, seconds, click, hold, tap, movie, place, set, load, prefs, quit).
/// </summary>
public static class Host
{
	#region Fields
	/// <summary>The game's and plugins' static fields as the first start found them.</summary>
	private static Dictionary<FieldInfo, object> s_statics;
	/// <summary>What place queued, per scene: added each time that scene loads.</summary>
	private static Dictionary<string, List<Action>> s_placed = new Dictionary<string, List<Action>>();
	/// <summary>What set queued, per scene: applied each time that scene loads, after the placed objects.</summary>
	private static Dictionary<string, List<Action>> s_set = new Dictionary<string, List<Action>>();
	#endregion

	#region Start
	/// <summary>
	/// Starts the player afresh: no objects, the statics of a new process, the PlayerPrefs of the file,
	/// the screen size, scenes and prefabs, a kept FingerGestures object, then LogoScene.
	/// </summary>
	public static void Start(string prefsFile, int width = 1024, int height = 768)
	{
		if (s_statics == null)
		{
			s_statics = ReadStatics();
		}
		Player.Reset();
		foreach (KeyValuePair<FieldInfo, object> field in s_statics)
		{
			field.Key.SetValue(null, field.Value);
		}
		s_placed.Clear();
		s_set.Clear();
		Player.PrefsFile = prefsFile;
		Screen.SetSize(width, height);
		Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
		Scenes.Register();
		Prefabs.Register();
		Object.DontDestroyOnLoad(new GameObject("FingerGestures", typeof(FingerGestures)));
		Load("LogoScene");
	}

	/// <summary>
	/// Static fields (not constant or read-only) of every type of the game and plugins assemblies.
	/// </summary>
	private static Dictionary<FieldInfo, object> ReadStatics()
	{
		Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
		foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(FingerGestures).Assembly })
		{
			foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						statics[field] = field.GetValue(null);
					}
				}
			}
		}
		return statics;
	}
	#endregion

	#region Commands
	/// <summary>
	/// Runs one command line; false once the game has quit.
	/// </summary>
	public static bool Execute(string commandLine)
	{
		if (Player.QuitRequested)
		{
			return false;
		}
		string[] a = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a.Length == 0 ? "" : a[0])
			{
				case "": break;
				case "frames": Player.RunFrames(int.Parse(a[1], CultureInfo.InvariantCulture)); break;
				case "seconds": Player.RunSeconds(Number(a[1])); break;
				case "click": Press(Number(a[1]), Number(a[2]), 0f); break;
				case "hold": Press(Number(a[1]), Number(a[2]), Number(a[3])); break;
				case "tap": Tap(a[1]); break;
				case "movie":
					if (!SFManager.CallMovie(a[1], a.Skip(2).ToArray()) && !CallHandler(a[1], a.Skip(2).ToArray()))
					{
						Console.WriteLine("no live movie or script has " + a[1] + " for these arguments");
					}
					break;
				case "place": Place(a[1], a[2], new Vector3(Number(a[3]), Number(a[4]), Number(a[5])), a.Length > 6 ? a[6] : null); break;
				case "set": Set(a[1], a[2], a[3], a.Skip(4).ToArray()); break;
				case "load": Load(a[1]); break;
				case "prefs": Prefs(); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command: " + commandLine); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("command failed: " + commandLine + ": " + e.GetType().Name + ": " + e.Message);
		}
		return !Player.QuitRequested;
	}

	/// <summary>
	/// Mouse button 0 down at the screen point, held for the seconds (one frame if 0), then up.
	/// </summary>
	private static void Press(float x, float y, float seconds)
	{
		Input.SetMousePosition(new Vector3(x, y, 0f));
		Input.SetMouseButton(0, true);
		if (seconds > 0f)
		{
			Player.RunSeconds(seconds);
		}
		else
		{
			Player.Step();
		}
		Input.SetMouseButton(0, false);
		Player.Step();
	}

	/// <summary>
	/// A click where the named object is on screen.
	/// </summary>
	private static void Tap(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null || Camera.main == null)
		{
			Console.WriteLine(target == null ? "no object named " + name : "no main camera");
			return;
		}
		Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
		Press(point.x, point.y, 0f);
	}

	/// <summary>
	/// Queues a prefab (path under Prefabs/) into a scene's contents, named after the prefab unless a name is given.
	/// </summary>
	private static void Place(string scene, string prefab, Vector3 position, string name)
	{
		string path = prefab.StartsWith("Prefabs/") ? prefab : "Prefabs/" + prefab;
		if (!Prefabs.Paths.Contains(path))
		{
			Console.WriteLine("no prefab " + path);
			return;
		}
		Queue(s_placed, scene, () => Instantiate(path, position, name));
	}

	/// <summary>
	/// A fresh copy of the prefab at the position, named after the prefab unless a name is given.
	/// </summary>
	internal static GameObject Instantiate(string path, Vector3 position, string name = null)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(path), position, Quaternion.identity);
		go.name = name ?? path.Substring(path.LastIndexOf('/') + 1);
		return go;
	}

	private static void Queue(Dictionary<string, List<Action>> queued, string scene, Action action)
	{
		if (!queued.ContainsKey(scene))
		{
			queued[scene] = new List<Action>();
		}
		queued[scene].Add(action);
	}

	/// <summary>
	/// Adds what place queued for the scene, then applies what set queued (called by the scene's builder).
	/// </summary>
	internal static void AddPlaced(string scene)
	{
		foreach (Dictionary<string, List<Action>> queued in new[] { s_placed, s_set })
		{
			List<Action> actions;
			if (queued.TryGetValue(scene, out actions))
			{
				actions.ForEach(act => act());
			}
		}
	}

	/// <summary>
	/// Queues what a scene's inspector holds: when the scene loads, sets the public field or property on the first
	/// component of the named object that has it; a List or array takes each value as one element.
	/// </summary>
	private static void Set(string scene, string objectName, string member, string[] values)
	{
		Queue(s_set, scene, () => Apply(objectName, member, values));
	}

	private static void Apply(string objectName, string member, string[] values)
	{
		GameObject go = GameObject.Find(objectName);
		foreach (Component component in go == null ? new Component[0] : go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go))
		{
			FieldInfo field = component.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo property = component.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
			if (field != null || (property != null && property.CanWrite))
			{
				try
				{
					Type type = field != null ? field.FieldType : property.PropertyType;
					object value = Values(type, values);
					if (field != null)
					{
						field.SetValue(component, value);
					}
					else
					{
						property.SetValue(component, value);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("set failed: " + objectName + " " + member + ": " + e.GetType().Name + ": " + e.Message);
				}
				return;
			}
		}
		Console.WriteLine("set: no object " + objectName + " with a component that has " + member);
	}

	/// <summary>
	/// The values as the type: one value, or a List or array of one element each.
	/// </summary>
	private static object Values(Type type, string[] values)
	{
		if (type.IsArray)
		{
			Array array = Array.CreateInstance(type.GetElementType(), values.Length);
			for (int i = 0; i < values.Length; i++)
			{
				array.SetValue(Value(type.GetElementType(), values[i]), i);
			}
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
			foreach (string value in values)
			{
				list.Add(Value(type.GetGenericArguments()[0], value));
			}
			return list;
		}
		return Value(type, type == typeof(string) ? string.Join(" ", values) : values[0]);
	}

	/// <summary>
	/// The text as the type: a number, true/false, an enum name, a string, or a scene object by name for a
	/// GameObject, Transform or component.
	/// </summary>
	private static object Value(Type type, string text)
	{
		if (type == typeof(string))
		{
			return text;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, text, true);
		}
		if (type == typeof(GameObject))
		{
			return GameObject.Find(text);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			return GameObject.Find(text).GetComponent(type);
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A menu button's handler: calls the method on each of the scene's scripts that has it; false if none has.
	/// </summary>
	private static bool CallHandler(string method, string[] args)
	{
		bool called = false;
		foreach (MonoBehaviour script in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			MethodInfo info = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
			if (info != null)
			{
				info.Invoke(script, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Select((p, i) => Value(p.ParameterType, args[i])).ToArray(), null);
				called = true;
			}
		}
		return called;
	}

	/// <summary>
	/// Switches to the scene now (the load happens at the end of one frame).
	/// </summary>
	private static void Load(string scene)
	{
		if (!Player.HasScene(scene) && Scenes.IsLevelName(scene))
		{
			Console.WriteLine("level " + scene + " is not part of this program: there is no w" + scene[0] + "l" + scene[2] + "Behaviour");
			return;
		}
		Application.LoadLevel(scene);
		Player.Step();
	}

	/// <summary>
	/// Saves the PlayerPrefs and prints them, one "key = value" a line.
	/// </summary>
	private static void Prefs()
	{
		PlayerPrefs.Save();
		foreach (string line in File.ReadAllLines(Player.PrefsFile))
		{
			string[] f = line.Split('\t');
			Console.WriteLine(f[1] + " = " + f[2]);
		}
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
	#endregion
}
