// Stand-in for the Unity engine's Behaviour (UnityEngine): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && !IsDestroyed && m_GameObject.activeInHierarchy && m_Awoken)
				{
					if (value && !m_EnableCalled)
					{
						m_EnableCalled = true;
						Engine.Call(mb, "OnEnable");
					}
					else if (!value && m_EnableCalled)
					{
						m_EnableCalled = false;
						Engine.Call(mb, "OnDisable");
					}
				}
			}
		}
	}
}
