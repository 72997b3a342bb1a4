// Stand-in for the Unity engine's Object (UnityEngine): names, cloning, deferred destruction and Unity's null rules.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && (object)c.m_GameObject != null ? c.m_GameObject.name : m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c.m_GameObject != null)
					c.m_GameObject.name = value;
				else
					m_Name = value;
			}
		}

		internal virtual bool IsDestroyed { get { return m_Destroyed; } }

		static bool IsNull(Object o) { return (object)o == null || o.IsDestroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
				return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		/// <summary>
		/// Gives the reference hash, unlike Unity, where the hash is the instance ID.
		/// </summary>
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, null, null); }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { Engine.DeferDestroy(obj); }

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj) { Engine.DeferDestroy(obj); }

		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }
	}
}
