// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): the base of game scripts; messages are found by name.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public MonoBehaviour()
		{
		}

		// Runs at once up to the first yield; the engine resumes it each frame.
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}
}
