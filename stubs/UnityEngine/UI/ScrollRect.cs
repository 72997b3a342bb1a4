// Stand-in for uGUI's ScrollRect (UnityEngine.UI): keeps its scroll position (1 = top); scrolls nothing.
namespace UnityEngine.UI
{
	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition = 1f;
	}
}
