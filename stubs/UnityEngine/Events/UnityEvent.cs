// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events): the scene's persistent calls, and runtime listeners with an argument.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent : ICloneRemap
	{
		List<PersistentCall> persistent = new List<PersistentCall>();

		class PersistentCall
		{
			public Object target;
			public string method;
			public object arg;
		}

		// What a scene wires in the editor: target's public method by name, with the argument if given.
		public void AddPersistentListener(Object target, string method, object arg = null)
		{
			persistent.Add(new PersistentCall { target = target, method = method, arg = arg });
		}

		public void Invoke()
		{
			foreach (PersistentCall p in persistent.ToArray())
			{
				if (p.target == null)
					continue;
				int argc = p.arg == null ? 0 : 1;
				MethodInfo m = null;
				foreach (MethodInfo mi in p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
				{
					if (mi.Name == p.method && mi.GetParameters().Length == argc)
					{
						m = mi;
						break;
					}
				}
				if (m == null)
				{
					Debug.LogError("Method " + p.method + " not found on " + p.target.GetType().Name);
					continue;
				}
				Engine.Invoke(m, p.target, argc == 0 ? null : new object[] { p.arg });
			}
		}

		// A cloned prefab's event calls the clone's objects.
		object ICloneRemap.CloneRemap(Func<object, object> remap)
		{
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall p in persistent)
				e.persistent.Add(new PersistentCall { target = (Object)remap(p.target), method = p.method, arg = remap(p.arg) });
			return e;
		}
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in listeners.ToArray())
				a(arg0);
		}
	}
}
