using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The level's walkable ground as PlatformerGridNodes: columns nodeSize apart from minX to maxX, each
/// cast down from top through the ground colliders; a node stands on every ground top met. Nodes
/// side by side at one height make a platform, whose end nodes are its edges. Ground of another
/// platform within jumpDistance across and jumpHeight up or down is within jump reach.
/// </summary>
public class PlatformerGridGraph : NavGraph
{
    public float minX = -100f;
    public float maxX = 100f;
    public float top = 100f;
    public float nodeSize = 1f;
    public LayerMask groundMask = (1 << Solvorio.Gameplay.LayerList.Environment) | (1 << Solvorio.Gameplay.LayerList.Passthrough);
    public float jumpDistance = 10f;
    public float jumpHeight = 10f;

    public override void Scan()
    {
        var found = new List<(int column, PlatformerGridNode node)>();
        var at = new HashSet<(int, float)>();
        for (int column = 0; minX + column * nodeSize <= maxX; column++)
        {
            var origin = new Vector2(minX + column * nodeSize, top);
            RaycastHit2D hit;
            while ((hit = Physics2D.Raycast(origin, Vector2.down, float.PositiveInfinity, groundMask.value)))
            {
                // A cast that starts inside a collider meets no top there.
                if (hit.distance > 0)
                {
                    found.Add((column, new PlatformerGridNode { position = hit.point }));
                    at.Add((column, hit.point.y));
                }
                origin = new Vector2(origin.x, hit.collider.bounds.min.y - 0.01f);
            }
        }
        var platform = new Dictionary<PlatformerGridNode, int>();
        int id = -1;
        found.Sort((a, b) => a.node.position.y != b.node.position.y ? a.node.position.y.CompareTo(b.node.position.y) : a.column.CompareTo(b.column));
        foreach (var (column, node) in found)
        {
            node.isEdgeLeft = !at.Contains((column - 1, node.position.y));
            node.isEdgeRight = !at.Contains((column + 1, node.position.y));
            if (node.isEdgeLeft) id++;
            platform[node] = id;
            nodes.Add(node);
        }
        foreach (PlatformerGridNode node in nodes)
            foreach (PlatformerGridNode other in nodes)
            {
                Vector3 d = other.position - node.position;
                if (platform[other] == platform[node] || Mathf.Abs(d.x) > jumpDistance || Mathf.Abs(d.y) > jumpHeight)
                    continue;
                node.isJumpable = true;
                if ((node.isEdgeLeft && d.x < 0) || (node.isEdgeRight && d.x > 0))
                    node.isJump = true;
            }
    }
}
