// Stand-in for the Unity engine's Font (UnityEngine): a font asset with its material.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Material material;
	}
}
