// Stand-in for Unity 4's UnityEngine.Object (Unity cannot run here): names, ids, null-on-destroy equality, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns; a destroyed Object compares equal to null.</summary>
	public class Object
	{
		static int m_nextId;

		int m_id = ++m_nextId;
		string m_name = "";
		internal bool b_destroyed;

		#region Name and identity
		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public int GetInstanceID() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return m_id; }
		#endregion

		#region Null semantics
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.b_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		#endregion

		#region Destroy and keep
		/// <summary>Destroys obj at the end of the frame (or t seconds later).</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Player.QueueDestroy(obj, t);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Keeps the object's whole hierarchy across level loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.b_keepOnLoad = true;
		}
		#endregion

		#region Find
		/// <summary>The first live, active object of the type (GameObject or Component), else null.</summary>
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>All live, active objects of the type; the array's element type is the type asked.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Player.m_objects.ToArray())
			{
				if (go.b_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
					if (!c.b_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		/// <summary>A prefab is built afresh by its builder; other objects are copied. Awake waits until the copy is placed.</summary>
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = ++m_nextId;
				copy.m_name = original.name + "(Clone)";
				return copy;
			}
			GameObject go;
			Player.BeginHold();
			try
			{
				go = srcGo.m_prefabBuild != null ? srcGo.m_prefabBuild() : CopyTree(srcGo, null);
				go.name = srcGo.name + "(Clone)";
				if (place)
				{
					go.transform.position = position;
					go.transform.rotation = rotation;
				}
			}
			finally { Player.EndHold(); }
			if (original is GameObject) return go;
			int index = srcGo.m_components.IndexOf((Component)original);
			return index >= 0 && index < go.m_components.Count ? go.m_components[index] : go.GetComponent(original.GetType());
		}

		/// <summary>Copies a live hierarchy: same names, tags, local placement and component fields (references kept as they are).</summary>
		static GameObject CopyTree(GameObject src, Transform parent)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.b_activeSelf = src.b_activeSelf;
			if (parent != null) go.transform.SetParentLocal(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.b_destroyed) continue;
				Component copy = (Component)c.MemberwiseClone();
				copy.m_id = ++m_nextId;
				copy.ResetForCopy(go);
				go.AttachComponent(copy);
			}
			foreach (Transform child in src.transform) CopyTree(child.gameObject, go.transform);
			return go;
		}
		#endregion
	}
}
