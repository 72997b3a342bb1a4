// Stand-in for the Unity engine's ParticleSystem (UnityEngine): keeps its start values, emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;

		public void Play()
		{
		}

		public void Clear()
		{
		}
	}
}
