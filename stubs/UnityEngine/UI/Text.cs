// Stand-in for uGUI's Text (UnityEngine.UI): a label that keeps its text.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
	}
}
