// Stand-in for the Unity engine's Mesh (UnityEngine): keeps its texture coordinates, no geometry.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}
}
