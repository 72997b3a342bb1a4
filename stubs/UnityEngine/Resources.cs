// Stand-in for the Unity engine's Resources (UnityEngine): reads Assets/Resources/<path>.* and the prefabs the host registered.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() { cache.Clear(); }

		static string Root { get { return Path.Combine(Engine.DataPath, "Resources"); } }

		static bool IsImage(string file) { return string.Equals(Path.GetExtension(file), ".png", StringComparison.OrdinalIgnoreCase); }

		// Resolves each path part ignoring case, as Unity's resource paths do.
		static string FindDir(string relative)
		{
			string dir = Root;
			if (!Directory.Exists(dir))
				return null;
			foreach (string part in relative.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						break;
					}
				}
				if (next == null)
					return null;
				dir = next;
			}
			return dir;
		}

		static List<string> FindFiles(string path)
		{
			List<string> files = new List<string>();
			path = path.Trim('/');
			int slash = path.LastIndexOf('/');
			string dir = FindDir(slash < 0 ? "" : path.Substring(0, slash));
			string name = slash < 0 ? path : path.Substring(slash + 1);
			if (dir == null)
				return files;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (!f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase) && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
					files.Add(f);
			}
			files.Sort(StringComparer.Ordinal);
			return files;
		}

		// A .png is a Sprite (or its Texture2D); any other file is a TextAsset.
		static Object LoadFile(string file, Type type)
		{
			if (IsImage(file))
			{
				Sprite s = (Sprite)Cached(file, () =>
				{
					byte[] data = File.ReadAllBytes(file);
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(data);
					tex.m_Name = Path.GetFileNameWithoutExtension(file);
					return Sprite.FromTexture(tex.m_Name, tex);
				});
				// A request for Object or Sprite gets the Sprite here, whereas Unity's untyped
				// load returns the texture as the main asset and gives a Sprite only when Sprite
				// is asked for.
				if (type.IsAssignableFrom(typeof(Sprite)))
					return s;
				if (type.IsAssignableFrom(typeof(Texture2D)))
					return s.texture;
				return null;
			}
			// Any file that is not a .png, a .jpg included, loads here as a TextAsset, whereas
			// Unity imports only text-like extensions such as .txt, .json and .bytes as
			// TextAssets.
			if (!type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			return Cached(file, () => new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
		}

		static Object Cached(string key, Func<Object> load)
		{
			Object o;
			if (!cache.TryGetValue(key, out o))
			{
				o = load();
				cache[key] = o;
			}
			return o;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Missing gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = Engine.GetPrefab(path);
				if ((object)prefab != null)
					return prefab;
			}
			foreach (string f in FindFiles(path))
			{
				Object o = LoadFile(f, systemTypeInstance);
				if ((object)o != null)
					return o;
			}
			return null;
		}

		// A folder gives every asset of the type in it; a file gives itself.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = FindDir(path.Trim('/'));
			List<string> files = dir != null ? new List<string>(Directory.GetFiles(dir)) : FindFiles(path);
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				T o = LoadFile(f, typeof(T)) as T;
				if ((object)o != null)
					list.Add(o);
			}
			return list.ToArray();
		}
	}
}
