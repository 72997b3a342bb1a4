// Stand-in for TextMesh Pro's TextMeshPro (TMPro): a world-space label.
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
