// Stand-in for the Facebook SDK's result types (Facebook.Unity): what the sign-in service answers, plus one class that holds any answer.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		IDictionary<string, object> ResultDictionary { get; }
	}

	// An answer of any kind; tests build their own to hand to FB.
	internal class Result : ILoginResult, IShareResult, IGraphResult
	{
		public string Error { get; }
		public bool Cancelled { get; }
		public string RawResult { get; }
		public IDictionary<string, object> ResultDictionary { get; }

		public Result(string rawResult, string error = null, bool cancelled = false)
		{
			RawResult = rawResult;
			Error = error;
			Cancelled = cancelled;
			ResultDictionary = new Dictionary<string, object>();
		}
	}
}
