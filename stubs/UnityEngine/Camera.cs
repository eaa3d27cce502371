// Stand-in for Unity 4's UnityEngine.Camera (Unity cannot run here): a perspective camera whose projection is computed for real.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A perspective camera looking down its transform's forward axis. Screen points are pixels inside the camera's
	/// pixel rect (rect times the screen size, origin bottom-left); their z is the distance in front of the camera.
	/// </summary>
	public class Camera : Behaviour
	{
		#region Fields
		private float m_fieldOfView = 60f;
		private float m_nearClipPlane = 0.3f;
		private float m_farClipPlane = 1000f;
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		private int m_cullingMask = -1;
		private RenderTexture m_targetTexture;
		#endregion

		#region Properties
		/// <summary>The enabled camera on an active object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }

		/// <summary>Where on the screen the camera draws, in normalized coordinates.</summary>
		public Rect rect { get { return m_rect; } set { m_rect = value; } }

		/// <summary>Layers the camera draws.</summary>
		public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }

		/// <summary>Texture the camera draws into, null for the screen.</summary>
		public RenderTexture targetTexture { get { return m_targetTexture; } set { m_targetTexture = value; } }
		#endregion

		#region Methods
		/// <summary>Takes over the other camera's settings and its transform's position and rotation.</summary>
		public void CopyFrom(Camera other)
		{
			if (other == null)
				return;
			m_fieldOfView = other.m_fieldOfView;
			m_nearClipPlane = other.m_nearClipPlane;
			m_farClipPlane = other.m_farClipPlane;
			m_rect = other.m_rect;
			m_cullingMask = other.m_cullingMask;
			m_targetTexture = other.m_targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		/// <summary>World point to viewport (0..1 across the camera's rect; z = distance in front).</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Conjugate(transform.rotation) * (position - transform.position);
			float halfHeight = TanHalfFov() * local.z;
			float halfWidth = halfHeight * Aspect();
			return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
		}

		/// <summary>World point to screen pixels (z = distance in front).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect pixels = PixelRect();
			return new Vector3(pixels.x + v.x * pixels.width, pixels.y + v.y * pixels.height, v.z);
		}

		/// <summary>Viewport point (z = distance in front) to world.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = TanHalfFov() * position.z;
			float halfWidth = halfHeight * Aspect();
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Screen pixels (z = distance in front) to world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		/// <summary>The ray from the near plane through a screen point, away from the camera.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewport(position);
			v.z = m_nearClipPlane;
			Vector3 origin = ViewportToWorldPoint(v);
			return new Ray(origin, (origin - transform.position).normalized);
		}
		#endregion

		#region Helpers
		/// <summary>Whether a world point lies inside the camera's view (used by Renderer.isVisible).</summary>
		internal bool Sees(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return v.z >= m_nearClipPlane && v.z <= m_farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		private Vector3 ScreenToViewport(Vector3 position)
		{
			Rect pixels = PixelRect();
			return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
		}

		private Rect PixelRect()
		{
			return new Rect(m_rect.x * Screen.width, m_rect.y * Screen.height, m_rect.width * Screen.width, m_rect.height * Screen.height);
		}

		private float Aspect()
		{
			Rect pixels = PixelRect();
			return pixels.height > 0f ? pixels.width / pixels.height : 1f;
		}

		private float TanHalfFov() { return (float)Math.Tan(m_fieldOfView * 0.5f * Math.PI / 180.0); }

		private static Quaternion Conjugate(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		#endregion
	}
}
