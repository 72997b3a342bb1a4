// Stand-in for the Unity engine's TextAnchor (UnityEngine): where text sits in its box.
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleCenter
	}
}
