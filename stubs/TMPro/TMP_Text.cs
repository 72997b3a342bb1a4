// Stand-in for TextMesh Pro's TMP_Text (TMPro): the base of its labels; keeps text, font, size and alignment, draws nothing.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		public string text = "";
		public TMP_FontAsset font;
		public float fontSize = 36f;
		public TextAlignmentOptions alignment;
	}
}
