/*
 * Checks three small library pieces: a Spine bone constraint registering with its SkeletonUtility,
 * Clipper's PolyTree polygon count and Clear, and the sort order of intersection nodes.
 */
using System.Linq;
using ClipperLib;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class ToolTests : World
{
    class Constraint : SkeletonUtilityConstraint
    {
        /// <summary>
        /// The empty update is enough; only registration is under test.
        /// </summary>
        public override void DoUpdate() { }
    }

    [Fact]
    public void ABoneConstraintRegistersWithTheSkeletonUtilityAboveItWhileEnabled()
    {
        var utility = new GameObject("Skeleton").AddComponent<SkeletonUtility>();
        var bone = UnitBuilder.Child(utility.gameObject, "Bone", Vector3.zero);
        var constraint = bone.AddComponent<Constraint>();
        Engine.Step();
        // Registration happens by the first Step, while later enabling or disabling changes the
        // list immediately.
        Assert.Equal(new MonoBehaviour[] { constraint }, utility.Constraints);

        constraint.enabled = false;
        Assert.Empty(utility.Constraints);
        constraint.enabled = true;
        Assert.Single(utility.Constraints);
    }

    [Fact]
    public void APolyTreeCountsItsPolygonsWithoutTheHiddenOuterOneAndClears()
    {
        var tree = new PolyTree();
        Assert.Null(tree.GetFirst());
        Assert.Equal(0, tree.Total);

        PolyNode outer = new PolyNode(), inner = new PolyNode();
        tree.m_AllPolys.AddRange(new[] { outer, inner });
        tree.m_Childs.Add(outer);
        Assert.Same(outer, tree.GetFirst());
        // Total depends on which node is the first child, not only on m_AllPolys: the same two
        // polygons give 2 with outer first and 1 with inner first.
        Assert.Equal(2, tree.Total);

        tree.m_Childs[0] = inner;
        Assert.Equal(1, tree.Total);

        tree.Clear();
        Assert.Null(tree.GetFirst());
        Assert.Equal(0, tree.Total);
    }

    [Fact]
    public void IntersectionsSortByYLargestFirst()
    {
        var nodes = new[] { 2, 7, -1, 7 }.Select(y => new IntersectNode { Pt = new IntPoint { Y = y } }).ToList();
        nodes.Sort(new MyIntersectNodeSort());
        // The sort orders by Y descending, so the two nodes with Y = 7 both come first.
        Assert.Equal(new long[] { 7, 7, 2, -1 }, nodes.Select(n => n.Pt.Y));
    }
}
