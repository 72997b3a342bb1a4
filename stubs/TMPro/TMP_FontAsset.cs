// Stand-in for TextMesh Pro's TMP_FontAsset (TMPro): a font asset, referenced only.
namespace TMPro
{
	public class TMP_FontAsset : UnityEngine.Object
	{
	}
}
