// Stand-in for TextMesh Pro's TextMeshProUGUI (TMPro): a UI label.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
