// Stand-in for Unity 4's UnityEngine attributes (Unity cannot run here): RequireComponent and HideInInspector.
using System;

namespace UnityEngine
{
	/// <summary>AddComponent adds the listed components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	/// <summary>Hides a field in the editor (no effect here).</summary>
	public sealed class HideInInspector : Attribute
	{
	}
}
