// Stand-in for the Clipper library's IntPoint (ClipperLib): an integer point.
using cInt = System.Int64;

namespace ClipperLib
{
	public struct IntPoint
	{
		public cInt X;
		public cInt Y;

		public IntPoint(cInt X, cInt Y)
		{
			this.X = X;
			this.Y = Y;
		}

		// Truncates toward zero.
		public IntPoint(double x, double y)
		{
			X = (cInt)x;
			Y = (cInt)y;
		}
	}
}
