// Stand-in for the Unity engine's MeshFilter (UnityEngine): holds the object's mesh.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}
}
