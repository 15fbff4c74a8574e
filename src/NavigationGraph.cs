using UnityEngine;

/// <summary>
/// A navigation graph used for finding paths and move units along the graph
/// </summary>
public class NavigationGraph
{
	private const int maxNumberOfNodes = 512;
	private const int maxEdgesPerNode = 16;

	internal int numberOfNodes = 0;

	private NodeContent[] nodes = new NodeContent[maxNumberOfNodes];

	/// <summary>
	/// Add a new node to the graph
	/// </summary>
	/// <param name="node">the node to add</param>
	/// <returns>the index of the added node, use this to reference the node in methods like AddEdge</returns>
	public int AddNode(Node node)
	{
		// Indices follow the order of insertion, and nodes are never removed.
		int index = numberOfNodes++;
		nodes[index] = new NodeContent { node = node, edges = new EdgeEntry[maxEdgesPerNode] };
		return index;
	}

	public void AddEdge(int fromNode, int toNode, Edge edge)
	{
		nodes[fromNode].AddEdge(toNode, edge);
	}

	public Node GetNode(int node)
	{
		return nodes[node].node;
	}

	/// <summary>
	/// Get the edge between two nodes.
	/// </summary>
	public Edge? GetEdge(int fromNode, int toNode)
	{
		if (fromNode < 0 || fromNode >= numberOfNodes)
		{
			throw new System.ArgumentException("Node " + fromNode + " does not exist");
		}
		return nodes[fromNode].GetEdge(toNode);
	}

	/// <summary>
	/// Query all edges from node
	/// </summary>
	public void GetEdgesFromNode(int node, out EdgeEntry[] entries, out int numberOfEdges)
	{
		// The returned array is the graph's own storage and is longer than numberOfEdges; only the
		// first numberOfEdges entries are valid.
		NodeContent content = nodes[node];
		entries = content.edges;
		numberOfEdges = content.edgeCount;
	}

	/// <summary>
	/// Add an edge between two nodes both going ways (no need to call AddEdge in both directions)
	/// </summary>
	public void AddUndirectedEdge(int fromNode, int toNode, Edge edge)
	{
		AddEdge(fromNode, toNode, edge);
		AddEdge(toNode, fromNode, edge);
	}

	/// <summary>
	/// A node in the navigation graph
	/// </summary>
	public struct Node
	{
		/// <summary>
		/// The node position
		/// </summary>
		public Vector3 position;
	}

	/// <summary>
	/// An edge (connection between two nodes) in the navigation graph
	/// </summary>
	public struct Edge
	{
		/// <summary>
		/// The cost of going along the edge
		/// </summary>
		public float cost;

		/// <summary>
		/// A callback to invoke when an agent enters the edge
		/// </summary>
		public EdgeCallback callbackOnEnter;
	}

	/// <summary>
	/// An entry from a node to another node
	/// </summary>
	public struct EdgeEntry
	{
		/// <summary>
		/// The index of "to" node
		/// </summary>
		public int toNode;

		/// <summary>
		/// The edge description
		/// </summary>
		public Edge edge;
	}

	/// <summary>
	/// A struct stored in an array, so AddEdge above changes the array element in place; taking a
	/// copy first would lose the count.
	/// </summary>
	private struct NodeContent
	{
		public Node node;
		public EdgeEntry[] edges;
		public int edgeCount;

		public void AddEdge(int toNode, Edge edge)
		{
			// A duplicate edge to the same node is appended anyway, and GetEdge returns the first
			// one found.
			edges[edgeCount++] = new EdgeEntry { toNode = toNode, edge = edge };
		}

		/// <summary>
		/// Null means there is no directed edge from this node to toNode.
		/// </summary>
		public Edge? GetEdge(int toNode)
		{
			for (int i = 0; i < edgeCount; ++i)
			{
				if (edges[i].toNode == toNode)
				{
					return edges[i].edge;
				}
			}
			return null;
		}
	}
	
	public delegate void EdgeCallback(NavigationAgent agent, Edge edge);
}
