// Stand-in for the Facebook SDK's delegate types (Facebook.Unity): the callbacks the sign-in service answers through.
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);
}
