/*
 * Builds and runs the player's ship view. Create walks an 8 by 16 grid of room definitions, with
 * saved customizations taking priority over the layout. Each playable cell gets a visual room, a
 * trigger collider, a management button, sixteen navigation nodes with their edges, and its
 * stations. The rooms array, the grid-to-room table, the node-to-room table and the per-type
 * station lists are kept in step. ChangeRoom and the damage, repair and fire methods update them
 * together with player health. Awake must run before Create, because it builds the station lists,
 * the graph and the cached singletons that Create uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeDex;
using UnityEngine;


namespace shipview {
	public class Ship : SingleInstanceBehavior<Ship> {
		/// <summary>
		/// Size of one grid cell in world units. Create places rooms in steps of width and height,
		/// and AddRoomCollider scales each trigger box to all three sizes.
		/// </summary>
		public const float roomWidth = 6f;
		public const float roomHeight = 2.75f;
		public const float roomDepth = 4.1f;

		public NavigationGraph graph;
		public Room[] rooms;
		/// <summary>
		/// Indexed as [row, column] over the 8 by 16 grid. It holds the room index only for cells
		/// that Create fully builds; None and Blocking cells stay null, so GetRoom returns null for
		/// them.
		/// </summary>
		private int?[,] roomAtPosition;
		/// <summary>
		/// Maps a navigation node id to the room that created it. Create sizes it at sixteen
		/// entries per room, which matches the sixteen CreateNode calls made for each room.
		/// </summary>
		private int[] nodeToRoom;
		/// <summary>
		/// Every station that InitializeStations registers, grouped by type. ChangeRoom removes a
		/// room's stations from here before rebuilding them.
		/// </summary>
		private Dictionary<StationType, List<Station>> stationsPerType;
		[HideInInspector]
		public Crew crew;

		private Transform visualRoomsParent;
		private ShipViewPrefabs prefabs;
		private ShipViewSettings settings;
		private ObjectPoolManager objectPool;

		/// <summary>
		/// Holds both cog and info buttons, so SetCustomizeRoomButtonVisibility toggles all of
		/// them. cogButtons holds only the cog ones, in creation order, for GetCogButton.
		/// </summary>
		private List<GameObject> managementModeButtons = new List<GameObject>();
		private List<GameObject> cogButtons = new List<GameObject>();
		[HideInInspector]
		public GuiManagementView customizationGuiComponent;
		[HideInInspector]
		public VisualVoodoo debugSeaMonsterVisualVoodoo;

		/// <summary>
		/// Room is a value type. Copies read from rooms or returned by GetRoom are detached, so a
		/// change must be written back into the array, as ApplyDamageToRoom does. The stations list
		/// is a reference, so every copy shares the same list.
		/// </summary>
		public struct Room {
			public ShipLayout.RoomDefinition settings;
			public ShipLayout.Location location;
			public VisualRoom visualRoom;
			public int roomNumber;
			public float health;
			public bool isDestroyed;

			/// <summary>
			/// These walking spine nodes sit at floor level, at x offsets of -1.333, 0 and +1.333
			/// from the room centre. Neighbouring rooms link through the left and right ones.
			/// </summary>
			public int connectLeftNode;
			public int connectMidNode;
			public int connectRightNode;

			/// <summary>
			/// Back nodes at z +1, with the mid node at (-0.5, 0, 0.5). Cannon, medbay, cargo,
			/// cabin, wheel and intruder stations stand here.
			/// </summary>
			public int leftStationNode;
			public int midStationNode;
			public int rightStationNode;

			/// <summary>
			/// Front nodes at z -1. Each one hosts an idle, a repair and a fire station.
			/// </summary>
			public int leftFrontNode;
			public int midFrontNode;
			public int rightFrontNode;

			public int ladderNode;

			/// <summary>
			/// Player fight nodes sit at z -0.7. Enemy fight nodes sit at z +0.7 for mid and at x
			/// ±1.7 for the sides.
			/// </summary>
			public int fightMid, fightLeft, fightRight;
			public int enemyFightMid, enemyFightLeft, enemyFightRight;

			public List<Station> stations;
		}

		public override void Awake() {
			base.Awake();

			// A list is created for every StationType value. This way GetStationsOfType and
			// InitializeStations never miss a key, and a type with no stations yields an empty
			// list.
			stationsPerType = new Dictionary<StationType, List<Station>>();
			var types = Enum.GetValues(typeof (StationType));
			for(int i=0, c=types.Length; i<c; i++) {
				StationType stationType = (StationType)types.GetValue(i);
				stationsPerType[stationType] = new List<Station>();
			}

			graph = new NavigationGraph();
			// Visual rooms, colliders and buttons are all parented here. Create moves this
			// transform to the anchor.
			visualRoomsParent = ShipViewGameObjects.Instance.PlayerShip.transform;
			crew = Find.ComponentOnGameObject<Crew>(this);
			prefabs = ShipViewPrefabs.Instance;
			settings = ShipViewSettings.Instance;
			objectPool = SingletonBehavior <ObjectPoolManager>.Instance;
		}

		public override void OnDestroy() {
			base.OnDestroy();
			ShipViewMode.OnShipViewModeChanged -= OnShipViewModeChanged;
		}

		/// <summary>
		/// First refunds the room's current content, then swaps in the new type and takes one of it
		/// from inventory. For example, turning a cannon room into a voodoo room returns one of the
		/// old cannon type and takes one of the chosen voodoo type. If newType is neither cannon
		/// nor voodoo, only the refund happens.
		/// </summary>
		private void OnChangeRoomButtonClicked(int roomNumber, Inventory.InventoryType newType) {
			// Refund current room type.
			ShipLayout.RoomDefinition def = rooms[roomNumber].settings;
			if (def.cannonType != Inventory.CannonType.E_E_E) {
				GameData.session.ChangeInventoryAmount(def.cannonType, 1, true);
			}
			else if (def.voodooType != Inventory.VoodooType.Invalid) {
				GameData.session.ChangeInventoryAmount(def.voodooType, 1, true);
			}

			// Chane room type.
			bool isNewRoomCannon = newType.mainType == Inventory.MainType.Cannon;
			bool isNewRoomVoodoo = newType.mainType == Inventory.MainType.Voodoo;
			if (isNewRoomCannon) {
				ChangeRoom(roomNumber, RoomType.Cannon, newType.cannonType, null);
				GameData.session.ChangeInventoryAmount(newType, -1, false);
			}
			else if (isNewRoomVoodoo) {
				ChangeRoom(roomNumber, RoomType.Voodoo, null, newType.voodooType);
				GameData.session.ChangeInventoryAmount(newType, -1, false);
			}
		}

		// Changes a previously selected room into a different type.
		// If the room already is that type then it just changes the room variation.
		// New room has no assigned crew members and no player scripts.
		// Specify the cannon or voodoo types if their type is being changed.
		public void ChangeRoom(int roomNumber, RoomType newRoomType,
                Inventory.CannonType? cannonSetup = null, Inventory.VoodooType? voodooSetup = null) {
			// This local copy of the room definition hides the ShipViewSettings field of the same
			// name for the rest of the method.
			ShipLayout.RoomDefinition settings = rooms[roomNumber].settings;
			Debug.LogFormat("<color=green>Changing room {0} from type {1} to {2}</color>", roomNumber, settings.type, newRoomType);
			// The old values are captured before anything changes, because the tracking call at
			// the end reports both the old and the new setup.
			RoomType oldRoomType = settings.type;
			Inventory.CannonType oldCannonSetup = settings.cannonType;
			Inventory.VoodooType oldVoodooSetup = settings.voodooType;

			bool isDifferentRoomType = settings.type != newRoomType;
			// True only when a setup is passed and it differs from the stored one. Passing null
			// for an unchanged kind leaves that field as it is.
			bool isDifferentCannonSetup = (cannonSetup != null && (settings.cannonType != cannonSetup || cannonSetup == null));
			bool isDifferentVoodooSetup = (voodooSetup != null && (settings.voodooType != voodooSetup || voodooSetup == null));

			// Consume parameters.
			if (newRoomType == RoomType.Cannon) {
				if (cannonSetup == null) {
					throw new Exception("You cannot change a room to a cannonRoom with a null CannonPermutation!");
				}

				if (!isDifferentCannonSetup && !isDifferentRoomType) {
					return;
				}
			}
			else if (newRoomType == RoomType.Voodoo) {
				if (voodooSetup == null) {
					throw new Exception("You cannot change a room to a voodooRoom with a null VodoType!");
				}

				if (!isDifferentVoodooSetup && !isDifferentRoomType) {
					return;
				}
			}

			settings.type = newRoomType;

			// A room holds either a cannon setup or a voodoo setup. Setting one resets the other
			// to its empty value (E_E_E or Invalid).
			if (isDifferentCannonSetup) {
				settings.cannonType = cannonSetup.Value;
				settings.voodooType = Inventory.VoodooType.Invalid;
			}

			if (isDifferentVoodooSetup) {
				settings.voodooType = voodooSetup.Value;
				settings.cannonType = Inventory.CannonType.E_E_E;
			}


			// Remove all previously assigned crew members to room stations.
			List<Station> previousStations = rooms[roomNumber].stations;
			for (int i = 0; i < previousStations.Count; i++) {
				// The crew is released from the old stations and the stations leave the per-type
				// lists, because those stations are dropped from the room when it is rebuilt below.
				crew.OnStationRemoved(previousStations[i]);
				stationsPerType[previousStations[i].type].Remove(previousStations[i]);
			}

			// Destroy contents of room. Create a new room.
			VisualRoom prevVisualRoom = rooms[roomNumber].visualRoom;
			GameObject go = prevVisualRoom.gameObject;
			Transform roomParent = go.transform.parent;
			Vector3 goLocalPos = go.transform.localPosition;
			GameObject.Destroy(go);

			rooms[roomNumber].settings = settings;
			// The replacement is created at the old room's local position under visualRoomsParent,
			// so it takes the same place on the ship.
			rooms[roomNumber].visualRoom = CreateRoom(roomNumber, settings, goLocalPos);
			// A fresh list is assigned first, because CreateStationsForRoom fills room.stations
			// through its copy of the struct. This only reaches the array because both share this
			// list reference.
			rooms[roomNumber].stations = new List<Station>();
			CreateStationsForRoom(rooms[roomNumber]);
			// Registers the new stations in the per-type lists that the loop above cleared for the
			// old ones.
			InitializeStations(rooms[roomNumber].stations);

			// Save the now changed layout to GameData.
			GameData.session.PlayerShipLayoutCustomization[rooms[roomNumber].location] = settings;
			ShipViewTracking.Instance.OnChangeRoom(roomNumber, oldRoomType, oldCannonSetup, oldVoodooSetup, settings);
			GameData.session.OnChangeRoom();
		}

		// Creates all the rooms and should be called only once: on Ship startup.
		public void Create(ShipLayout layout, Transform anchor) {
			// The ceiling starts at current health. The end of Create raises it for rooms that
			// load already broken.
			ShipViewGameLogic.PlayerHealthRegenerationCeiling = ShipViewGameLogic.PlayerHealth;

			visualRoomsParent.position = anchor.position;

			// A single customization GUI is shared by every cog button. It starts hidden and is
			// shown next to whichever button is selected.
			var customiseGui = GameObject.Instantiate(prefabs.customizeRoomGui);
			customizationGuiComponent = customiseGui.GetComponent<GuiManagementView>();
			customiseGui.SetActive(false);

			int roomCount = layout.GetNumberOfPlayableRooms();
			rooms = new Room[roomCount];
			// Grid of 8 rows by 16 columns, matching the loops below.
			roomAtPosition = new int?[8,16];
			nodeToRoom = new int[roomCount*16];
			int roomNumber = 0;
			// The bottomLeft cell lands at local (0, 0). For example, with bottomLeft at column 2,
			// row 5, start is (-12, 13.75), and the cell at column 3, row 4 ends up at (-12 + 18,
			// 13.75 - 11) = (6, 2.75). Higher row numbers therefore sit lower on screen.
			var start = new Vector3(-roomWidth * layout.bottomLeft.column, roomHeight * layout.bottomLeft.row);
			// Rows are visited top to bottom and columns left to right. The left and upper
			// neighbours are therefore already in roomAtPosition when a room links to them.
			for (int row = 0; row < 8; row++) {
				for (int column = 0; column < 16; column++) {
					var location = new ShipLayout.Location(column, row);
					ShipLayout.RoomDefinition def;
					// A saved customization for this location replaces the layout's definition.
					if (GameData.session.PlayerShipLayoutCustomization.TryGetValue(location, out def)) {
						Debug.LogFormat("Found an overridden room at {0}: {1}", location, def);
					} else {
						def = layout.GetRoom(location);
					}
					var type = def.type;
					// None marks a cell outside the ship; an Empty room is a playable slot, as
					// GetNumberOfPlayableRooms counts it.
					if (type == RoomType.None) {
						continue;
					}

					var position = start + new Vector3(column * roomWidth, row * -roomHeight);
					// Blocking cells get a visual room but then skip everything else, including
					// roomNumber++. The next playable room therefore reuses the same number.
					var visualRoom = CreateRoom(roomNumber, def, position);

					if (type == RoomType.Blocking) {
						continue;
					}

					// The trigger collider that ShipInteraction uses for room highlighting and
					// selection. Blocking cells never reach this point.
					var collider = AddRoomCollider(roomNumber, position, def.onDeck);

					// Add the customization cog button.
					if (type != RoomType.Blocking && type != RoomType.CaptainsCabin) {
						var ship = this;
						// The loop variable roomNumber is shared across iterations, so the lambdas
						// below capture this per-room copy instead.
						int innerroomNumber = roomNumber;
						// Cannon, voodoo and empty rooms open the customization GUI; other rooms
						// get an info button that only shows a tooltip.
						var isCogButton = type == RoomType.Cannon || type == RoomType.Voodoo || type == RoomType.Empty;
						// The kind of button is fixed when it is created. A later ChangeRoom does
						// not swap it.
						var buttonPrefab = isCogButton ? prefabs.customizeRoomButton : prefabs.customizeRoomInfoButton;
						var button = GameObject.Instantiate(buttonPrefab, visualRoomsParent);
						button.transform.localPosition = position + new Vector3(0,0, -2.5f);
						GameObject icon = null;
						Vector3 iconOriginalScale = Vector3.one;
						if (isCogButton) {
							icon = Find.ChildByName(this, button, "Cog");
							iconOriginalScale = icon.transform.localScale;
							cogButtons.Add(button);
						}
						managementModeButtons.Add(button);
						// The GUI anchor is computed once, slightly in front of the button.
						var guiPos = button.transform.position + new Vector3(0, 0, -0.1f);
						var interactible = button.AddComponent <InteractiveObject>();
						interactible.selectionMode = InteractiveObject.SelectionMode.SelectWhenClicked;
						// Hover shows the room tooltip and grows the cog to 1.5 times its size.
						// Leaving resets it. Selecting opens the customization GUI, with any
						// running scale tween cancelled first.
						interactible.setSelectionState = state => {
							if (state == InteractiveObject.SelectionState.NotSelected) {
								TooltipManager.Instance.HideTooltipFor(button.transform);
								if (isCogButton) {
									LeanTween.cancel(icon);
									LeanTween.scale(icon, iconOriginalScale, 0.15f).setEaseOutSine();
								}
							}
							else if (state == InteractiveObject.SelectionState.Highlighted) {
								ShowTooltipForRoom(innerroomNumber, button.transform);
								if (isCogButton) {
									LeanTween.cancel(icon);
									LeanTween.scale(icon, iconOriginalScale * 1.5f, 0.15f).setEaseOutSine();
								}
							}
							else if (state == InteractiveObject.SelectionState.Selected) {
								TooltipManager.Instance.HideTooltipFor(button.transform);
								if (isCogButton) {
									LeanTween.cancel(icon);
									icon.transform.localScale = iconOriginalScale;
									var inventory = GameData.session.GetInventory();

									// The room type is read from ship.rooms when the button is
									// clicked, not when it was created. After a ChangeRoom, the
									// GUI therefore preselects the current cannon or voodoo type.
									Inventory.InventoryType inventoryType = new Inventory.InventoryType();
									if (ship.rooms[innerroomNumber].settings.type == RoomType.Cannon) {
										inventoryType = ship.rooms[innerroomNumber].settings.cannonType;
									}
									else if (ship.rooms[innerroomNumber].settings.type == RoomType.Voodoo) {
										inventoryType = ship.rooms[innerroomNumber].settings.voodooType;
									}


									customizationGuiComponent.Show(inventory, guiPos, (Inventory.InventoryType newType) => {
										OnChangeRoomButtonClicked(innerroomNumber, newType);
									}, inventoryType);
								}
							}
						};
						// Deselecting closes the tooltip and the shared customization GUI.
						interactible.onDeselect = () => {
							TooltipManager.Instance.HideTooltipFor(button.transform);
							customizationGuiComponent.Hide();
						};
					}

					var stationShift = new Vector3(0, 0, 0);

					// Station positions. Multiple stations can be on a single node, so we decouple it from the actual room layout.
					var stationOffsetFromRoomCenter = 1.3333334f;

					// The sixteen CreateNode calls run in this order. Each one records this
					// roomNumber in nodeToRoom.
					var room = new Room{
						visualRoom = visualRoom,
						settings = def,
						location = location,
						roomNumber = roomNumber,
						health = 1f,
						connectLeftNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(-stationOffsetFromRoomCenter, 0, 0)}),
						connectMidNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(0, 0, 0) }),
						connectRightNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(stationOffsetFromRoomCenter, 0, 0) }),

						leftStationNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(-stationOffsetFromRoomCenter, 0, 1.0f) }),
						midStationNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(-0.5f, 0, 0.5f) }),
						rightStationNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(stationOffsetFromRoomCenter, 0, 1.0f) }),

						leftFrontNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(-stationOffsetFromRoomCenter, 0, -1.0f) }),
						midFrontNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(0, 0, -1.0f) }),
						rightFrontNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(stationOffsetFromRoomCenter, 0, -1.0f) }),


						ladderNode = CreateNode(roomNumber, new NavigationGraph.Node { position = position + new Vector3(-2.3f, 0, -1.0f) }),

						// inRoomFightingStation nodes for fight stations.
						// Used a slightly shifted node since its cumbersome to add a fightstation on top of our
						// other nodes, since we don't really have stacking nodes at the moment.
						fightMid = CreateNode(roomNumber, new NavigationGraph.Node { position = position + stationShift + new Vector3(0, 0, -0.7f) }),
						fightLeft = CreateNode(roomNumber, new NavigationGraph.Node { position = position + stationShift + new Vector3(-0.6f, 0, -0.7f) }),
						fightRight = CreateNode(roomNumber, new NavigationGraph.Node { position = position + stationShift + new Vector3(0.6f, 0, -0.7f) }),

						enemyFightMid = CreateNode(roomNumber, new NavigationGraph.Node { position = position + stationShift + new Vector3(0, 0, 0.7f) }),
						enemyFightLeft = CreateNode(roomNumber, new NavigationGraph.Node { position = position + stationShift + new Vector3(-1.7f, 0, 0.0f) }),
						enemyFightRight = CreateNode(roomNumber, new NavigationGraph.Node { position = position + stationShift + new Vector3(1.7f, 0, 0.0f) }),

						stations = null,
					};

					// Longitudinal connection segments and back and forth between stations.
					AddEdge(room.connectLeftNode, room.connectMidNode);
					// Connection edges run left-mid-right. Each back and front node is reached
					// only through the connection node in its column.
					AddEdge(room.connectMidNode, room.connectRightNode);

					AddEdge(room.connectLeftNode, room.leftStationNode);
					AddEdge(room.connectMidNode, room.midStationNode);
					AddEdge(room.connectRightNode, room.rightStationNode);

					AddEdge(room.connectLeftNode, room.leftFrontNode);
					AddEdge(room.connectMidNode, room.midFrontNode);
					AddEdge(room.connectRightNode, room.rightFrontNode);

					// Connect the ladder, on both sides
					AddEdge(room.connectLeftNode, room.ladderNode);
					// The ladder node is reachable from both the left and the right connection
					// node.
					AddEdge(room.connectRightNode, room.ladderNode);

					// Connect fighting nodes.
					AddEdge(room.connectLeftNode, room.fightLeft);
					// Each of the three connection nodes links to all six fight nodes, so a crew
					// member can reach any fight spot from any column.
					AddEdge(room.connectLeftNode, room.fightMid);
					AddEdge(room.connectLeftNode, room.fightRight);
					AddEdge(room.connectLeftNode, room.enemyFightLeft);
					AddEdge(room.connectLeftNode, room.enemyFightMid);
					AddEdge(room.connectLeftNode, room.enemyFightRight);

					AddEdge(room.connectMidNode, room.fightLeft);
					AddEdge(room.connectMidNode, room.fightMid);
					AddEdge(room.connectMidNode, room.fightRight);
					AddEdge(room.connectMidNode, room.enemyFightLeft);
					AddEdge(room.connectMidNode, room.enemyFightMid);
					AddEdge(room.connectMidNode, room.enemyFightRight);

					AddEdge(room.connectRightNode, room.fightLeft);
					AddEdge(room.connectRightNode, room.fightMid);
					AddEdge(room.connectRightNode, room.fightRight);
					AddEdge(room.connectRightNode, room.enemyFightLeft);
					AddEdge(room.connectRightNode, room.enemyFightMid);
					AddEdge(room.connectRightNode, room.enemyFightRight);


					// Horizontal connection between neighbouring rooms.
					var leftNeighbour = GetRoom(column - 1, row);
					// Rooms on the same row connect right node to left node. Blocking cells are
					// never stored, so their lookup returns null.
					if (leftNeighbour != null) {
						if(leftNeighbour.Value.settings.type != RoomType.Blocking)
						{
							AddEdge(leftNeighbour.Value.connectRightNode, room.connectLeftNode);
						}
					}

					// Vertical connection to the room above and below.
					var upNeighbour = GetRoom(column, row - 1);
					// Only a room whose definition has a ladder links to the room directly above.
					// Both directions of that edge call StartClimbing when entered.
					if (def.hasLadder && upNeighbour != null) {
						AddEdge(upNeighbour.Value.ladderNode, room.ladderNode, StartClimbing, StartClimbing);
					}

					// The necessary stations for each kind of room.
					var stations = new List<Station>();
					// The list is attached before CreateStationsForRoom, which fills it through
					// the struct copy.
					room.stations = stations;
					CreateStationsForRoom(room);
					
					// Save information about the room.
					rooms[roomNumber] = room;
					// Recorded before the next iterations, which look this room up as their left
					// or upper neighbour.
					roomAtPosition[row, column] = roomNumber;
					// Done after the room is stored, so stations that look up their room during
					// Init find it.
					InitializeStations(stations);

					roomNumber++;
				}
			}

			// Buttons start hidden outside management mode. The subscription below keeps them in
			// sync from then on.
			if (!ShipViewMode.IsInManagement()) {
				SetCustomizeRoomButtonVisibility(false);
			}
			ShipViewMode.OnShipViewModeChanged += OnShipViewModeChanged;


			// Destroy broken rooms
			var brokenRooms = new List<int>();
			// Saved broken rooms are broken again without charging player health.
			GameData.session.GetBrokenRooms(brokenRooms);
			for(int i=0; i < brokenRooms.Count; i++) {
				CannonballDestroyRoom(brokenRooms[i], false);
			}
			// The ceiling is raised by one roomBreaksDamage per saved broken room. RepairRoom adds
			// back exactly that amount to PlayerHealth when each of these rooms is fully repaired,
			// even though loading them took no health.
			ShipViewGameLogic.PlayerHealthRegenerationCeiling += brokenRooms.Count * settings.roomBreaksDamage;
		}

		/// <summary>
		/// Builds the tooltip key from enum names. Cannon rooms use their cannon type, voodoo rooms
		/// their voodoo type, and all others their room type.
		/// </summary>
		void ShowTooltipForRoom(int roomIndex, Transform anchor) {
			var path = "ShipView/Tooltip/";
			var roomType = rooms[roomIndex].settings.type;
			if(roomType == RoomType.Cannon) {
				path += "Cannon/" + rooms[roomIndex].settings.cannonType.ToString();
			} else if(roomType == RoomType.Voodoo) {
				path += "Voodoo/" + rooms[roomIndex].settings.voodooType.ToString();
			} else {
				path += "Room/" + roomType.ToString();
			}
			TooltipManager.Instance.ShowTooltipFor(anchor, path);
		}

		void OnShipViewModeChanged(ShipViewMode.Mode mode) {
			SetCustomizeRoomButtonVisibility(ShipViewMode.IsInManagement());
		}

		/// <summary>
		/// BoxCollider's default unit size is scaled by the transform to 6 x 2.75 x 4.1. The centre
		/// offset of 0.5 in local space becomes 1.375 units up, so the box spans from the room's
		/// floor to its top.
		/// </summary>
		GameObject AddRoomCollider(int roomNumber, Vector3 position, bool onDeck) {
			var collider = new GameObject("Collider_" + roomNumber);
			var transform = collider.transform;
			transform.SetParent(visualRoomsParent);
			transform.localPosition = position;
			transform.localScale = new Vector3(roomWidth, roomHeight, roomDepth);
			var boxCollider = collider.AddComponent<BoxCollider>();
			boxCollider.center = Vector3.up * 0.5f;
			boxCollider.isTrigger = true;
			collider.isStatic = true;
			// The tag separates deck rooms from hull rooms.
			collider.layer = LayerMask.NameToLayer("ShipRoom");
			if (onDeck) {
				collider.tag = "Deck";
			} else {
				collider.tag = "Hull";
			}
			// Lets code that hits this collider read back the room index.
			collider.AddComponent<RoomNumber>().roomNumber = roomNumber;

			var interactible = collider.AddComponent <InteractiveObject>();
			interactible.setSelectionState = (state) => {
				ShipInteraction.Instance.SetRoomSelection(roomNumber, state);
			};
			interactible.onSelect = () => {
				ShipInteraction.Instance.SelectRoom(roomNumber);
			};

			return collider;
		}

		/// <summary>
		/// Stations are initialised and marked Initialized before they join the per-type lists.
		/// </summary>
		void InitializeStations(List<Station> stations) {
			for (int i=0, c=stations.Count; i<c; i++) {
				var station = stations[i];
				station.Init();
				station.lifeCycleState = Station.LifecycleState.Initialized;
				// The list for every StationType exists from Awake, so indexing here never misses.
				stationsPerType[station.type].Add(station);
			}
		}

		/// <summary>
		/// Wraps RoomRepository's room with its name, a fire component and a repair meter. The fire
		/// gets this room's index and the crew, and FireStations and GetPriorityForStation read it
		/// through visualRoom.fire.
		/// </summary>
		VisualRoom CreateRoom(int roomIndex, ShipLayout.RoomDefinition roomDefinition, Vector3 position) {
			var visualRoom = RoomRepository.Instance.CreateRoom(roomDefinition, visualRoomsParent, position);
			var go = visualRoom.gameObject;
			go.isStatic = true;
			go.name = "Room" + roomIndex;

			// Add Fire node to every room
			var fireNode = new GameObject("Fire");
			fireNode.transform.localPosition = Vector3.zero;
			// With worldPositionStays false, the zero local position is kept relative to the room,
			// so the fire sits at the room's origin.
			fireNode.transform.SetParent(visualRoom.transform, false);

			var fire = fireNode.AddComponent<VisualFire>();
			fire.ship = this;
			fire.crew = crew;
			fire.roomIndex = roomIndex;
			visualRoom.fire = fire;

			// Display repair progress on room model
			var repairMeterGO = Instantiate(prefabs.guiRepairProgress, visualRoom.transform);

			// Stored on the visual room, so RepairRoom can push progress to it.
			repairMeterGO.name = "RepairProgressMeter";
			visualRoom.repairMeter = Find.ComponentOnGameObject<RepairMeter>(this, repairMeterGO);

			return visualRoom;
		}

		/// <summary>
		/// The Room is passed by value, but its stations list is shared, so every Add lands in the
		/// caller's list. Idle, repair and fire stations stack three per front node, and every room
		/// gets six fight stations and one wake-up station.
		/// </summary>
		void CreateStationsForRoom(Room room) {
			var roomTransform = room.visualRoom.transform;
			var def = room.settings;

			var stations = room.stations;

			// All rooms have the basic stations
			stations.Add(new IdleStation { type = StationType.Idle, nodeNumber = room.leftFrontNode });
			stations.Add(new IdleStation { type = StationType.Idle, nodeNumber = room.midFrontNode });
			stations.Add(new IdleStation { type = StationType.Idle, nodeNumber = room.rightFrontNode });

			// A repair station is always present. GetPriorityForStation gives it weight only while
			// the room isDestroyed.
			stations.Add(new RepairStation {
				type = StationType.Repair,
				nodeNumber = room.leftFrontNode, autoTurnToMiddleWhenWorking = true
			});
			stations.Add(new RepairStation {
				type = StationType.Repair,
				nodeNumber = room.midFrontNode, autoTurnToMiddleWhenWorking = true
			});
			stations.Add(new RepairStation {
				type = StationType.Repair,
				nodeNumber = room.rightFrontNode, autoTurnToMiddleWhenWorking = true
			});

			// All three fire stations point to the room's single fire, so any of them can fight
			// it.
			var fire = room.visualRoom.fire;
			stations.Add(new FireStation {
				type = StationType.Fire,
				fire = fire, nodeNumber = room.leftFrontNode, autoTurnToMiddleWhenWorking = true
			});
			stations.Add(new FireStation {
				type = StationType.Fire,
				fire = fire, nodeNumber = room.midFrontNode, autoTurnToMiddleWhenWorking = true
			});
			stations.Add(new FireStation {
				type = StationType.Fire,
				fire = fire, nodeNumber = room.rightFrontNode, autoTurnToMiddleWhenWorking = true
			});

			// Fighting stations for player and enemy against each other.
			stations.Add(new FightStation { type = StationType.Fight, isPlayerFightStation = true, nodeNumber = room.fightLeft, autoTurnToMiddleWhenWorking = true, ship = this});
			// Player and enemy fight stations use separate nodes. The isPlayerFightStation flag
			// tells the two sides apart.
			stations.Add(new FightStation { type = StationType.Fight, isPlayerFightStation = true, nodeNumber = room.fightMid, autoTurnToMiddleWhenWorking = true, ship = this});
			stations.Add(new FightStation { type = StationType.Fight, isPlayerFightStation = true, nodeNumber = room.fightRight, autoTurnToMiddleWhenWorking = true, ship = this});

			stations.Add(new FightStation { type = StationType.Fight, isPlayerFightStation = false, nodeNumber = room.enemyFightLeft, autoTurnToMiddleWhenWorking = true, ship = this});
			stations.Add(new FightStation { type = StationType.Fight, isPlayerFightStation = false, nodeNumber = room.enemyFightMid, autoTurnToMiddleWhenWorking = true, ship = this});
			stations.Add(new FightStation { type = StationType.Fight, isPlayerFightStation = false, nodeNumber = room.enemyFightRight, autoTurnToMiddleWhenWorking = true, ship = this});

			// Special movable stations for all rooms.
			stations.Add(new WakeUpPassedOutMemberStation { type = StationType.WakeUpStunnedMember, nodeNumber = room.connectMidNode });

			AddStationsForRoomDefinition(room, roomTransform, def, stations);
		}

		/// <summary>
		/// Adds the stations that depend on the room definition: the intruder flags, plus one
		/// branch per room type. Room types with no branch get only the common stations.
		/// </summary>
		private void AddStationsForRoomDefinition(Room room, Transform roomTransform,
                                                  ShipLayout.RoomDefinition def, List<Station> list) {
			// Intruders enter at the middle back node and can flee from any of the three back
			// nodes.
			if (def.intruderEntry) {
				list.Add(new IntruderEnterStation { type = StationType.IntruderEnter, nodeNumber = room.midStationNode });
			}
			if (def.intruderExit) {
				list.Add(new IntruderFleeStation { type = StationType.IntruderExit, nodeNumber = room.midStationNode, crew = this.crew});
				list.Add(new IntruderFleeStation { type = StationType.IntruderExit, nodeNumber = room.leftStationNode, crew = this.crew});
				list.Add(new IntruderFleeStation { type = StationType.IntruderExit, nodeNumber = room.rightStationNode, crew = this.crew});
			}

			if (def.type == RoomType.Cannon) {
				var nodes = new int[] {
					room.leftStationNode, room.midStationNode, room.rightStationNode,
				};
				var positions = new Vector3[] {
					new Vector3(-2.0f, 0, 1.35f), new Vector3(0, 0, 1.35f), new Vector3(2.0f, 0, 1.35f),
				};

				// The cannon type's name is split on '_'. Part i goes to back node i and position
				// i (left, mid, right), and parts equal to "E" leave that slot empty. For example,
				// a type named like A_E_B gets cannons in the left and right slots only.
				var cannonTypeString = def.cannonType.ToString();
				var cannons = cannonTypeString.Split(new char[]{'_'});
				for (var i = 0; i < cannons.Length; i++) {
					if (cannons[i].Equals("E")) {
						continue;
					}

					var definition = ShipViewResourceManager.LoadCannonDefinition(cannons[i]).GetComponent<CannonDefinition>();
					var visualCannon = definition.cannonPrefab;

					// Make sure there is adequet nummber of
					// available cannnonballs in object pool.
					objectPool.CreatePoolForObject(definition.cannonballPrefab, -1, -1, -1);
					// Each cannon ensures a pool for its cannonball. Mortar, Shotgun and
					// MachineGun types also size pools for their extra effects or shots from
					// ShipViewSettings.
					if (definition.GetCannonType() == "Mortar") {
						objectPool.CreatePoolForObject(prefabs.mortarFireParticle, settings.mortarNumberOfFireParticles, -1, -1);
						objectPool.CreatePoolForObject(prefabs.mortarClusterGlowFX, -1, -1, -1);
					}
					else if (definition.GetCannonType() == "Shotgun") {
						objectPool.CreatePoolForObject(prefabs.shotgunExplosion, settings.shotgunNumberOfExplosionsOnCriticalHit, -1, -1);
					}
					else if (definition.GetCannonType() == "MachineGun") {
						objectPool.CreatePoolForObject(definition.cannonballPrefab, settings.machineGunNumOfCannonballs, -1, -1);
					}

					// indexInRoom records which of the three slots this cannon occupies.
					var cannonStation = new CannonStation {
						type = StationType.Cannon, nodeNumber = nodes[i], ship = this, indexInRoom = i,
						visualStation = InstantiateInLocalCoords(visualCannon, roomTransform, positions[i]),
					};
					var visualCannonComp = cannonStation.visualStation.GetComponent<VisualCannon>();
					visualCannonComp.ship = this;
					visualCannonComp.cannonSettings = definition;
					list.Add(cannonStation);
				}
			}
			else if (def.type == RoomType.Medbay) {
				// Medbay, cargo and cabin rooms each put one station on every back node.
				list.Add(new MedbayStation {type = StationType.Medbay, nodeNumber = room.leftStationNode, autoTurnToMiddleWhenWorking = true});
				list.Add(new MedbayStation {type = StationType.Medbay, nodeNumber = room.midStationNode, autoTurnToMiddleWhenWorking = true});
				list.Add(new MedbayStation {type = StationType.Medbay, nodeNumber = room.rightStationNode, autoTurnToMiddleWhenWorking = true});
			}
			else if (def.type == RoomType.CargoAmmo || def.type == RoomType.CargoFood || def.type == RoomType.CargoGold) {
				// The room type picks the cargo kind; any type other than ammo or food falls
				// through to gold.
				var cargoType = def.type == RoomType.CargoAmmo ? Inventory.CargoType.Ammo :
					def.type == RoomType.CargoFood ? Inventory.CargoType.Food :
					Inventory.CargoType.Gold;

				// One display object is shared by all three cargo stations.
				GameObject displayStation = InstantiateInLocalCoords(prefabs.stationCargoDisplay, roomTransform, new Vector3(-2.0f, 0.6f, -2.1f));
				list.Add(new CargoHold {type = StationType.CargoHold, nodeNumber = room.leftStationNode, cargoType = cargoType, visualStation = displayStation});
				list.Add(new CargoHold {type = StationType.CargoHold, nodeNumber = room.midStationNode, cargoType = cargoType, visualStation = displayStation});
				list.Add(new CargoHold {type = StationType.CargoHold, nodeNumber = room.rightStationNode, cargoType = cargoType, visualStation = displayStation});
			}
			else if (def.type == RoomType.CaptainsCabin) {
				list.Add(new CaptainsCabin {type = StationType.CaptainsCabin, nodeNumber = room.leftStationNode});
				list.Add(new CaptainsCabin {type = StationType.CaptainsCabin, nodeNumber = room.midStationNode});
				list.Add(new CaptainsCabin {type = StationType.CaptainsCabin, nodeNumber = room.rightStationNode});
			}
			else if (def.type == RoomType.Voodoo) {
				// Voodoo stations are added only when a type is set. The prefab is found by the
				// name "Voodoo" plus the enum name, and only the first match is used.
				if (def.voodooType != Inventory.VoodooType.Invalid) {
					// This local hides the prefabs field inside this block.
					var prefabs = this.prefabs.voodooPrefabs;
					for (var i = 0; i < prefabs.Length; i++) {
						var prefab = prefabs[i];
						if (prefab.name.Equals("Voodoo" + def.voodooType)) {
							// Create and attach a voodoo station for every Voodoo tile in the floorplan.
							var voodooStation = new VoodooStation {
								type = StationType.VoodooStation,
								nodeNumber = room.midFrontNode,
								visualStation = InstantiateInLocalCoords(prefab, roomTransform, new Vector3(0, 0, -1.35f)),
								// Hide the dynamic UI text popup.
								uiStation = null,
								inRoomNumber = room.roomNumber
							};
							// Assign this script some dependencies.
							var visualVoodoo = voodooStation.visualStation.GetComponent<VisualVoodoo>();
							visualVoodoo.crew = this.crew;
							visualVoodoo.ship = this;
							visualVoodoo.spell.spellType = def.voodooType;
							list.Add(voodooStation);

							// Keeps a reference to the sea-monster voodoo for outside use. The
							// last such room built wins.
							if(visualVoodoo.spell.spellType == Inventory.VoodooType.SpawnSeaMonster) {
								this.debugSeaMonsterVisualVoodoo = visualVoodoo;
							}
							// Done once we found the right prefab.
							break;
						}
					}

        // Object pool for PlayerShipShield
        if(def.voodooType == Inventory.VoodooType.PlayerShipShield)
        {
          // The shield's explosion pool is created whenever this voodoo type is set, even if no
          // prefab matched.
          objectPool.CreatePoolForObject(ShipViewPrefabs.Instance.explosionOnShield, -1, -1, -1);
        }
				}
			}
			else if (def.type == RoomType.ShipsWheel) {
				// The ship's wheel gets one station on the right back node, with its visual
				// component created and initialised here.
				GameObject visualShipWheel = InstantiateInLocalCoords(prefabs.stationShipsWheel, roomTransform, new Vector3(2.5f, 0, 1));
				VisualShipsWheel shipWheel = visualShipWheel.AddComponent<VisualShipsWheel>();
				shipWheel.Init();
				list.Add(new ShipsWheelStation {type = StationType.ShipsWheel, nodeNumber = room.rightStationNode, visualWheel = shipWheel});
			}
		}

		/// <summary>
		/// The instance is parented first and then given the local position, so localPos is
		/// relative to the parent.
		/// </summary>
		GameObject InstantiateInLocalCoords(GameObject prefab, Transform parent, Vector3 localPos) {
            var go = GameObject.Instantiate(prefab, parent);
            go.transform.localPosition = localPos;
            return go;
        }

		/// <summary>
		/// Health stays within 0 to 1. For example, at health 0.4, two hits of 0.25 leave 0.15 and
		/// then Clamp01(-0.1) = 0, so the second hit breaks the room.
		/// </summary>
		public void ApplyDamageToRoom(int roomNumber, float amount) {
			var room = rooms[roomNumber];
			room.health = Mathf.Clamp01(room.health - amount);
			rooms[roomNumber] = room;
			// Exact zero is what Clamp01 gives whenever the damage reaches or passes the current
			// health. A room that is still broken, even if partly repaired, costs the player
			// health only once.
			if(room.health == 0 && !room.isDestroyed) {
				rooms[roomNumber].isDestroyed = true;

				ShipViewGameLogic.PlayerHealth -= settings.roomBreaksDamage;

				var variation = room.settings.onDeck ? VisualRoom.RoomVariationTypes.DeckDestroyed : VisualRoom.RoomVariationTypes.Destroyed;
				rooms[roomNumber].visualRoom.ShowRoomVariation(variation);

				var stations = rooms[roomNumber].stations;
				for (var i = 0; i < stations.Count; i++) {
					stations[i].SetAsDestroyed(true);
				}

				ShipViewTracking.Instance.OnRoomBroken();
			}
		}

		/// <summary>
		/// Breaks a room at once, whatever its health. A room already at zero health is skipped
		/// completely, even when shouldTakeDamage is true. Create passes false for saved broken
		/// rooms so that loading takes no health.
		/// </summary>
		public void CannonballDestroyRoom(int roomNumber, bool shouldTakeDamage = true) {
			// Only rooms with health left are broken, and a room still broken but partly repaired
			// is not charged again, so one break costs player health only once.
			if(rooms[roomNumber].health > 0) {
				if (shouldTakeDamage && !rooms[roomNumber].isDestroyed) {
					ShipViewGameLogic.PlayerHealth -= settings.roomBreaksDamage;
				}
				// Health is set to zero, so RepairRoom must bring it back to 1.0 before the room
				// counts as fixed again.
				rooms[roomNumber].health = 0;
				rooms[roomNumber].isDestroyed = true;

				var onDeck = rooms[roomNumber].settings.onDeck;
				var variation = onDeck ? VisualRoom.RoomVariationTypes.DeckDestroyed : VisualRoom.RoomVariationTypes.Destroyed;
				rooms[roomNumber].visualRoom.ShowRoomVariation(variation);

				var stations = rooms[roomNumber].stations;
				for (var i = 0; i < stations.Count; i++) {
					stations[i].SetAsDestroyed(true);
				}

				ShipViewTracking.Instance.OnRoomBroken();
			}
		}

		/// <summary>
		/// Health is clamped at 1. For example, a broken room at 0.8 repaired by 0.3 reaches
		/// exactly 1.0 and is restored. A room that was damaged but never broken only has its meter
		/// updated.
		/// </summary>
		public void RepairRoom(int roomNumber, float amount) {
			var currentHealth = Mathf.Clamp01(rooms[roomNumber].health + amount);
			var roomObject = rooms[roomNumber].visualRoom.gameObject;

			rooms[roomNumber].health = currentHealth;
			rooms[roomNumber].visualRoom.repairMeter.SetProgress(currentHealth);

			// A broken room is restored only on the step that reaches full health, which gives back
			// the player health taken when it broke. Other repairs only move the meter.
			if (rooms[roomNumber].isDestroyed && currentHealth == 1.0f) {
				var variation = rooms[roomNumber].settings.onDeck ? VisualRoom.RoomVariationTypes.Deck : VisualRoom.RoomVariationTypes.Normal;
				rooms[roomNumber].visualRoom.ShowRoomVariation(variation);
				rooms[roomNumber].isDestroyed = false;
				var stations = rooms[roomNumber].stations;
				for(int i=0; i<stations.Count; i++) {
					stations[i].SetAsDestroyed(false);
				}

				ShipViewGameLogic.PlayerHealth += settings.roomBreaksDamage;

				ShipViewTracking.Instance.OnRoomRepaired();
			}
		}

		/// <summary>
		/// Registers the node in the graph and records which room owns it, so GetRoomContainingNode
		/// can map stations back to rooms.
		/// </summary>
		int CreateNode(int roomNumber, NavigationGraph.Node node) {
			var id = graph.AddNode(node);
			nodeToRoom[id] = roomNumber;
			return id;
		}

		/// <summary>
		/// Adds two directed edges with the same straight-line cost; connect left to mid, for
		/// example, costs about 1.333. callbackAtoB fires when entering the A to B edge, and
		/// callbackBtoA when entering the reverse edge.
		/// </summary>
		void AddEdge(int nodeA, int nodeB, NavigationGraph.EdgeCallback callbackAtoB = null, NavigationGraph.EdgeCallback callbackBtoA = null) {
			var a = graph.GetNode(nodeA);
			var b = graph.GetNode(nodeB);

			var cost = Vector3.Distance(a.position, b.position);
			graph.AddEdge(nodeA, nodeB, new NavigationGraph.Edge { cost = cost, callbackOnEnter = callbackAtoB});
			graph.AddEdge(nodeB, nodeA, new NavigationGraph.Edge { cost = cost, callbackOnEnter = callbackBtoA});
		}

		void StartClimbing(NavigationAgent agent, NavigationGraph.Edge edge) {
			agent.StartClimbing();
		}

		/// <summary>
		/// Returns a copy of the room, or null when the cell is off the grid or has no stored room.
		/// Changes to the copy do not reach rooms.
		/// </summary>
		public Room? GetRoom(int column, int row) {
			if (row < 0 || row >= roomAtPosition.GetLength(0) || column < 0 || column >= roomAtPosition.GetLength(1)) {
				return null;
			}
			var roomNumber = roomAtPosition[row, column];
			if (roomNumber.HasValue) {
				return rooms[roomNumber.Value];
			}
			return null;
		}

		public int GetRoomContainingNode(int node) {
			return nodeToRoom[node];
		}

		/// <summary>
		/// Returns the indices of every room whose current type matches, in room order.
		/// </summary>
		public List<int> GetRoomWithStationsTypes(RoomType roomType) {
			var roomNumbers = new List<int>(rooms.Length);
			for (int i = 0; i < rooms.Length; i++) {
				if (rooms[i].settings.type == roomType) {
					roomNumbers.Add(i);
				}
			}
			return roomNumbers;
		}

		/// <summary>
		/// Returns the live internal list, not a copy. Adding to or removing from it changes the
		/// ship's registry.
		/// </summary>
		public List<Station> GetStationsOfType(StationType stationType) {
			return stationsPerType[stationType];
		}

		/// <summary>
		/// Throws when the type has no stations. Unity's integer Random.Range excludes its upper
		/// bound, so the index is always valid.
		/// </summary>
		public Station GetRandomStationOfType(StationType stationType) {
			var stations = GetStationsOfType(stationType);
			if (stations.Count == 0) {
				throw new Exception("No station of type " + stationType + " was foud in ship layout!");
			}
			var index = UnityEngine.Random.Range(0, stations.Count);
			return stations[index];
		}

		/// Gets room indexes that are destroyed.
		public List<int> GetBrokenRooms() {
			var results = new List<int>();
			for(int i=0; i<rooms.Length; i++) {
				if(rooms[i].isDestroyed) {
					results.Add(i);
				}
			}
			return results;
		}

		/// <summary>
		/// Scores each unassigned station in the room as priority × 10000 minus its squared
		/// distance from the start node, and returns the best one. For example, a repair station
		/// (priority 1000) about 1.67 units away scores about 10,000,000 - 2.78.
		/// </summary>
		public Station GetBestStation(int room, int startingAtNode, Station minimum, CrewMember m, WorkAssignments assignments) {
			var stations = rooms[room].stations;

			// We want to calculate a onedimensional value for how close a station is to the climbing destination, and how needed it is.
			// For that, we assume that 10000.0f is a sufficient factor for the priority, as we don't have values that large.
			// (100.0f was not sufficiently large for firestation node distance, for example.)
			var climbingPosition = graph.GetNode(startingAtNode).position;

			Station bestFit = null;
			float bestFitValue = float.NegativeInfinity;
			// The minimum's score has no distance term. A candidate with the same priority can
			// therefore at best tie with it, since squared distance is never negative.
			if (minimum != null) {
				// 10000.0f not motivated by anything... Should just be greater than the station-node-distance in Station.cs
				bestFitValue = GetPriorityForStation(minimum, m) * 10000.0f;
			}

			for (int i=0, c=stations.Count; i<c; i++) {
				var station = stations[i];
				// Stations already held under the given assignments are never offered again.
				if (assignments.IsAssigned(station)) {
					continue;
				}

				var stationPos = graph.GetNode(station.nodeNumber).position;
				float matchValue = GetPriorityForStation(station, m) * 10000.0f - Vector3.SqrMagnitude(climbingPosition - stationPos);
				BestMatch.UpdateIfGreater(ref bestFit, ref bestFitValue, station, matchValue);
			}

			return bestFit;
		}

		/// <summary>
		/// Every room gets one wake-up station from CreateStationsForRoom. The null and error path
		/// applies only if its list lacks one.
		/// </summary>
		public WakeUpPassedOutMemberStation GetWakeUpSationInRoom(int roomIndex) {
			var stations = rooms[roomIndex].stations;
			for (int i = 0; i < stations.Count; i++) {
				if (stations[i].type == StationType.WakeUpStunnedMember) {
					var wakeUpStation = stations[i] as WakeUpPassedOutMemberStation;
					if (wakeUpStation != null) {
						return wakeUpStation;
					}
				}
			}
			Debug.LogError("Could not find wake up station in room " + roomIndex);
			return null;
		}

		public GameObject GetCogButton(int index) {
			return cogButtons[index];
		}

		/// The higher the priority, the more this crew member should fight for a station.
		/// The logic here is handling the logic of which crewmember are prioritized in the room stations.
		/// So if an intruder is alive, idle stations valued very high.
		/// If someone is dying, wake him up is valued very high.
		public int GetPriorityForStation(Station station, CrewMember member) {
			// The scores are: fight 100000, fire 10000 while burning, wake-up 9000, repair 1000
			// while the room is destroyed, other types 100, idle 10. Intruders score zero on fire,
			// repair and idle stations.
			if (station.type == StationType.Fight) {
				return member.shouldManFightingStation && station.MemberCanWorkAtStation(member) ? 100000 : 0;
			}

			// Uses nodeToRoom to find the station's room, so a station's nodeNumber must be a node
			// created through CreateNode.
			var roomNumber = GetRoomContainingNode(station.nodeNumber);
			var room = rooms[roomNumber];
			switch (station.type) {
				// Middle priority for repairs, etc.
				case StationType.Fire: return member.IsIntruder ? 0 : room.visualRoom.fire.IsBurning ? 10000 : 0;
				case StationType.Repair:  return member.IsIntruder ? 0 : room.isDestroyed ? 1000 : 0;

					// Default. Lowest priority of standing in group huddle, for idle crew members.
				case StationType.Idle: return member.IsIntruder ? 0 : 10;

					// Very high priority of wakeup. People are worried that their crewmembers are dying,
					// so we don't want them to wait for the crewmember in the middle of a fight.
				case StationType.WakeUpStunnedMember: return station.MemberCanWorkAtStation(member) ? 9000 : 0;

					// Highest priority.
				default: return station.MemberCanWorkAtStation(member) ? 100 : 0;
			}
		}

		/// <summary>
		/// Picks a room uniformly from all stored rooms, whatever their state.
		/// </summary>
		public int FindTargetRoomIDForCannonball() {
			var roomIndex = UnityEngine.Random.Range(0, rooms.Length);
			return roomIndex;
		}

		public Transform GetTransformOfRoomNumber(int roomID)
		{
			return rooms[roomID].visualRoom.transform;
		}

		/// <summary>
		/// Plays the hit effects, takes player health, hurts and may knock out crew in the room,
		/// then either starts a fire or possibly breaks the room.
		/// </summary>
		public void HandleRoomHit(int roomID, Transform roomTransform, CannonDefinition cannonSettings)
		{
			// VFX
			GameObject explosion = objectPool.BorrowObjectOfType(prefabs.explosion, roomTransform);
			if (explosion == null) {
				throw new System.Exception("Could not take explosion prefab from object pool");
			}
			explosion.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
			EvbeDex.Find.ComponentOrCreate<TimeToPool>(explosion).timeToPool = 4.0f;

			// SFX
			ShipViewSounds.Instance.OnEnemyCannonHitUs(roomTransform);

			// After the tutorial, the loss is the tweak value times the enemy damage modifier
			// times the cannon's fromEnemyDamage. The regeneration ceiling drops by the same
			// amount, so the gap between the two stays the same. Before the tutorial, both drop to
			// zero and the first crew member passes out.
			if (GameData.session.HasPlayedTutorial()) {
				float damageEnemyCannon = settings.tweakMaster_enemyCannonDamage;
				damageEnemyCannon = (float)GameData.session.CalcModiferMul(damageEnemyCannon, TetraModifier.ModifierType.EnemyCannonDamageMul);

				var healthLoss = damageEnemyCannon * cannonSettings.fromEnemyDamage;
				ShipViewGameLogic.PlayerHealth -= healthLoss;
				ShipViewGameLogic.PlayerHealthRegenerationCeiling -= healthLoss;
			}
			else {
				ShipViewGameLogic.PlayerHealth = 0f;
				ShipViewGameLogic.PlayerHealthRegenerationCeiling = 0f;
				List< CrewMember > members = crew.GetAllCrew();
				if( members.Count > 0 ) {
					members[0].PassOut();
				}
			}

			// check if any crewmembers are in the room, and if they take damage
			var members2 = crew.GetMembersCurrentlyInRoom(roomID);
			// Each crew member in the room takes a random damage between the settings' bounds,
			// then rolls separately to pass out.
			for(int i=0; i<members2.Count; i++) {
                var optDamageCrew = UnityEngine.Random.Range(settings.enemyCannonMinDamageToDude, settings.enemyCannonMaxDamageToDude);
				members2[i].ApplyDamage(optDamageCrew);

				var hitSoCrewMemberPassesOut = UnityEngine.Random.value < settings.passedOutCrewMemberChance;
				if (hitSoCrewMemberPassesOut) {
					members2[i].PassOut();
				}
			}

			// This roll is always made, but it only matters when no fire starts.
			var riskOfRoomDisabled = UnityEngine.Random.value < settings.riskOfRoomDisabledOnCannonballHit;

			// override chance to cause fire event
			var chanceToCauseFire = cannonSettings.chanceToCauseFire;
			// The cannon's fire chance is adjusted by the session's fire-risk modifiers before the
			// roll.
			chanceToCauseFire = (float)GameData.session.CalcModiferMulAdd(chanceToCauseFire,
				TetraModifier.ModifierType.FireRiskMul,
				TetraModifier.ModifierType.FireRiskAdd);

			var causesRoomToBurn = UnityEngine.Random.value < chanceToCauseFire;
			// A fire takes precedence. A hit that starts a fire never also breaks the room.
			if(causesRoomToBurn) {
				StartFireInRoom(roomID);
			}
			else if (riskOfRoomDisabled) {
				CannonballDestroyRoom(roomID);
			}
		}

		public void StartFireInRoom(int roomID, float fireSeverity = -1f) {
			// Any negative severity, including the default of -1, means a random severity between
			// 0.1 and 0.5.
			fireSeverity = fireSeverity >= 0 ? fireSeverity : UnityEngine.Random.Range(0.1f, 0.5f);
			rooms[roomID].visualRoom.fire.StartFire(fireSeverity);

			ShipViewSounds.Instance.OnFireStarted(this.transform);
			ShipViewTracking.Instance.OnFireStarted();
		}

		/// <summary>
		/// Each room registers three fire stations that share one fire, so the same fire may be
		/// checked several times before true is returned.
		/// </summary>
		public bool IsShipBurning() {
			var fireStations = GetStationsOfType(StationType.Fire);
			for(int i = 0; i < fireStations.Count; i++) {
				var fire = ((FireStation)fireStations[i]).fire;
				if(fire.IsBurning) {
					return true;
				}
			}
			return false;
		}

		// Hides and reveals customization buttons.
		public void SetCustomizeRoomButtonVisibility(bool visibility) {
			// Covers both cog and info buttons. OnShipViewModeChanged calls this on every mode
			// change.
			for(int i = 0; i < managementModeButtons.Count; i++) {
				managementModeButtons[i].SetActive(visibility);
			}
		}
	}
}
