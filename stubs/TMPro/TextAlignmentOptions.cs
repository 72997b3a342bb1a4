// Stand-in for TextMesh Pro's TextAlignmentOptions (TMPro): the alignment the game sets.
namespace TMPro
{
	public enum TextAlignmentOptions
	{
		Center
	}
}
