// Stand-in for the Unity engine's TextMesh (UnityEngine): a world-space label that keeps its values; draws through a MeshRenderer.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public TextAnchor anchor;
		public Color color = Color.white;
	}
}
