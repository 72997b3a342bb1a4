// Stand-in for uGUI's pointer handler interfaces (UnityEngine.EventSystems): what a component implements to get pointer events.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
