// Stand-in for the Unity engine's AudioClip (UnityEngine): a sound asset with a real length and no samples.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Seconds; set when the clip is made.
		public readonly float length;

		internal AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}
}
