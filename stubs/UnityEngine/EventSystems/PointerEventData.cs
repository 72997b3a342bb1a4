// Stand-in for uGUI's PointerEventData (UnityEngine.EventSystems): a pointer event at a screen position in pixels.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}
}
