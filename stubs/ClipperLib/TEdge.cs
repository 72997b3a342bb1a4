// Stand-in for the Clipper library's TEdge (ClipperLib): the edge record the fragment's nodes point at; nothing reads its fields here.
namespace ClipperLib
{
	internal class TEdge
	{
	}
}
