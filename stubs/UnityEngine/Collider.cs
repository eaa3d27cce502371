// Stand-in for Unity 4's UnityEngine.Collider (Unity cannot run here): a collider reduced to its world-space bounding box.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base of the colliders. Physics here works on each collider's axis-aligned world bounds, computed from the
	/// collider's local box and its transform (position, rotation, scale of the transform and its parents).
	/// </summary>
	public class Collider : Component
	{
		private bool b_enabled = true;
		private bool b_isTrigger;

		#region Unity API
		/// <summary>A disabled collider is skipped by raycasts and contact messages.</summary>
		public bool enabled { get { return b_enabled; } set { b_enabled = value; } }

		/// <summary>A trigger sends OnTriggerEnter/Exit instead of OnCollisionEnter.</summary>
		public bool isTrigger { get { return b_isTrigger; } set { b_isTrigger = value; } }

		/// <summary>The point of the world bounds closest to the given point (the point itself when inside).</summary>
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 min, max;
			GetWorldBounds(out min, out max);
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}
		#endregion

		#region Bounds
		/// <summary>The collider's box in its own space: centre and full size, before scale.</summary>
		internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}

		/// <summary>Corners of the axis-aligned world box holding the collider.</summary>
		internal void GetWorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 center, size;
			GetLocalBox(out center, out size);
			Vector3 scale = LossyScale();
			Vector3 half = Vector3.Scale(size, scale) * 0.5f;
			Quaternion rotation = transform.rotation;
			Vector3 worldCenter = transform.position + rotation * Vector3.Scale(center, scale);
			Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
			Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
			Vector3 az = rotation * new Vector3(0f, 0f, half.z);
			Vector3 extents = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			min = worldCenter - extents;
			max = worldCenter + extents;
		}

		/// <summary>The Rigidbody on this object or the nearest parent holding one, else null.</summary>
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		private Vector3 LossyScale()
		{
			Vector3 scale = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
				scale = Vector3.Scale(scale, t.localScale);
			return new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
		}
		#endregion
	}
}
