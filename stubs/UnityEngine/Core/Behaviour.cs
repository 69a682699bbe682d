// Stand-in for the engine's Behaviour (UnityEngine): a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if ((object)mb != null) Lifecycle.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && (object)m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}
}
