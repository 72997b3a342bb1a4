// Stand-in for uGUI's MaskableGraphic (UnityEngine.UI): the base of images and texts.
namespace UnityEngine.UI
{
	public class MaskableGraphic : Graphic
	{
	}
}
