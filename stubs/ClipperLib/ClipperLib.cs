// Stand-in for the parts of the Clipper polygon library (namespace ClipperLib) that its vendored
// fragment in src/ClipperLib names and does not hold: the result-tree node PolyNode, the edge TEdge
// and the integer point IntPoint. The clipping engine itself is not here.
using System.Collections.Generic;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long Y;
    }

    /// <summary>An edge of an input polygon; the fragment only holds references to it.</summary>
    public class TEdge { }

    /// <summary>A node of the result tree. Its children are internal to the library, whose other
    /// half (src/ClipperLib) is in another assembly, so they are public here.</summary>
    public class PolyNode
    {
        public List<PolyNode> m_Childs = new List<PolyNode>();
    }
}
