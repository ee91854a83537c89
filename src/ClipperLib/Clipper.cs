/*
 * Data types for a polygon clipper: a tree that holds every result polygon, intersection records
 * ordered by a comparer, and linked nodes for minima, scanbeams, maxima, output points and joins.
 */
using System.Collections.Generic;

namespace ClipperLib
{
    using Path = List<IntPoint>;
    using Paths = List<List<IntPoint>>;

    public class PolyTree : PolyNode
    {
        internal List<PolyNode> m_AllPolys = new List<PolyNode>();

        public void Clear()
        {
          // Nulls each entry before clearing so the list holds no stale node references, then
          // empties the top-level children too.
          for (int i = 0; i < m_AllPolys.Count; i++)
            m_AllPolys[i] = null;
          m_AllPolys.Clear();
          m_Childs.Clear();
        }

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
                // Counts every registered polygon, dropping one when the first child is not the
                // first registered polygon.
                int result = m_AllPolys.Count;
                //with negative offsets, ignore the hidden outer polygon ...
                if (result > 0 && m_Childs[0] != m_AllPolys[0]) result--;
                return result;
            }
        }
    }

    //------------------------------------------------------------------------------

    public class IntersectNode
    {
        internal TEdge Edge1;
        internal TEdge Edge2;
        internal IntPoint Pt;
    }

    //------------------------------------------------------------------------------

  public class MyIntersectNodeSort : IComparer<IntersectNode>
  {
    public int Compare(IntersectNode node1, IntersectNode node2)
    {
      // Orders by descending Y: node1 at Y 5 and node2 at Y 8 give 3, so 1 is returned and node1
      // sorts after node2.
      long i = node2.Pt.Y - node1.Pt.Y;
      if (i > 0) return 1;
      else if (i < 0) return -1;
      else return 0;
    }
  }

  //------------------------------------------------------------------------------

    internal class LocalMinima
    {
        /// <summary>
        /// Scanline Y of this minimum; Next chains the minima into a list.
        /// </summary>
        internal long Y;
        internal TEdge LeftBound;
        internal TEdge RightBound;
        internal LocalMinima Next;
    }

    //------------------------------------------------------------------------------

    internal class Scanbeam
    {
        internal long Y;
        internal Scanbeam Next;
    }

  //------------------------------------------------------------------------------

    internal class Maxima
    {
        /// <summary>
        /// Next and Prev link maxima in both directions.
        /// </summary>
        internal long X;
        internal Maxima Next;
        internal Maxima Prev;
    };

  //------------------------------------------------------------------------------

    internal class OutPt
    {
        internal int Idx;
        internal IntPoint Pt;
        /// <summary>
        /// Idx tags the point with an output index; Next and Prev link neighbouring points.
        /// </summary>
        internal OutPt Next;
        internal OutPt Prev;
    };

    //------------------------------------------------------------------------------

    internal class Join
    {
      internal OutPt OutPt1;
      internal OutPt OutPt2;
      internal IntPoint OffPt;
    };
}
