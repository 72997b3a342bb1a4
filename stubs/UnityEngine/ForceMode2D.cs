// Stand-in for the Unity engine's ForceMode2D (UnityEngine): how a force is applied.
namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}
}
