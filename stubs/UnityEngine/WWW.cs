// Stand-in for the Unity engine's WWW (UnityEngine): never touches the network; logs the request and is done at once with the error "offline".
namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public readonly string url;
		internal readonly WWWForm form;
		public readonly string error = "offline";
		public readonly string text = "";
		public readonly bool isDone = true;

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			this.form = form;
			string log = "WWW POST " + url;
			foreach (var f in form.fields)
				log += "\n  " + f.Key + " = " + f.Value;
			Debug.Log(log);
		}

		public override bool keepWaiting { get { return false; } }
	}
}
