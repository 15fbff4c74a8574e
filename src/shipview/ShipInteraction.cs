using EvbeDex;
using UnityEngine;

namespace shipview
{
  /// <summary>
  /// Ship interaction handles certain types of player interactions with the ship, such as selecting
  /// crew members and selecting rooms.
  /// </summary>
  public class ShipInteraction : SingleInstanceBehavior<ShipInteraction> {
    /// <summary>
    /// Checked against the number already assigned to a room before a move is accepted; a move into
    /// a full room is tracked and dropped.
    /// </summary>
    public const int MaxCrewInRoom = 3;

    // Mask to raycast against crew members.
    LayerMask objectsMask;

    // Mask to raycast against rooms.
    LayerMask roomMask;

    // The gameobject that indicates a room is highlighted.
    GameObject roomHighlight;

    // Cached reference to crew.
    Crew crew;

    // Cached reference to ship.
    Ship ship;

    // Cached reference to the Google VR pointer raycaster.
    GvrPointerPhysicsRaycaster pointerRaycaster;

    // Controller that handles Google VR interactions with 3D objects.
    ObjectInteraction objectInteraction;
    
    // Crew member that the player has selected to move to a position.
    CrewMember selectedMember;

    // Use this for initialization
    private void Start() {
      objectInteraction.Enable();

      roomHighlight.SetActive(false);

        // The ship is looked up in Start rather than Awake, and SetRoomSelection reads its rooms,
        // so room highlighting must not happen before Start.
        ship = Find.ComponentOnGameObject<Ship>(this);

        // Start by raycasting against crew members.
      RaycastAgainstCrew();

        gameObject.AddComponent<CannonInteraction>();
    }

    public override void Awake() {
      base.Awake();

      // Bit masks built from layer names; if a layer name is missing, NameToLayer returns -1 and
      // the shift does not give a usable mask.
      objectsMask = 1 << LayerMask.NameToLayer("SelectableObject");
      roomMask = 1 << LayerMask.NameToLayer("ShipRoom");

      // Needs ShipViewGameObjects to be initialized with the player ship before this Awake runs,
      // or the Instance getter throws.
      GameObject ship = ShipViewGameObjects.Instance.PlayerShip;
      roomHighlight = Find.ChildByName(this, ship, "RoomHighlight");

      pointerRaycaster = Find.ComponentOnGameObject<GvrPointerPhysicsRaycaster>(this);
      objectInteraction = new ObjectInteraction(pointerRaycaster);
      crew = Find.ComponentOnGameObject<Crew>(this);
    }

    public override void OnDestroy() {
      base.OnDestroy();
      objectInteraction.Disable();
    }

    private void Update() {
      objectInteraction.Process();
    }

  /// <summary>
  /// Responds to crew member selection, by starting to raycast against the ship's rooms.
  /// </summary>
    public void SelectCrewMember( CrewMember member ) {
      selectedMember = member;
      RaycastAgainstRooms();
    }

    /// <summary>
    /// Responds to deselection of the selected crew member by raycasting against crew members again.
    /// </summary>
    public void DeselectCrewMember( CrewMember member ) {
      // Only the currently selected member switches raycasting back, so a stale deselect of
      // another member leaves room targeting on.
      if ( member == selectedMember ) {
        RaycastAgainstCrew();
      }
    }

    /// <summary>
    /// Sets the selection state of the room, for highlighting when a player is moving a crew member to
    /// this room.
    /// </summary>
    public void SetRoomSelection( int roomNumber, InteractiveObject.SelectionState state ) {
      switch ( state ) {
        case InteractiveObject.SelectionState.Unselected:
          roomHighlight.SetActive( false );
          break;
        case InteractiveObject.SelectionState.Highlighted:
          Transform room = ship.rooms[roomNumber].visualRoom.transform;
          ShipViewSounds.Instance.OnRoomHighlighted( room );

          roomHighlight.transform.position = room.position;
          roomHighlight.SetActive( true );
          break;
      }
    }

    /// <summary>
    /// Informs the game that a player has finished moving a crew member to a room, and moves the crew member
    /// to the room.
    /// </summary>
    public void SelectRoom( int roomNumber ) {
      // Deselects before the capacity check, so a rejected move into a full room still ends the
      // selection.
      objectInteraction.Deselect();

      int roomCount = crew.GetAssignedNumberInRoom( roomNumber );

      if ( roomCount >= MaxCrewInRoom ) {
        Tracking.Track( "rg_order_room_full" ).Submit();
        return;
      }

      Tracking.Track( "rg_order_move" ).AddParameter( "member", selectedMember.memberName ).AddParameter( "room", roomNumber ).Submit();

      crew.Assign( selectedMember, roomNumber );
      // Cleared only on a successful move; after a full-room rejection selectedMember keeps its
      // old value.
      selectedMember = null;
    }

    /// <summary>
    /// Forces raycasts to only hit ship rooms. Prevents a player from selecting an unselected crew member,
    /// and lets the player only move a crew member to a room position.
    /// </summary>
    private void RaycastAgainstRooms() {
      // Each call passes the layer to hit first and the other layer second; swapping the arguments
      // inverts what the player can select.
      objectInteraction.SetPointerLayerMask( roomMask, objectsMask );
      objectInteraction.SetInteractionLayerMask( roomMask, objectsMask );
    }

    /// <summary>
    /// Forces raycasts to only hit crew members. Prevents the player from selecting a selected crew member,
    /// and lets them only select unselected crew members.
    /// </summary>
    private void RaycastAgainstCrew() {
      objectInteraction.SetPointerLayerMask( objectsMask, roomMask );
      objectInteraction.SetInteractionLayerMask( objectsMask, roomMask );
    }

    /// <summary>
    /// Room selection is inferred from the highlight being visible, which only SetRoomSelection
    /// toggles.
    /// </summary>
    public bool IsSelectingRoom() {
      return roomHighlight.activeSelf;
    }
  }
}
