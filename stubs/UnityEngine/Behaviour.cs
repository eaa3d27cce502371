// Stand-in for Unity 4's UnityEngine.Behaviour (Unity cannot run here): a component that can be enabled or disabled.
namespace UnityEngine
{
	/// <summary>A component with an enabled flag; MonoBehaviours get OnEnable/OnDisable when it changes.</summary>
	public class Behaviour : Component
	{
		bool b_enabled = true;

		public bool enabled
		{
			get { return b_enabled; }
			set
			{
				if (b_enabled == value) return;
				b_enabled = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged() { }
	}
}
