// Stand-in for the A* Pathfinding Project: the AstarPath component (AstarPath.active, set when it
// wakes) that scans its graphs and answers GetNearest with the nearest node of them; the graph base
// NavGraph (a graph fills its nodes in Scan), GraphNode (a node at a position) and NNInfo.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    /// <summary>The graphs, as the scene's AstarPath holds them; scanned when it wakes.</summary>
    public NavGraph[] graphs = new NavGraph[0];

    static AstarPath() => Engine.OnReset(() => active = null);

    void Awake()
    {
        active = this;
        foreach (var graph in graphs) { graph.nodes.Clear(); graph.Scan(); }
    }

    void OnDestroy() { if (active == this) active = null; }

    /// <summary>The node nearest the position over every graph; node is null when there is none.</summary>
    public NNInfo GetNearest(Vector3 position)
    {
        var info = new NNInfo();
        float best = float.PositiveInfinity;
        foreach (var graph in graphs)
            foreach (var node in graph.nodes)
            {
                float d = (node.position - position).sqrMagnitude;
                if (d < best) { best = d; info.node = node; }
            }
        return info;
    }
}

namespace Pathfinding
{
    public class GraphNode
    {
        public Vector3 position;
    }

    public struct NNInfo
    {
        public GraphNode node;
    }

    public abstract class NavGraph
    {
        public readonly List<GraphNode> nodes = new List<GraphNode>();

        /// <summary>Builds the graph's nodes from the scene.</summary>
        public abstract void Scan();
    }
}
