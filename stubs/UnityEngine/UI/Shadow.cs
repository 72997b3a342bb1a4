// Stand-in for uGUI's Shadow effect (UnityEngine.UI): keeps its colour.
namespace UnityEngine.UI
{
	public class Shadow : Behaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
