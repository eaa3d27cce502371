// Stand-in for Unity 4's UnityEngine.Component (Unity cannot run here): a part of a GameObject, with the lookups and Unity 4 shortcuts.
using System;

namespace UnityEngine
{
	/// <summary>Base of everything attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		#region Owner
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }

		internal override void SetName(string value)
		{
			if (m_gameObject != null) m_gameObject.name = value;
			else base.SetName(value);
		}

		/// <summary>Makes a field-for-field copy belong to its new object, not yet awake.</summary>
		internal virtual void ResetForCopy(GameObject owner)
		{
			m_gameObject = owner;
			b_destroyed = false;
		}
		#endregion

		#region Unity 4 shortcuts
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		#endregion

		#region Lookups
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }

		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren(t, includeInactive);
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
		#endregion
	}
}
