// Stand-in for the Unity engine's AudioListener (UnityEngine): keeps the global volume.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
