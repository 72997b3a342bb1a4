// Stand-in for the Unity engine's Material (UnityEngine): keeps its texture, offset, scale and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		internal Material()
		{
		}

		// A copy, as Renderer.material makes for each renderer.
		public Material(Material source)
		{
			m_Name = source.m_Name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			floats = new Dictionary<string, float>(source.floats);
		}

		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

		// A property exists once the host (or SetFloat) has given it a value.
		public bool HasProperty(string name) { return floats.ContainsKey(name); }

		public void SetFloat(string name, float value) { floats[name] = value; }
	}
}
