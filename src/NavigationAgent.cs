using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Used for navigating along a NavigationGraph
/// </summary>
public class NavigationAgent
{
	/// <summary>
	/// Moves along a NavigationGraph between fromNode and toNode, using positionAlongEdge to mark
	/// the fraction of that edge already covered.
	/// </summary>
	public NavigationAgent(NavigationGraph graph, int startingNode)
	{
		this.graph = graph;
		fromNode = toNode = goalNode = startingNode;
	}

	/// <summary>
	/// Setting a new goal
	/// </summary>
	/// <param name="newGoal">the new goal to go to</param>
	public void SetGoal(int newGoal)
	{
		if (goalNode == newGoal)
		{
			return;
		}

		goalNode = newGoal;

		// The search starts from toNode, because the agent finishes its current edge before it
		// follows the new path.
		int currentPosition = toNode;

		if (currentPosition == goalNode)
		{
			// Already at the new goal; an agent that is moving just drains its path and ends as
			// Idle in Move.
			if (state == State.Idle)
			{
				return;
			}

			path.Clear();
			state = State.FollowingPath;
			return;
		}

		pathFinder = new AStarPathFinder(graph, currentPosition, newGoal);
		state = State.FindingPath;
		pathFindingSteps = 0;
	}

	/// <summary>
	/// Makes the NavigationAgent "think"
	/// </summary>
	/// <param name="numberOfSteps">number of think steps to do (one search step for each step)</param>
	public void Think(int numberOfSteps)
	{
		if (state != State.FindingPath)
		{
			return;
		}

		bool searching;
		do
		{
			++pathFindingSteps;
			searching = pathFinder.Step();
			if (!searching)
			{
				break;
			}
		}
		while (--numberOfSteps > 0);

		if (searching)
		{
			return;
		}

		path = pathFinder.GetPath();
		if (path == null)
		{
			// When no path exists, the agent stays in FindingPath, and later Think calls return at
			// once because the search has ended.
			Debug.LogErrorFormat("No path found from {0} to {1}", toNode, goalNode);
			path = new List<int>();
			return;
		}

		state = State.FollowingPath;
		int first = path[path.Count - 1];
		// When the path turns back to fromNode, the agent reverses on its current edge rather than
		// finishing it first.
		if (first == fromNode)
		{
			// The reverse is done only when a back edge exists; Move looks edges up by direction.
			if (graph.GetEdge(toNode, fromNode).HasValue)
			{
				fromNode = toNode;
				toNode = first;
				// Position is measured from the new fromNode, so 0.3 along the old edge becomes
				// 0.7 along the reversed one.
				positionAlongEdge = 1.0f - positionAlongEdge;
				path.RemoveAt(path.Count - 1);
			}
		}
	}

	/// <summary>
	/// Move an agent forward along the navigation graph
	/// </summary>
	/// <param name="movementAmount">the movement amount along edge</param>
	public void Move(float movementAmount)
	{
		if (state == State.Idle || state == State.Paused || state == State.Climbing)
		{
			return;
		}

		while (movementAmount > 0.0f)
		{
			if (fromNode != toNode)
			{
				NavigationGraph.Edge? e = graph.GetEdge(fromNode, toNode);
				// Throws when no edge joins the two nodes, so every path step has to follow an
				// existing directed edge.
				NavigationGraph.Edge edge = e.Value;
				// This converts distance into an edge fraction: a move of 2 on an edge of cost 8
				// adds 0.25.
				float movementAmountAlongEdge = movementAmount / edge.cost;
				float currentPositionAlongEdge = positionAlongEdge;
				float newPositionAlongEdge = currentPositionAlongEdge + movementAmountAlongEdge;
				if (newPositionAlongEdge < 1.0f)
				{
					positionAlongEdge = newPositionAlongEdge;
					break;
				}

				// Only the distance left on this edge is used up: at 0.75 on a cost-8 edge, 2 is
				// consumed.
				movementAmount -= (1.0f - currentPositionAlongEdge) * edge.cost;
			}

			positionAlongEdge = 0;
			fromNode = toNode;

			// The agent snaps to the node, then either takes the next path node or stops as Idle
			// when the path is used up.
			if (state == State.FollowingPath)
			{
				// Take the last node from the found path, discard the node we are currently at
				int index = path.Count - 1;
				if (index >= 0)
				{
					toNode = path[index];
					path.RemoveAt(index);
				}
				else
				{
					// We have arrived at the end node
					state = State.Idle;
				}
			}
			else
			{
				// Don't move is we dont have a path to follow
				break;
			}

			// The enter callback runs after toNode changes, so a callback can pause the agent or
			// start climbing, and that stops the loop early.
			NavigationGraph.Edge? justEnteredEdge = graph.GetEdge(fromNode, toNode);
			if (justEnteredEdge != null)
			{
				if (justEnteredEdge.Value.callbackOnEnter != null)
				{
					justEnteredEdge.Value.callbackOnEnter(this, justEnteredEdge.Value);
				}
			}
		}
	}

	/// <summary>
	/// Is the agent climbing?
	/// </summary>
	public bool IsClimbing()
	{
		return state == State.Climbing;
	}

	/// <summary>
	/// Start climbing (if following path)
	/// </summary>
	public void StartClimbing()
	{
		if (state == State.FollowingPath)
		{
			state = State.Climbing;
		}
	}

	/// <summary>
	/// Stop climbing (if climbing)
	/// </summary>
	public void StopClimbing()
	{
		if (IsClimbing())
		{
			state = State.FollowingPath;
		}
	}

	/// <summary>
	/// Is the agent paused
	/// </summary>
	public bool IsPaused()
	{
		return state == State.Paused;
	}

	/// <summary>
	/// Pause the agent
	/// </summary>
	public void Pause()
	{
		stateWhenPaused = state;
		state = State.Paused;
	}

	/// <summary>
	/// Resume the agent
	/// </summary>
	/// <param name="useStateWhenPaused">restore the state when pausing (otherwise it goes to Idle)</param>
	public void Resume(bool useStateWhenPaused)
	{
		if (IsPaused())
		{
			state = (useStateWhenPaused ? stateWhenPaused : State.Idle);
		}
	}

	/// <summary>
	/// Get the next node in the path
	/// </summary>
	/// <returns>Node position</returns>
	public Vector3 GetNextNode()
	{
		if (path.Count > 0)
		{
			int index = path[path.Count - 1];
			if (index >= 0)
			{
				return graph.GetNode(index).position;
			}
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Get the index of the standing still at a node
	/// </summary>
	public int? GetStoppedAtNode()
	{
		if (state != State.Idle)
		{
			return null;
		}
		return fromNode;
	}

	/// <summary>
	/// FindingPath counts as still because Move changes nothing until a path exists.
	/// </summary>
	public bool IsStandingStill()
	{
		return state == State.Idle || state == State.FindingPath || state == State.Paused;
	}

	private enum State
	{
		Idle,
		FindingPath,
		FollowingPath,
		Climbing,
		Paused
	}

	private State state = State.Idle;
	private State stateWhenPaused = State.Idle;

	public NavigationGraph graph;

    /// <summary>
    /// The current node the agent is moving from
    /// </summary>
    public int fromNode;

    /// <summary>
    /// The current node the agent is moving towards
    /// </summary>
    public int toNode;

    /// <summary>
    /// Position between fromNode and toNode
    /// </summary>
    public float positionAlongEdge;

    /// <summary>
    /// Current goal node the agent is moving towards
    /// </summary>
    public int goalNode;

	private AStarPathFinder pathFinder;
	private int pathFindingSteps;

	/// <summary>
	/// The current remaining path (in a reverse order)
	/// </summary>
	private List<int> path = new List<int>();
}
