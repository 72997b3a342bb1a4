// Stand-in for uGUI's BaseEventData (UnityEngine.EventSystems): the base of event arguments.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}
}
