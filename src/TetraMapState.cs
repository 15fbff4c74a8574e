/*
 * Keeps map progress: three hashes, a map index, visited sets, four AI ship lists and a lookup
 * dictionary. Reset clears all of it. SetOrderHash starts from a full reset, while SetCurrentHash
 * clears everything except orderHash. SetCurrentNavPointHash only moves the current point and
 * records it as visited.
 */
using System.Collections.Generic;

public sealed class TetraMapState
{
	public uint orderHash { get; private set; }

	public uint currentHash { get; private set; }
	public uint currentNavPointHash { get; private set; }
	public int currentMapIndex { get; private set; }

	public readonly HashSet< uint > navPointsVisited = new HashSet< uint >();
	public readonly HashSet< uint > navConnectionsVisited = new HashSet< uint >();

	/// <summary>
	/// All four ship lists are preallocated to the same capacity and cleared together.
	/// </summary>
	public readonly List< GameParameters.ShipTable.ShipTableEntry > aiShips = new List< GameParameters.ShipTable.ShipTableEntry >( GameParameters.TweakData.mapShipCountMax );
	public readonly List< uint > aiShipsNavPoint = new List< uint >( GameParameters.TweakData.mapShipCountMax );
	public readonly List< bool > aiShipsMoveTowardsPlayer = new List< bool >( GameParameters.TweakData.mapShipCountMax );
	public readonly List< bool > aiShipsHasMetPlayer = new List< bool >( GameParameters.TweakData.mapShipCountMax );

	public readonly Dictionary< uint, RecruitmentBoard.RecruitCandidate[] > shopHashToPortRecruitLookup = new Dictionary< uint, RecruitmentBoard.RecruitCandidate[] >();


	public void Reset()
	{
		orderHash = 0;
		currentHash = 0;
		currentMapIndex = 0;
		currentNavPointHash = 0;

		navPointsVisited.Clear();
		navConnectionsVisited.Clear();

		aiShips.Clear();
		aiShipsNavPoint.Clear();
		aiShipsMoveTowardsPlayer.Clear();
		aiShipsHasMetPlayer.Clear();

		shopHashToPortRecruitLookup.Clear();
	}

	public void SetOrderHash( uint newOrderHash )
	{
		Reset();
		orderHash = newOrderHash;
	}

	public void SetCurrentHash( uint newCurrentHash, int mapIndex )
	{
		// orderHash is saved because Reset zeroes it, along with the visited sets, the ship lists
		// and currentNavPointHash.
		uint tmp = orderHash;

		Reset();

		orderHash = tmp;
		currentHash = newCurrentHash;
		currentMapIndex = mapIndex;
	}

	public void SetCurrentNavPointHash( uint newCurrentNavPointHash )
	{
		currentNavPointHash = newCurrentNavPointHash;
		// HashSet ignores a repeat visit, so revisiting a point changes nothing.
		navPointsVisited.Add( newCurrentNavPointHash );
	}
}
