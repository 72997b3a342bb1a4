// Stand-in for the Clipper library's Clipper and its enums (ClipperLib): the union is done by the Clipper2 package.
using System.Collections.Generic;
using C2 = Clipper2Lib;

namespace ClipperLib
{
	public enum PolyType
	{
		ptSubject
	}

	public enum ClipType
	{
		ctUnion
	}

	public enum PolyFillType
	{
		pftNonZero
	}

	public class Clipper
	{
		C2.Paths64 subjects = new C2.Paths64();

		public Clipper(int InitOptions = 0)
		{
		}

		public bool AddPaths(List<List<IntPoint>> ppg, PolyType polyType, bool closed)
		{
			foreach (List<IntPoint> path in ppg)
			{
				C2.Path64 p = new C2.Path64(path.Count);
				foreach (IntPoint pt in path)
					p.Add(new C2.Point64(pt.X, pt.Y));
				subjects.Add(p);
			}
			return ppg.Count > 0;
		}

		// Fills solution with the non-zero union of the added paths: outlines and holes, each a closed path.
		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
		{
			solution.Clear();
			// Collinear points are dropped, as Clipper does by default.
			C2.Clipper64 c = new C2.Clipper64();
			c.PreserveCollinear = false;
			c.AddSubject(subjects);
			C2.Paths64 union = new C2.Paths64();
			c.Execute(C2.ClipType.Union, C2.FillRule.NonZero, union);
			foreach (C2.Path64 p in union)
			{
				List<IntPoint> path = new List<IntPoint>(p.Count);
				foreach (C2.Point64 pt in p)
					path.Add(new IntPoint(pt.X, pt.Y));
				solution.Add(path);
			}
			return true;
		}
	}
}
