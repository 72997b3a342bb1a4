// The engine stand-in's own host-facing part (no Unity counterpart): scene and prefab registries, frames, messages, cloning, quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal interface ICloneRemap
	{
		object CloneRemap(Func<object, object> remap);
	}

	public static class Engine
	{
		// One frame of game time at time scale 1.
		public const float FrameSeconds = 1f / 30f;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int buildingPrefab;
		internal static bool inFrame;
		internal static bool quitRequested;

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<Object> pendingDestroy = new List<Object>();
		static HashSet<GameObject> kept = new HashSet<GameObject>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static AsyncOperation pendingAsync;
		static double fixedAccumulator;
		static string dataPath;
		static string persistentDataPath;

		public static string CurrentScene { get; private set; }
		public static bool HasQuit { get; private set; }

		// <repo>/Assets: the folder holding Assets/Resources, found by walking up from the working and program folders.
		public static string DataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static string PersistentDataPath
		{
			get
			{
				if (persistentDataPath == null)
					persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
				Directory.CreateDirectory(persistentDataPath);
				return persistentDataPath;
			}
			set
			{
				persistentDataPath = value;
				PlayerPrefs.Reload();
			}
		}

		static string FindAssets(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
					return Path.Combine(d.FullName, "Assets");
			}
			return null;
		}

		// ---- registries ----

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// The builder runs on first load; what it makes is an inactive template kept out of the scene.
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

		// Builds a prefab template: objects made inside are never active and get no messages; Instantiate clones them.
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			buildingPrefab++;
			try
			{
				return build();
			}
			finally
			{
				buildingPrefab--;
			}
		}

		internal static GameObject GetPrefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go))
				return go;
			Func<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build))
				return null;
			go = BuildPrefab(build);
			prefabs[path] = go;
			return go;
		}

		internal static void Register(GameObject go)
		{
			if (!go.isPrefab)
				objects.Add(go);
		}

		internal static void Register(Component c)
		{
			if (!c.m_GameObject.isPrefab)
				components.Add(c);
		}

		// ---- scenes ----

		internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

		internal static void LogMissingScene(string name)
		{
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		internal static void RequestSceneAsync(AsyncOperation op) { pendingAsync = op; }

		// Loads a scene now: everything but the DontDestroyOnLoad objects goes (OnDisable, OnDestroy), then the builder runs.
		public static void LoadScene(string name)
		{
			// The switch happens at once, inside this call. Unity's SceneManager.LoadScene instead
			// completes it in the next frame.
			if (!HasScene(name))
			{
				LogMissingScene(name);
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !kept.Contains(go))
					DestroyTree(go);
			}
			CurrentScene = name;
			try
			{
				scenes[name]();
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		static void LoadPendingScene()
		{
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
		}

		static void ProcessSceneRequests()
		{
			LoadPendingScene();
			if (pendingAsync != null)
			{
				AsyncOperation op = pendingAsync;
				// Unity loads an async scene over several frames in the background. Here progress
				// jumps to 0.9 on the first frame that handles the request, and the scene switches
				// on a later frame once allowSceneActivation is true.
				if (op.progress < 0.9f)
					op.progress = 0.9f;
				else if (op.allowSceneActivation)
				{
					pendingAsync = null;
					LoadScene(op.sceneName);
					op.progress = 1f;
				}
			}
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).m_GameObject;
			if ((object)go == null)
				return;
			if ((object)go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			kept.Add(go);
		}

		// ---- frames ----

		// One frame: starts, fixed steps and physics, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys, time.
		public static void Step()
		{
			if (HasQuit)
				return;
			inFrame = true;
			ProcessSceneRequests();
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Input.NextFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			// There is no cap on steps per frame, unlike Unity's Time.maximumDeltaTime, so a high
			// timeScale runs every fixed step it owes. The 0.9999 factor keeps float drift from
			// skipping a step when the accumulator ends just short of fixedDeltaTime.
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime * 0.9999)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Dispatch("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
				Time.deltaTime = dt;
			}
			Dispatch("Update");
			ResumeCoroutines(false);
			Dispatch("LateUpdate");
			ResumeCoroutines(true);
			FlushDestroys();
			LoadPendingScene();
			Time.timeD += Time.deltaTime;
			// Unscaled time advances by exactly one FrameSeconds per frame, not by wall-clock time
			// as in Unity.
			Time.realD += FrameSeconds;
			Time.frameCount++;
			inFrame = false;
			if (quitRequested)
				Quit();
		}

		// Runs frames for that many seconds of unscaled time; stops early on quit.
		public static void Run(float seconds)
		{
			int frames = seconds > 0f ? Math.Max(1, (int)Math.Round(seconds / FrameSeconds)) : 0;
			for (int i = 0; i < frames && !HasQuit; i++)
				Step();
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Started || !mb.m_Awoken || !Live(mb))
						continue;
					any = true;
					mb.m_Started = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if (routine != null && Live(mb))
						StartCoroutine(mb, routine);
				}
				if (!any)
					break;
			}
		}

		static bool Live(MonoBehaviour mb) { return !mb.IsDestroyed && mb.enabled && mb.m_GameObject.activeInHierarchy; }

		static void Dispatch(string message)
		{
			// Messages go out in component creation order every frame. Unity promises no order
			// between scripts unless a script execution order is set.
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Started && Live(mb))
					Call(mb, message);
			}
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			methods[key] = found;
			return found;
		}

		// Exceptions thrown by the method are logged, as Unity does, and give null.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return null;
		}

		// Calls a parameterless message if the behaviour has one.
		internal static object Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, 0);
			return m == null ? null : Invoke(m, mb, null);
		}

		// Calls the named message (with the argument, or without one) on each enabled MonoBehaviour of an active object.
		internal static void Send(GameObject go, string message, object arg)
		{
			if (go == null || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !Live(mb))
					continue;
				MethodInfo m = FindMethod(mb.GetType(), message, 1);
				if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
					Invoke(m, mb, new object[] { arg });
				else if (FindMethod(mb.GetType(), message, 0) != null)
					Call(mb, message);
			}
		}

		internal static void LogException(Exception e)
		{
			// Only the exception type, the message and the first three stack lines are printed,
			// where Unity logs the whole trace.
			string text = "Exception: " + e.GetType().Name + ": " + e.Message;
			if (e.StackTrace != null)
			{
				string[] lines = e.StackTrace.Split('\n');
				for (int i = 0; i < lines.Length && i < 3; i++)
					text += "\n  " + lines[i].Trim();
			}
			Console.WriteLine(text);
		}

		// ---- activation ----

		// Awake once, then OnEnable if enabled.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (!mb.m_EnableCalled && Live(mb))
			{
				mb.m_EnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (active)
				Activate(go);
			else
				Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.IsDestroyed)
					Wake(mb);
			}
			foreach (Transform ch in go.transform.m_Children.ToArray())
			{
				if (ch.m_GameObject.activeInHierarchy)
					Activate(ch.m_GameObject);
			}
		}

		// OnDisable on enabled behaviours; coroutines of an inactive object stop, as in Unity.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					StopAndDisable(mb);
			}
			foreach (Transform ch in go.transform.m_Children.ToArray())
			{
				if (ch.m_GameObject.m_ActiveSelf)
					Deactivate(ch.m_GameObject);
			}
		}

		// Its coroutines stop, and OnDisable runs if OnEnable had.
		static void StopAndDisable(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (mb.m_EnableCalled)
			{
				mb.m_EnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		// ---- destruction ----

		internal static void DeferDestroy(Object obj)
		{
			if (obj != null)
				pendingDestroy.Add(obj);
		}

		static void FlushDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
				{
					if (o is GameObject)
						DestroyTree((GameObject)o);
					else if (o is Component && !(o is Transform))
						DestroyComponent((Component)o);
					else if (!(o is Component))
						o.m_Destroyed = true;
				}
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.IsDestroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopAndDisable(mb);
				if (mb.m_Awoken)
					Call(mb, "OnDestroy");
			}
			c.m_Destroyed = true;
			c.m_GameObject.components.Remove(c);
			components.Remove(c);
		}

		// OnDisable for the whole tree, then OnDestroy for behaviours that were awake, then the objects are gone.
		internal static void DestroyTree(GameObject root)
		{
			if (root.m_Destroyed)
				return;
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			if (root.activeInHierarchy)
				Deactivate(root);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
						StopCoroutines(mb);
					if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
						Call(mb, "OnDestroy");
				}
			}
			Transform p = root.transform.m_Parent;
			if ((object)p != null)
				p.m_Children.Remove(root.transform);
			foreach (GameObject go in tree)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.components)
				{
					c.m_Destroyed = true;
					components.Remove(c);
				}
				objects.Remove(go);
				kept.Remove(go);
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform ch in go.transform.m_Children)
				Collect(ch.m_GameObject, list);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == (object)mb)
					c.done = true;
			}
		}

		// Runs the routine on to its next yield; a yielded IEnumerator runs nested at once.
		static void Advance(Coroutine c)
		{
			while (true)
			{
				if (c.stack.Count == 0)
				{
					c.done = true;
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitingFor = y;
				c.readyFrame = Time.frameCount + 1;
				if (y is WaitForSeconds)
					c.resumeTime = Time.timeD + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.IsDestroyed || !c.owner.m_GameObject.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				object w = c.waitingFor;
				bool ready;
				if (w is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (endOfFrame)
					ready = false;
				else if (w is WaitForSeconds)
					ready = Time.frameCount >= c.readyFrame && Time.timeD >= c.resumeTime - 1e-6;
				else
					ready = Time.frameCount >= c.readyFrame;
				if (ready)
					Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- cloning ----

		// Instantiate: clones the tree, copies component fields (references into the tree point at the clone),
		// then activates it, which runs Awake/OnEnable.
		internal static Object Clone(Object original, Transform parent, bool setParent, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component)
				src = ((Component)original).m_GameObject;
			if ((object)src == null || original.IsDestroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			List<KeyValuePair<GameObject, GameObject>> gos = new List<KeyValuePair<GameObject, GameObject>>();
			GameObject root = CloneTree(src, map, pairs, gos);
			root.m_Name = src.m_Name + "(Clone)";
			Func<object, object> remap = o =>
			{
				object r;
				return o != null && map.TryGetValue(o, out r) ? r : o;
			};
			Dictionary<object, object> copied = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, typeof(Component), remap, copied);
			foreach (KeyValuePair<GameObject, GameObject> g in gos)
			{
				if ((object)g.Value != root)
					g.Value.m_ActiveSelf = g.Key.m_ActiveSelf;
			}
			Transform t = root.transform;
			if (setParent && (object)parent != null)
				t.SetParent(parent, false);
			else if (!position.HasValue)
			{
				t.m_LocalPosition = src.transform.position;
				t.m_LocalRotation = src.transform.rotation;
			}
			if (position.HasValue)
				t.position = position.Value;
			if (rotation.HasValue)
				t.rotation = rotation.Value;
			root.SetActive(src.m_ActiveSelf);
			return (Object)remap(original);
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<KeyValuePair<GameObject, GameObject>> gos)
		{
			GameObject go = src.transform is RectTransform ? new GameObject(src.m_Name, typeof(RectTransform)) : new GameObject(src.m_Name);
			go.m_ActiveSelf = false;
			go.tag = src.tag;
			go.isStatic = src.isStatic;
			go.transform.CopyPoseFrom(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			gos.Add(new KeyValuePair<GameObject, GameObject>(src, go));
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component n = go.AddComponentRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in src.transform.m_Children.ToArray())
			{
				if (ch.m_GameObject.m_Destroyed)
					continue;
				GameObject cg = CloneTree(ch.m_GameObject, map, pairs, gos);
				cg.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cg.transform);
			}
			return go;
		}

		// Copies the instance fields declared below stopType (private too).
		static void CopyFields(object src, object dst, Type stopType, Func<object, object> remap, Dictionary<object, object> copied)
		{
			for (Type t = src.GetType(); t != null && t != stopType && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, CloneValue(f.GetValue(src), f.GetValue(dst), remap, copied));
			}
		}

		// Objects are remapped; arrays, lists and [Serializable] game classes are copied, as Unity's serializer does;
		// other reference values (delegates, dictionaries, plain classes) keep the clone's own initial value.
		static object CloneValue(object v, object current, Func<object, object> remap, Dictionary<object, object> copied)
		{
			if (v == null)
				return null;
			if (v is Object)
				return remap(v);
			if (v is ICloneRemap)
				return ((ICloneRemap)v).CloneRemap(remap);
			Type t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			object done;
			if (copied.TryGetValue(v, out done))
				return done;
			if (v is Array)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				copied[v] = n;
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CloneValue(a.GetValue(i), null, remap, copied), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(t);
				copied[v] = n;
				foreach (object e in l)
					n.Add(CloneValue(e, null, remap, copied));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				copied[v] = n;
				CopyFields(v, n, typeof(object), remap, copied);
				return n;
			}
			return current;
		}

		// ---- queries for the host and the stand-ins ----

		// Every live component assignable to T on an active object, in creation order.
		internal static IEnumerable<T> FindAll<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T && !c.IsDestroyed && c.m_GameObject.activeInHierarchy)
					list.Add((T)(object)c);
			}
			return list;
		}

		// The first active object of that name, in creation order.
		public static GameObject FindActive(string name)
		{
			foreach (GameObject go in objects)
			{
				if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		// OnApplicationQuit to every enabled behaviour of an active object, then HasQuit.
		public static void Quit()
		{
			if (HasQuit)
				return;
			quitRequested = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken && Live(mb))
					Call(mb, "OnApplicationQuit");
			}
			HasQuit = true;
		}

		// For tests: destroys every object (OnDestroy runs) and restarts time; the registries stay.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null)
					DestroyTree(go);
			}
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			kept.Clear();
			prefabs.Clear();
			pendingScene = null;
			pendingAsync = null;
			fixedAccumulator = 0;
			CurrentScene = null;
			HasQuit = false;
			quitRequested = false;
			inFrame = false;
			Time.Reset();
			Input.Reset();
			// A fixed seed makes each test run repeat the same random sequence. Unity seeds its
			// generator differently on each start.
			Random.rng = new System.Random(12345);
			Resources.ClearCache();
			PlayerPrefs.Reload();
		}
	}
}
