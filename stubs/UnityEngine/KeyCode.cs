// Stand-in for the Unity engine's KeyCode (UnityEngine): the keys the game and the host use.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow,
		RightShift,
		LeftShift,
		O,
		P,
		T
	}
}
