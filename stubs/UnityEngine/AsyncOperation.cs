// Stand-in for the Unity engine's AsyncOperation (UnityEngine): a scene load that holds at 0.9 until activation is allowed.
namespace UnityEngine
{
	public class AsyncOperation
	{
		internal string sceneName;

		public bool allowSceneActivation { get; set; } = true;
		public float progress { get; internal set; }
	}
}
