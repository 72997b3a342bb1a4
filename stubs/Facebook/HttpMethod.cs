// Stand-in for the Facebook SDK's HttpMethod (Facebook.Unity): the method of a graph request.
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET
	}
}
