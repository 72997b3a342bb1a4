// Stand-in for the Unity engine's Component (UnityEngine): a part of a GameObject sharing its transform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		// Lifecycle state, kept here so Instantiate's field copy (classes below Component) leaves it alone.
		internal bool m_Awoken;
		internal bool m_EnableCalled;
		internal bool m_Started;

		internal override bool IsDestroyed { get { return m_Destroyed || (object)m_GameObject == null || m_GameObject.m_Destroyed; } }

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
	}
}
