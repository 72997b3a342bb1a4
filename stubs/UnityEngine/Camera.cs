// Stand-in for the Unity engine's Camera (UnityEngine): keeps its size, renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The first enabled camera tagged MainCamera in the scene.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.FindAll<Camera>())
				{
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}
	}
}
