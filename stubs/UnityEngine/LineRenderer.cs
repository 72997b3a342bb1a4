// Stand-in for the Unity engine's LineRenderer (UnityEngine): keeps the line's points and colours, draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		internal Color startColor = Color.white;
		internal Color endColor = Color.white;
		internal Vector3[] positions = new Vector3[0];

		public void SetPositions(Vector3[] positions) { this.positions = (Vector3[])positions.Clone(); }

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}
}
