// Stand-in for the Unity engine's Renderer (UnityEngine): draws nothing, keeps enabled and its materials.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		Material[] instances;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				shared = new Material[] { value };
				instances = null;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set
			{
				shared = value;
				instances = null;
			}
		}

		// The first read makes this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (instances == null)
				{
					instances = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++)
						instances[i] = shared[i] == null ? null : new Material(shared[i]);
					shared = instances;
				}
				return (Material[])instances.Clone();
			}
		}

		public Material material
		{
			get
			{
				Material[] m = materials;
				return m.Length > 0 ? m[0] : null;
			}
		}
	}
}
