using System;
using System.Linq;
using UnityEngine;

namespace shipview
{
	/// <summary>
	/// A definition for room layout inside a ship.
	/// Permissible number of rows and columns is pre-determined, 
	/// the layout defines the rooms with their types (regular room, weapon, blocking, etc)
	/// </summary>
	public class ShipLayout : MonoBehaviour
	{
		/// <summary>
		/// Number of columns and rows that a ship layout can have is hard-coded for simplicity and convenience
		/// </summary>
		public const int maxColumns = 16;
		public const int maxRows = 8;


		/// <summary>
		/// A location in a ship layout.
		/// </summary>
		[Serializable]
		public struct Location
		{
			public int column;
			public int row;

			public Location(int column, int row)
			{
				this.column = column;
				this.row = row;
			}
		}


		/// <summary>
		/// Defaults to column 8, row 4 of the 16 by 8 grid.
		/// </summary>
		public Location bottomLeft = new Location(8, 4);


		[Serializable]
		// Information about a room.
		public struct RoomDefinition
		{
			// The type of the room.
			public RoomType type;

			// The cannon used by the cannon type at this room.
			public Inventory.CannonType cannonType;

			// The voodoo used by the voodoo type at this room.
			public Inventory.VoodooType voodooType;

			// Whether this room has a crew ladder going down.
			public bool hasLadder;

			// Whether this room is on deck.
			public bool onDeck;

			// Whether intruders can enter here.
			public bool intruderEntry;

			// Whether intruders can disappear here.
			public bool intruderExit;
		}

		/// <summary>
		/// Definition of each of the 128 rooms in the layout.
		/// </summary>
		public RoomDefinition[] rooms;


		/// <summary>
		/// Returns the RoomDefinition at the specified column and row position.
		/// </summary>
		/// <param name="pos">Location of the room definition.</param>
		public RoomDefinition GetRoom(Location pos)
		{
			// Lazily creates the full 16 x 8 = 128 grid so reads on an unset layout return default
			// definitions.
			if (rooms == null) rooms = new RoomDefinition[maxColumns * maxRows];
			// Row-major index: column 3, row 2 maps to 2 * 16 + 3 = 35. Out-of-range columns wrap
			// into the next row rather than failing.
			return rooms[pos.row * maxColumns + pos.column];
		}


		// Sets a room definition.
		/// <param name="pos">Location of the room definition to set.</param>
		/// <param name="room">The room definition.</param>
		public void SetRoom(Location pos, RoomDefinition room)
		{
			// Unlike GetRoom, this does not create the array, so it throws if rooms is still null.
			rooms[pos.row * maxColumns + pos.column] = room;
		}

		/// <summary>
		/// Returns the number of rooms that a player can use.
		/// Various rooms, like Blocking, are deducted from this count.
		/// </summary>
		/// <returns>The number of playable rooms.</returns>
		public int GetNumberOfPlayableRooms()
		{
			int roomCount = 0;

			for ( int i = 0, count = rooms.Length; i < count; ++i )
			{
				RoomType type = rooms[i].type;
				// Rooms of type None or Blocking are not counted as playable.
				if ( type != RoomType.None && type != RoomType.Blocking )
				{
					++roomCount;
				}
			}

			return roomCount;
		}
	}
}
