// Stand-in for uGUI's Graphic (UnityEngine.UI): a UI element that keeps its colour and draws nothing.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
}
