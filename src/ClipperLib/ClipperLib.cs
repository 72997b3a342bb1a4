/*
 * Holds data types for polygon clipping in Int64 coordinates. PolyTree is the root of a PolyNode
 * hierarchy and keeps every node in m_AllPolys. The remaining classes are linked nodes for local
 * minima, scanbeams, output points and joins, plus a comparer that orders intersection nodes by Y.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;
using cInt = System.Int64;

namespace ClipperLib
{
    //PolyTree & PolyNode start
    #region PolyTree & PolyNode start

    public class PolyTree : PolyNode
    {
        internal List<PolyNode> m_AllPolys = new List<PolyNode>();

        public PolyTree()
        {
        }

        /// <summary>
        /// The finalizer releases the node lists through Clear.
        /// </summary>
        ~PolyTree()
        {
            Clear();
        }

        /// <summary>
        /// Nulls each stored node, then empties both the full node list and the child list.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_AllPolys.Count; i++)
                m_AllPolys[i] = null;
            m_AllPolys.Clear();
            m_Childs.Clear();
        }

        /// <summary>
        /// Returns the first top-level child, or null when the tree is empty.
        /// </summary>
        public PolyNode GetFirst()
        {
            if (m_Childs.Count > 0)
                return m_Childs[0];
            else
                return null;
        }

        public int Total
        {
            get
            {
                // Counts all registered nodes, dropping one when the first child is not the first
                // registered node.
                int result = m_AllPolys.Count;
                //with negative offsets, ignore the hidden outer polygon ...
                if (result > 0 && m_Childs[0] != m_AllPolys[0])
                    result--;
                return result;
            }
        }
    } //PolyTree

    #endregion

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    #region MyIntersectNodeSort

    public class IntersectNode
    {
        internal TEdge Edge1;
        internal TEdge Edge2;
        internal IntPoint Pt;
    } //IntersectNode

    public class MyIntersectNodeSort : IComparer<IntersectNode>
    {
        public int Compare(IntersectNode node1, IntersectNode node2)
        {
            // Returns 1 when node2 has the larger Y, so sorting puts nodes with higher Y first.
            Int64 i = (node2.Pt.Y - node1.Pt.Y);
            if (i > 0)
                return 1;
            else if (i < 0)
                return -1;
            else
                return 0;
        }
    } //MyIntersectNodeSort

    #endregion

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    #region Private Classes

    internal class LocalMinima
    {
        internal cInt Y;
        internal TEdge LeftBound;
        internal TEdge RightBound;
        /// <summary>
        /// Next chains local minima into a singly linked list.
        /// </summary>
        internal LocalMinima Next;
    } //LocalMinima
    //------------------------------------------------------------------------------


    internal class Scanbeam
    {
        internal cInt Y;
        /// <summary>
        /// Next chains scanbeam Y values into a singly linked list.
        /// </summary>
        internal Scanbeam Next;
    } //Scanbeam
    //------------------------------------------------------------------------------

    internal class OutPt
    {
        internal int Idx;
        internal IntPoint Pt;
        /// <summary>
        /// Next and Prev link output points in both directions.
        /// </summary>
        internal OutPt Next;
        internal OutPt Prev;
    } //OutPt

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    internal class Join
    {
        internal OutPt OutPt1;
        internal OutPt OutPt2;
        internal IntPoint OffPt;

        #endregion
    } //Join
}
