// Stand-in for Unity 4's UnityEngine.Resources (Unity cannot run here): the host's registered prefabs, else blank placeholders.
using System;

namespace UnityEngine
{
	/// <summary>Loads assets by path: a registered prefab, else a blank placeholder (never null).</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, null); }

		/// <summary>Placeholder kind: the type asked, else by path: Prefabs/ GameObject, Audio/ AudioClip (1 s),
		/// Fonts/ Font, containing Materials/ Material, anything else Texture2D. Named like the path's last part.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type kind = systemTypeInstance;
			if (kind == null || kind == typeof(GameObject) || kind == typeof(Object))
			{
				GameObject prefab = Player.LoadPrefab(path);
				if (prefab != null) return prefab;
			}
			if (kind == null || kind == typeof(Object))
				kind = path.StartsWith("Prefabs/") ? typeof(GameObject)
					: path.StartsWith("Audio/") ? typeof(AudioClip)
					: path.StartsWith("Fonts/") ? typeof(Font)
					: path.Contains("Materials/") ? typeof(Material)
					: typeof(Texture2D);
			if (kind == typeof(Texture)) kind = typeof(Texture2D);
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (kind == typeof(GameObject)) return Player.MakeAsset(path, () => new GameObject(last));
			return Player.Placeholder(kind.FullName + ":" + path, () =>
			{
				Object o = (Object)Activator.CreateInstance(kind);
				o.name = last;
				return o;
			});
		}
	}
}
