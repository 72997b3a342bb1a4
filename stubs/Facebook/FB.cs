// Stand-in for the Facebook SDK's FB (Facebook.Unity): a sign-in service with no account; logins are cancelled, requests fail "offline".
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public static class FB
	{
		public static string AppId { get { return "0"; } }

		public static bool IsInitialized { get; private set; }

		// Turns true only after a login answered by a successful LoginResult; a test's start sets it back.
		public static bool IsLoggedIn { get; internal set; }

		// The answer a test sets for the next log-in; null gives the default answer, cancelled.
		internal static ILoginResult LoginResult;

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(callback);
		}

		static void LogIn(FacebookDelegate<ILoginResult> callback)
		{
			ILoginResult result = LoginResult ?? new Result("{\"cancelled\":true}", null, true);
			LoginResult = null;
			if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
				IsLoggedIn = true;
			if (callback != null)
				callback(result);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			if (callback != null)
				callback(new Result("", "offline"));
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null)
				callback(new Result("", "offline"));
		}
	}
}
