using Pathfinding;

/// <summary>
/// A node of the platform graph, standing on a ground top; the ground enemies turn and jump by it.
/// </summary>
public class PlatformerGridNode : GraphNode
{
    /// <summary>
    /// The ground ends (or a wall stands) on this side of the node.
    /// </summary>
    public bool isEdgeLeft;
    public bool isEdgeRight;
    /// <summary>
    /// An edge beyond which other ground lies within jump reach.
    /// </summary>
    public bool isJump;
    /// <summary>
    /// Other ground lies within jump reach of the node.
    /// </summary>
    public bool isJumpable;
}
