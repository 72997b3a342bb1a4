// Stand-in for the Unity engine's AudioSource (UnityEngine): keeps its clip and settings, plays no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;

		public void Play()
		{
			time = 0f;
		}

		public void Stop()
		{
		}
	}
}
