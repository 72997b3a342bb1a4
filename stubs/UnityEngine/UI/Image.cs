// Stand-in for uGUI's Image (UnityEngine.UI): keeps its sprite and fill; hidden while disabled.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;

		public Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
	}
}
