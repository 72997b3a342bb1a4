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

		public static bool operator ==(IntPoint a, IntPoint b)
		{
			return a.X == b.X && a.Y == b.Y;
		}

		public static bool operator !=(IntPoint a, IntPoint b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is IntPoint && this == (IntPoint)obj;
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ (Y.GetHashCode() * 31);
		}
	}
}
