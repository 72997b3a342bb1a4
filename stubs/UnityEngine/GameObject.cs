// Stand-in for the Unity engine's GameObject (UnityEngine): a set of components with one Transform and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public bool isStatic;

		internal List<Component> components = new List<Component>();
		internal bool m_ActiveSelf = true;
		// Part of a prefab template: never active in the scene, gets no messages.
		internal bool isPrefab;
		Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			isPrefab = Engine.buildingPrefab > 0;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			this.components.Add(m_Transform);
			Engine.Register(this);
			foreach (Type t in components)
			{
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
			}
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || isPrefab || m_Destroyed)
					return false;
				Transform p = m_Transform.m_Parent;
				return (object)p == null || p.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
				Engine.ActiveChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Runs Awake, then OnEnable, when the object is active.
		public Component AddComponent(Type componentType)
		{
			// A destroyed object gives null here, whereas Unity throws a
			// MissingReferenceException.
			if (m_Destroyed)
				return null;
			// Only the first type named by each RequireComponent is added in this stub, while
			// Unity's attribute can name up to three and adds each missing one.
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent r = (RequireComponent)a;
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
					ReplaceTransform(new RectTransform());
				return m_Transform;
			}
			Component c = AddComponentRaw(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy)
				Engine.Wake(mb);
			return c;
		}

		internal Component AddComponentRaw(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			components.Add(c);
			Engine.Register(c);
			return c;
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = m_Transform;
			t.m_GameObject = this;
			t.CopyPoseFrom(old);
			t.m_Parent = old.m_Parent;
			if ((object)old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			t.m_Children = old.m_Children;
			foreach (Transform ch in t.m_Children)
				ch.m_Parent = t;
			components[components.IndexOf(old)] = t;
			old.m_Destroyed = true;
			m_Transform = t;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.m_Destroyed && c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		// Searches this object and its descendants, depth first; inactive ones too (the dialog fills captions of hidden buttons).
		public T GetComponentInChildren<T>()
		{
			// Unity's overload without includeInactive returns components only from active
			// objects, but this one also returns them from inactive children.
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform ch in m_Transform.m_Children)
			{
				found = ch.m_GameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			// Inactive descendants are collected as well, unlike Unity's overload without
			// includeInactive, which skips them.
			List<T> list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list)
		{
			foreach (Component c in components)
			{
				if (!c.m_Destroyed && c is T)
					list.Add((T)(object)c);
			}
			foreach (Transform ch in m_Transform.m_Children)
				ch.m_GameObject.CollectInChildren(list);
		}
	}
}
