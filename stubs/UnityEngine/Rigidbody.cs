// Stand-in for Unity 4's UnityEngine.Rigidbody (Unity cannot run here): a point mass moved by Physics.Step.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A body Physics.Step moves once a frame: forces and gravity change its velocity, the velocity its position,
	/// frozen position axes stay put. Rotation is not simulated. A sleeping body does not move until woken
	/// (WakeUp, a force, a new velocity or MovePosition wake it, as in Unity).
	/// </summary>
	public class Rigidbody : Component
	{
		#region Fields
		private const float Gravity = -9.81f;
		private const float Mass = 1f;
		private Vector3 m_velocity;
		private Vector3 m_force;
		private bool b_useGravity = true;
		private bool b_isKinematic;
		private bool b_sleeping;
		private bool b_hasMoveTarget;
		private Vector3 m_moveTarget;
		private RigidbodyConstraints m_constraints = RigidbodyConstraints.None;
		#endregion

		#region Properties
		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; b_sleeping = false; } }
		public bool useGravity { get { return b_useGravity; } set { b_useGravity = value; } }
		public bool isKinematic { get { return b_isKinematic; } set { b_isKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_constraints; } set { m_constraints = value; } }

		/// <summary>The body's position: the transform's world position.</summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		#endregion

		#region Methods
		/// <summary>Adds a continuous force (mass 1) for the next step.</summary>
		public void AddForce(Vector3 force)
		{
			m_force += force;
			b_sleeping = false;
		}

		/// <summary>Pushes away from a point, falling off linearly to nothing at the radius; upwardsModifier lowers the centre.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 offset = transform.position - explosionPosition;
			float distance = offset.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius)
				return;
			float strength = explosionRadius > 0f ? explosionForce * (1f - distance / explosionRadius) : explosionForce;
			Vector3 direction = (transform.position - (explosionPosition - new Vector3(0f, upwardsModifier, 0f))).normalized;
			AddForce(direction * strength);
		}

		/// <summary>Moves the body to the position in the next physics step.</summary>
		public void MovePosition(Vector3 position)
		{
			m_moveTarget = position;
			b_hasMoveTarget = true;
			b_sleeping = false;
		}

		public void Sleep() { b_sleeping = true; }
		public void WakeUp() { b_sleeping = false; }
		#endregion

		#region Stepping
		/// <summary>One physics step of dt seconds (called by Physics.Step).</summary>
		internal void Integrate(float dt)
		{
			if (b_sleeping)
			{
				m_force = Vector3.zero;
				return;
			}
			if (b_hasMoveTarget)
			{
				transform.position = m_moveTarget;
				b_hasMoveTarget = false;
			}
			if (!b_isKinematic)
			{
				if (b_useGravity)
					m_velocity.y += Gravity * dt;
				m_velocity += m_force / Mass * dt;
				if ((m_constraints & RigidbodyConstraints.FreezePositionX) != 0) m_velocity.x = 0f;
				if ((m_constraints & RigidbodyConstraints.FreezePositionY) != 0) m_velocity.y = 0f;
				if ((m_constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_velocity.z = 0f;
				if (m_velocity != Vector3.zero)
					transform.position = transform.position + m_velocity * dt;
			}
			m_force = Vector3.zero;
		}
		#endregion
	}
}
