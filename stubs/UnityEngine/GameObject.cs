// Stand-in for Unity 4's UnityEngine.GameObject (Unity cannot run here): components, tag, active state, Find by name/path/tag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>An object in the scene: a Transform plus the components added to it.</summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool b_activeSelf = true;
		internal bool b_keepOnLoad;
		/// <summary>Set on a prefab asset (Resources.Load): the builder Instantiate runs for a fresh copy.</summary>
		internal Func<GameObject> m_prefabBuild;
		internal bool b_isAsset;
		Transform m_transform;
		string m_tag = "Untagged";

		#region Construction
		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			AttachComponent(m_transform);
			Player.m_objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		#endregion

		#region Properties
		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public bool activeSelf { get { return b_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (b_isAsset || !b_activeSelf) return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		#endregion

		#region Active state
		/// <summary>Activates/deactivates; scripts below get Awake (first time), OnEnable or OnDisable.</summary>
		public void SetActive(bool value)
		{
			if (b_activeSelf == value) return;
			bool was = activeInHierarchy;
			b_activeSelf = value;
			if (was != activeInHierarchy) ActiveChanged(activeInHierarchy);
		}

		/// <summary>This object's activeInHierarchy became active: tell its scripts and its active children.</summary>
		internal void ActiveChanged(bool active)
		{
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.b_destroyed) continue;
				if (active) Player.Refresh(mb);
				else Player.Deactivate(mb, true);
			}
			foreach (Transform child in m_transform)
				if (child.gameObject.b_activeSelf) child.gameObject.ActiveChanged(active);
		}
		#endregion

		#region Components
		internal void AttachComponent(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Player.Added(mb);
		}

		/// <summary>Adds a component of the type, first adding what its [RequireComponent] asks for.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			if (c is MonoBehaviour) EmptyLists(c);
			AttachComponent(c);
			return c;
		}

		/// <summary>A script's public List and array fields start empty, not null, as Unity's serializer gives them.</summary>
		static void EmptyLists(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsNotSerialized || f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.b_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>The first component whose class (or a base class) has this name.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				for (Type t = c.GetType(); t != null && !c.b_destroyed; t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}

		/// <summary>Components of the type on this object and below (inactive ones only if asked); typed array.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Component[])result;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }

		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
				if (!c.b_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in m_transform) child.gameObject.Collect(type, includeInactive, found);
		}
		#endregion

		#region Find
		/// <summary>The first active object with this name, or with this path ("A/B"; "/A/B" from a root).</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in Player.m_objects)
			{
				if (go.b_destroyed || !go.activeInHierarchy) continue;
				Transform t = go.m_transform;
				int i = parts.Length - 1;
				while (i >= 0 && parts[i] != "" && t != null && t.gameObject.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 || (i == 0 && fromRoot && t == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Player.m_objects.FindAll(go => !go.b_destroyed && go.m_tag == tag && go.activeInHierarchy).ToArray();
		}
		#endregion
	}
}
