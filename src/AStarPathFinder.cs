/*
 * Finds a shortest path between two node indices of a NavigationGraph with A*, either in one call
 * through FindPath or step by step by calling Step until it returns false and then GetPath. The
 * constructor sizes the per-node arrays to the graph's node count, puts only the start node in the
 * open set, and scores every other node as infinitely far. Step expands the open node with the
 * lowest estimated total cost and records cheaper predecessors for its neighbours. GetPath walks
 * those predecessors back from the goal. The cost estimate is the straight-line distance between
 * node positions.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Implementation of the A* search algorithm for finding shortest path in a navigation graph.
/// </summary>
public class AStarPathFinder
{
	public AStarPathFinder(NavigationGraph graph, int startNode, int goalNode)
	{
		this.graph = graph;
		this.startNode = startNode;
		this.goalNode = goalNode;

		int n = graph.numberOfNodes;

		closedSet = new BitArray(n);

		openSet = new List<int>();
		openSet.Add(startNode);

		cameFrom = new int?[n];

		gScore = new float[n];
		for (int i = 0; i < n; ++i)
		{
			gScore[i] = float.PositiveInfinity;
		}
		gScore[startNode] = 0;

		fScore = new float[n];
		for (int i = 0; i < n; ++i)
		{
			fScore[i] = float.PositiveInfinity;
		}
		// gScore of the start is 0, so its total estimate is the heuristic alone.
		fScore[startNode] = EstimateCost(startNode, goalNode);
	}

	public static List<int> FindPath(NavigationGraph graph, int startNode, int goalNode)
	{
		AStarPathFinder pathFinder = new AStarPathFinder(graph, startNode, goalNode);
		while (pathFinder.Step());
		return pathFinder.GetPath();
	}

	/// <summary>
	/// Do one iteration of the algorithm.
	/// </summary>
	/// <returns>True if the step function needs to be called again</returns>
	public bool Step()
	{
		int numOpenNodes = openSet.Count;
		if (numOpenNodes == 0)
		{
			// There is no path to the goal node
			return false;
		}

		// Find node in open set with lowest fScore
		float lowestScore = float.PositiveInfinity;
		int current = -1;
		int index = -1;
		for (int i = 0; i < numOpenNodes; ++i)
		{
			// The strict comparison keeps the earliest open-set entry among nodes with equal
			// scores.
			if (fScore[openSet[i]] < lowestScore)
			{
				index = i;
				current = openSet[i];
				lowestScore = fScore[current];
			}
		}
		// The goal's predecessor is final once the goal is the cheapest open node, so the search
		// stops without expanding it.
		if (current == goalNode)
		{
			return false;
		}
		openSet.RemoveAt(index);
		closedSet.Set(current, true);

		NavigationGraph.EdgeEntry[] edges;
		int numEdges;
		graph.GetEdgesFromNode(current, out edges, out numEdges);
		for (int i = 0; i < numEdges; ++i)
		{
			int neighbour = edges[i].toNode;
			if (closedSet.Get(neighbour))
			{
				continue;
			}

			// The neighbour joins the open set even if this edge turns out not to improve its
			// cost.
			if (!openSet.Contains(neighbour))
			{
				openSet.Add(neighbour);
			}

			NavigationGraph.Edge edge = edges[i].edge;
			float testGScore = gScore[current] + edge.cost;
			// Only a strictly cheaper route replaces the predecessor: gScore[current] 3 plus cost
			// 2 gives 5, which replaces a recorded 6 but not a recorded 5.
			if (testGScore >= gScore[neighbour])
			{
				continue;
			}

			cameFrom[neighbour] = current;
			gScore[neighbour] = testGScore;
			fScore[neighbour] = testGScore + EstimateCost(neighbour, goalNode);
		}

		return true;
	}

	public List<int> GetPath()
	{
		// A missing predecessor means no path was recorded, which also holds when start and goal
		// are the same node.
		int? analyzedNode = cameFrom[goalNode];
		if (analyzedNode == null)
		{
			return null;
		}
		int analyzedNodeValue = (int)analyzedNode;

		// The path runs goal first and leaves out the start: start 0 to 4 to 7 gives [7, 4].
		List<int> path = new List<int>();
		path.Add(goalNode);

		while (analyzedNodeValue != startNode)
		{
			path.Add(analyzedNodeValue);
			analyzedNodeValue = (int)cameFrom[analyzedNodeValue];
		}

		return path;
	}

	private float EstimateCost(int startNode, int targetNode)
	{
		NavigationGraph.Node start = graph.GetNode(startNode);
		NavigationGraph.Node target = graph.GetNode(targetNode);

		return Vector3.Distance(start.position, target.position);
	}

	private NavigationGraph graph;

    private int startNode;
    private int goalNode;

    private BitArray closedSet;
    private List<int> openSet;
    private int?[] cameFrom;
    private float[] gScore;
    private float[] fScore;
}
