// Stand-in for the Unity Ads service (UnityEngine.Advertisements): initializes at once; no ad can be shown here, so Show reports Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get; private set; }

		// Set only by a test, for the next Show.
		internal static ShowResult? NextResult;

		public static void Initialize(string gameId, bool testMode)
		{
			Debug.Log("Advertisement initialized: " + gameId + (testMode ? " (test mode)" : ""));
			isInitialized = true;
		}

		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = NextResult ?? ShowResult.Failed;
			NextResult = null;
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(result);
		}
	}
}
