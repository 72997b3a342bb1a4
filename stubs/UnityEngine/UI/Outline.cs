// Stand-in for uGUI's Outline effect (UnityEngine.UI): a Shadow drawn all round.
namespace UnityEngine.UI
{
	public class Outline : Shadow
	{
	}
}
