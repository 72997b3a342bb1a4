// Stand-in for the Clipper library's PolyNode (ClipperLib): the base of PolyTree, holding its children.
using System.Collections.Generic;

namespace ClipperLib
{
	public class PolyNode
	{
		internal List<PolyNode> m_Childs = new List<PolyNode>();
	}
}
