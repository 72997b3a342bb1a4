// Stand-in for Unity Analytics (UnityEngine.Analytics): logs each custom event and its fields; sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string log = "Analytics event " + customEventName;
			foreach (KeyValuePair<string, object> p in eventData)
				log += "\n  " + p.Key + " = " + p.Value;
			Debug.Log(log);
		}
	}
}
