// Stand-in for the Unity engine's MeshRenderer (UnityEngine): a Renderer for a mesh, draws nothing.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
