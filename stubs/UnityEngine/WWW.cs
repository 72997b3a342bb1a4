// Stand-in for the Unity engine's WWW (UnityEngine): never touches the network; logs the request and is done at once with the error "offline".
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public readonly string error = "offline";
		public readonly string text = "";

		public WWW(string url, WWWForm form)
		{
			string log = "WWW POST " + url;
			foreach (KeyValuePair<string, string> f in form.fields)
				log += "\n  " + f.Key + " = " + f.Value;
			Debug.Log(log);
		}

		public override bool keepWaiting { get { return false; } }
	}
}
