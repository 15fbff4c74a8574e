/*
 * Spawns, drives and removes every character aboard the player's ship: the player's crew and
 * boarding intruders. Crew members are built from session data and the crew table, intruders from
 * prefabs, and each goes into members or intruders plus the shared allCrew list that Update walks
 * every frame. Update hands one MemberThink call at a time to allCrew in turn, which picks rooms,
 * stations and path goals, then moves, turns and animates everyone. Dead characters then pass
 * through two stages: markForDying into dying for a short death animation, then markedForDelete,
 * where their GameObjects are destroyed and loss conditions are checked. Surviving, non-summoned
 * crew are written back to the session when a crew member is removed and when the component is
 * destroyed.
 */
namespace shipview {
    using EvbeDex;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Crew : MonoBehaviour {
        private GameObject intruderObject;
        private GameObject intruderSkeletonObject;
        private Transform crewHolder;
        private ShipViewSettings settings;
        private Ship ship;
        /// <summary>
        /// Counter handed out by SpawnCrewMember and post-incremented, so crew spawned here get 0,
        /// 1, 2 and so on; SpawnIntruder never takes from it.
        /// </summary>
        private int crewMemberId;
        /// <summary>
        /// Think calls per character per second: Update spaces thinks 1 / (count * thinkRate)
        /// seconds apart, so with 5 characters one thinks every 0.1 s and each gets a turn every
        /// 0.5 s.
        /// </summary>
        private const float thinkRate = 2f;
        /// <summary>
        /// Index into allCrew of the next thinker; it is wrapped to 0 whenever removals leave it
        /// past the end of the list.
        /// </summary>
        private int nextMemberToThink;
        /// <summary>
        /// Advanced by one interval per think rather than reset from Time.time, and at most one
        /// character thinks per frame.
        /// </summary>
        private float nextMemberThinkTime;
        /// <summary>
        /// Upper bound on the work passed to NavigationAgent.Think on each path request.
        /// </summary>
        private const int numberOfPathFindingSteps = 60;
        /// <summary>
        /// Cached target shared by every berserker; GetBerserkerTargetCrewMember returns it until
        /// nextChangeBerserkerTargetTime passes or it dies.
        /// </summary>
        private CrewMember lastBerserkerTarget;
        private float nextChangeBerserkerTargetTime;
        /// <summary>
        /// Player crew only, filled by SpawnCrewMember; loss checks and saving read this list.
        /// </summary>
        private List<CrewMember> members = new List<CrewMember>();
        /// <summary>
        /// Intruders stay in this list after they die and are destroyed; it is emptied only once
        /// every entry has no health and no death countdown left.
        /// </summary>
        private List<CrewMember> intruders = new List<CrewMember>();
        /// <summary>
        /// Union of living members and intruders; Update moves and animates exactly these
        /// characters, so anything removed from it stops being simulated.
        /// </summary>
        private List<CrewMember> allCrew = new List<CrewMember>();
        /// <summary>
        /// Characters playing their death animation; they are already out of allCrew, and each
        /// keeps its deathCountdown until removal.
        /// </summary>
        private List<CrewMember> dying = new List<CrewMember>();
        /// <summary>
        /// Queue filled while Update walks allCrew and drained after that loop, so allCrew is never
        /// changed during the iteration. It can hold the same character twice.
        /// </summary>
        private List<CrewMember> markForDying = new List<CrewMember>();
        /// <summary>
        /// Characters whose GameObjects are destroyed at the end of Update's removal stage, either
        /// after the death countdown or straight from MarkForRemoval.
        /// </summary>
        private List<CrewMember> markedForDelete = new List<CrewMember>();
        private WorkAssignments crewAssignments = new WorkAssignments();
        private WorkAssignments intruderAssignments = new WorkAssignments();
        /// <summary>
        /// Starts at -1 so the first target search can never match an earlier room and always picks
        /// a fresh target.
        /// </summary>
        private int lastBerserkerTargetRoom = -1;

        /// <summary>
        /// Caches the settings, the Ship, the crew holder under the player ship and the two
        /// intruder prefabs. Every spawned character is parented to crewHolder, so graph node
        /// positions are used directly as local positions.
        /// </summary>
        private void Awake() {
            this.settings = ShipViewSettings.Instance;
            this.ship = Find.ComponentOnGameObject<Ship>(this);
            GameObject playerShip = ShipViewGameObjects.Instance.PlayerShip;
            this.crewHolder = Find.ChildByName(this, playerShip, "CrewHolder").transform;
            ShipViewPrefabs prefabs = ShipViewPrefabs.Instance;
            this.intruderObject = prefabs.intruder;
            this.intruderSkeletonObject = prefabs.intruderSkeleton;
        }

        /// <summary>
        /// Saves surviving crew to the session when this component goes away, so their rooms,
        /// nodes, health and sickness carry over.
        /// </summary>
        private void OnDestroy() {
            this.StoreCrewMemberData();
        }

        /// <summary>
        /// Linear search of the crew table by ID; an unknown templateID throws, which aborts
        /// SpawnCrewMember for that entry.
        /// </summary>
        private GameParameters.CrewTable.CrewTableEntry GetCrewTableEntryFromName(string type) {
            for (int i = 0; i < GameParameters.CrewTable.crew.Length; i++) {
                if (GameParameters.CrewTable.crew[i].ID == type) {
                    return GameParameters.CrewTable.crew[i];
                }
            }
            throw new Exception("Could not get crew table entry with type " + type);
        }

        public void SpawnCrew() {
            List<CrewMemberData> crewData = GameData.session.CrewMemberData;
            // Before the tutorial has been played, a battle spawns only the first stored entry.
            // For example, 4 stored entries with no tutorial played, in battle, give one spawned
            // member, entry 0, who is also the captain.
            int count = (!GameData.session.HasPlayedTutorial() && ShipViewMode.IsInBattle()) ? 1 : crewData.Count;
            for (int i = 0; i < count; i++) {
                // The captain is whoever sits first in the stored list; a later captain check in
                // Update ends the game when no member has this flag.
                bool isCaptain = i == 0;
                this.SpawnCrewMember(crewData[i], isCaptain, crewData[i].sickForNumNodes, false);
            }
        }

        /// <summary>
        /// Builds a crew member from stored data and the crew table entry for its templateID,
        /// places it on the ship graph, and registers it in members and allCrew. It returns the new
        /// GameObject.
        /// </summary>
        public GameObject SpawnCrewMember(CrewMemberData memberData, bool isCaptain = false, int sickForNumNodes = 0, bool isUndead = false) {
            GameParameters.CrewTable.CrewTableEntry entry = this.GetCrewTableEntryFromName(memberData.templateID);
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(ShipViewResourceManager.LoadCrewModel(entry.displayModel), this.crewHolder);
            gameObject.name = memberData.templateID + "_" + memberData.name;
            int roomNumber = memberData.assignedRoom;
            // assignedRoom of -1 means no room is stored, so random rooms are drawn until one that
            // is not Blocking comes up.
            if (roomNumber == -1) {
                do {
                    roomNumber = UnityEngine.Random.Range(0, this.ship.rooms.Length);
                } while (this.ship.rooms[roomNumber].settings.type == RoomType.Blocking);
            }
            // A missing node defaults to 0. A node outside the chosen room is replaced by that
            // room's connectMidNode; for example, stored node 12 in room 3 with assignedRoom 5
            // starts the member at room 5's connectMidNode.
            int node = memberData.node.HasValue ? memberData.node.Value : 0;
            if (this.ship.GetRoomContainingNode(node) != roomNumber) {
                node = this.ship.rooms[roomNumber].connectMidNode;
            }
            CrewMember member = Find.ComponentOrCreate<CrewMember>(gameObject);
            member.templateID = entry.ID;
            member.memberName = memberData.name;
            // The id feeds the sound calls in Update, so each crew member gets its own.
            member.crewMemberId = this.crewMemberId++;
            member.SetInitialHealth(memberData.health);
            member.FindSpeedEffect();
            member.navigationAgent = new NavigationAgent(this.ship.graph, node);
            member.assignedRoom = roomNumber;
            member.visual = Find.ComponentOrCreate<VisualCrewMember>(gameObject);
            member.isCaptain = isCaptain;
            member.sickForNumNodes = sickForNumNodes;
            member.isUndead = isUndead;
            // sicknessReduction is always 0 here, so a sick member's multiplier is exactly
            // settings.sickMultiplier. For example, a multiplier of 0.5 and a table skillFight of
            // 80 give skillFight 0.4.
            float skillMultiplier = 1f;
            if (member.IsSick()) {
                member.CreateSicknessEffect();
                float sicknessReduction = 0f;
                skillMultiplier = this.settings.sickMultiplier * (1f - sicknessReduction);
            }
            // Table skills are whole percentages, so dividing by 100 turns 80 into 0.8 before the
            // sickness multiplier applies.
            member.skillCannon = entry.skillReload / 100f * skillMultiplier;
            member.skillFight = entry.skillFight / 100f * skillMultiplier;
            member.skillRepair = entry.skillRepair / 100f * skillMultiplier;
            member.skillWalking = entry.walkSpeed / 100f * skillMultiplier;
            member.moveSpeedBase = (!member.IsIntruder ? this.settings.dudeWalkSpeed : this.settings.intruderDudeWalkSpeed) * skillMultiplier;
            member.startRunTimer = 0f;
            // Puts the visual on the start node at once; later frames take its position only from
            // the navigation agent's edge interpolation.
            member.visual.transform.localPosition = this.ship.graph.GetNode(node).position;
            // Health is written to the visual without a transition, so no damage animation plays
            // on spawn.
            member.visual.SetHealthWithoutTransition(memberData.health);
            // Selection is routed through the ShipInteraction singleton; each lambda captures this
            // member, so the handlers stay tied to it.
            InteractiveObject interactive = gameObject.AddComponent<InteractiveObject>();
            interactive.setSelectionState = new InteractiveObject.SetSelectionState(state => member.SetSelectionState(state));
            interactive.onSelect = new Action(() => SingleInstanceBehavior<ShipInteraction>.Instance.SelectCrewMember(member));
            interactive.onDeselect = new Action(() => SingleInstanceBehavior<ShipInteraction>.Instance.DeselectCrewMember(member));
            DisplayStaticTooltip tooltip = Find.ComponentOrCreate<DisplayStaticTooltip>(gameObject);
            // The tooltip key is built per template, so every member of one template shares the
            // same text.
            tooltip.stringID = "ShipView/Tooltip/" + entry.ID;
            this.members.Add(member);
            this.allCrew.Add(member);
            return gameObject;
        }

        /// <summary>
        /// Rebuilds the session's crew list from members, skipping dead ones and any with a
        /// SummonedCrewMember component. The stored node is navigationAgent.toNode, the node the
        /// member is heading for, which SpawnCrewMember reuses only if it lies in the stored room.
        /// </summary>
        public void StoreCrewMemberData() {
            List<CrewMemberData> data = new List<CrewMemberData>(this.members.Count);
            for (int i = 0; i < this.members.Count; i++) {
                SummonedCrewMember summoned = this.members[i].GetComponent<SummonedCrewMember>();
                if (this.members[i].health > 0f && summoned == null) {
                    data.Add(new CrewMemberData {
                        templateID = this.members[i].templateID,
                        name = this.members[i].memberName,
                        assignedRoom = this.members[i].assignedRoom,
                        node = this.members[i].navigationAgent.toNode,
                        health = this.members[i].health,
                        sickForNumNodes = this.members[i].sickForNumNodes
                    });
                }
            }
            // Replaces the whole stored list, so members dropped here do not come back on the next
            // spawn.
            GameData.session.SetCrewMemberData(data);
        }

        /// <summary>
        /// Counts only player crew whose assignedRoom matches, wherever they currently stand;
        /// intruders are ignored.
        /// </summary>
        public int GetAssignedNumberInRoom(int roomNumber) {
            int count = 0;
            for (int i = 0; i < this.members.Count; i++) {
                if (this.members[i].assignedRoom == roomNumber) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Stays true while dead intruders are still listed, because the list is cleared only after
        /// the last one is removed.
        /// </summary>
        public bool HasIntrudersOnBoard() {
            return this.intruders.Count > 0;
        }

        public int GetNumberOfIntrudersOnBoard() {
            return this.intruders.Count;
        }

        /// <summary>
        /// Only one boarding group at a time: spawning is allowed only once the intruders list has
        /// been cleared.
        /// </summary>
        public bool CanSpawnIntruders() {
            return this.intruders.Count == 0;
        }

        /// <summary>
        /// Drops the station from both assignment tables so neither side can keep a claim on it.
        /// </summary>
        public void OnStationRemoved(Station station) {
            this.crewAssignments.RemoveStation(station);
            this.intruderAssignments.RemoveStation(station);
        }

        /// <summary>
        /// Destroys intruder visuals and replaces the intruder list, allCrew and the intruder table
        /// with new objects. allCrew is rebuilt from members, so callers that kept a list from
        /// GetIntruders or GetAllCrew still hold the old one.
        /// </summary>
        public void DebugDestroyIntruders() {
            for (int i = 0; i < this.intruders.Count; i++) {
                UnityEngine.Object.Destroy(this.intruders[i].visual.gameObject);
            }
            this.intruders = new List<CrewMember>();
            this.allCrew = new List<CrewMember>();
            this.intruderAssignments = new WorkAssignments();
            for (int i = 0; i < this.members.Count; i++) {
                this.allCrew.Add(this.members[i]);
            }
        }

        /// <summary>
        /// Places up to three intruders on the room's mid, left and right station nodes, in that
        /// order. They share room and type but get no id, template, skills, selection or tooltip.
        /// Initial health is tweakMaster_intruderHealth times a random value between
        /// intrudersInitialHealthMin and intrudersInitialHealthMax.
        /// </summary>
        public void SpawnIntruder(int numberOfIntruders, int roomNumber, int type, bool isSkeleton) {
            SingleInstanceBehavior<ShipViewSounds>.Instance.OnIntrudersEnterOurShip();
            Ship.Room room = this.ship.rooms[roomNumber];
            int[] spawnNodes = new int[] { room.midStationNode, room.leftStationNode, room.rightStationNode };
            for (int i = 0; i < numberOfIntruders; i++) {
                // Intruder i takes spawnNodes[i]; for example, 2 intruders land on the mid and
                // left station nodes.
                int node = spawnNodes[i];
                GameObject prefab = isSkeleton ? this.intruderSkeletonObject : this.intruderObject;
                GameObject intruder = UnityEngine.Object.Instantiate<GameObject>(prefab, this.crewHolder);
                intruder.name = prefab.name + "_" + i;
                CrewMember member = Find.ComponentOrCreate<CrewMember>(intruder);
                member.memberName = "intruder_" + i;
                member.type = type;
                member.navigationAgent = new NavigationAgent(this.ship.graph, node);
                member.assignedRoom = roomNumber;
                member.visual = Find.ComponentOrCreate<VisualCrewMember>(intruder);
                // The speed depends on member.IsIntruder, which is read from the component as set
                // up by the prefab.
                member.moveSpeedBase = !member.IsIntruder ? this.settings.dudeWalkSpeed : this.settings.intruderDudeWalkSpeed;
                member.startRunTimer = 0f;
                member.visual.transform.localPosition = this.ship.graph.GetNode(node).position;
                member.visual.SetHealthWithoutTransition(this.settings.tweakMaster_intruderHealth * UnityEngine.Random.Range(this.settings.intrudersInitialHealthMin, this.settings.intrudersInitialHealthMax));
                this.intruders.Add(member);
                this.allCrew.Add(member);
            }
            // Tracking is told the requested count once, after the whole group is placed.
            SingleInstanceBehavior<ShipViewTracking>.Instance.OnIntruders(numberOfIntruders);
        }

        /// <summary>
        /// Queues a character for destruction at the end of Update's removal stage. Called
        /// directly, it skips the death animation.
        /// </summary>
        public void MarkForRemoval(CrewMember m) {
            this.markedForDelete.Add(m);
        }

        /// <summary>
        /// Queues a character to start dying and hides its tooltip at once. Undead members release
        /// their SummonedCrewMember on every call, even though Update ignores repeated marks for
        /// someone already dying.
        /// </summary>
        public void MarkForDying(CrewMember m) {
            this.markForDying.Add(m);
            SingleInstanceBehavior<TooltipManager>.Instance.HideTooltipFor(m.transform);
            if (m.isUndead) {
                Find.ComponentOnGameObject<SummonedCrewMember>(this, m.gameObject).Release();
            }
        }

        /// <summary>
        /// Moves a crew member's target room and drops its crew station claim. MemberThink then
        /// paths it to the new room on its next turn; only crewAssignments is touched.
        /// </summary>
        public void Assign(CrewMember member, int roomNumber) {
            this.crewAssignments.Unassign(member);
            member.assignedRoom = roomNumber;
            member.workAnimation = CrewAnimationState.Idle;
        }

        /// <summary>
        /// Stops station work if any and pins assignedRoom to the room the member is in now, so the
        /// next think does not send it anywhere else.
        /// </summary>
        public void Unassign(CrewMember member) {
            if (this.crewAssignments.IsWorkingAtStation(member)) {
                this.crewAssignments.StopWorking(member);
            }
            member.assignedRoom = member.currentRoom;
            member.workAnimation = CrewAnimationState.Idle;
        }

        /// <summary>
        /// Runs every frame in four stages: one scheduled think, per-character work, movement and
        /// animation, starting deaths, and then destroying finished or marked characters along with
        /// the loss checks.
        /// </summary>
        private void Update() {
            int count = this.allCrew.Count;
            // The dying are out of allCrew, so the last one's death still has to play out.
            if (count == 0 && this.dying.Count == 0) {
                return;
            }
            // The think slot is skipped while allCrew is empty, but the later stages still run so
            // the last death can finish.
            if (count > 0 && Time.time >= this.nextMemberThinkTime) {
                this.nextMemberThinkTime += 1f / (count * thinkRate);
                // The index wraps to 0 when the list has shrunk below the stored position.
                int index = this.nextMemberToThink < count ? this.nextMemberToThink : 0;
                CrewMember thinker = this.allCrew[index];
                // Dead or passed-out characters still use up their slot, so the round-robin timing
                // stays the same.
                if (!thinker.IsDead && !thinker.IsPassedOut) {
                    this.MemberThink(thinker);
                }
                this.nextMemberToThink = index + 1;
            }
            // count was read before the loop; MarkForDying only queues, so allCrew keeps this
            // length until the loop ends.
            for (int j = 0; j < count; j++) {
                CrewMember member = this.allCrew[j];
                VisualCrewMember visual = member.visual;
                Transform memberTransform = visual.transform;
                NavigationAgent navigationAgent = member.navigationAgent;
                // Intruders and crew claim stations in separate tables, so both sides can use the
                // same station.
                WorkAssignments assignments = member.IsIntruder ? this.intruderAssignments : this.crewAssignments;
                if (assignments.IsWorkingAtStation(member)) {
                    Station station = assignments.GetAssignment(member);
                    // At any station except a Fight station, a member told to attack a passing
                    // enemy fights on the spot instead of working. It faces the closest enemy on
                    // the horizontal plane.
                    if (member.shouldAttackPassingEnemy && station.type != StationType.Fight) {
                        if (member.closestEnemy != null) {
                            member.workAnimation = CrewAnimationState.Fight1;
                            Vector3 toEnemy = member.closestEnemy.transform.localPosition - member.transform.localPosition;
                            toEnemy.y = 0f;
                            member.workForward = toEnemy.normalized;
                        } else {
                            member.workAnimation = CrewAnimationState.Idle;
                        }
                        // The animation's damage-frame flag is read and cleared before the enemy
                        // check, so a damage frame with no enemy is dropped.
                        if (member.visual.ReadAndClearApplyDamageFrameOccured() && member.closestEnemy != null) {
                            // Type 1 deals playerAttackIntruderDamage; every other type deals
                            // intruderAttackPlayerDamage.
                            float damage = member.type == 1 ? this.settings.playerAttackIntruderDamage : this.settings.intruderAttackPlayerDamage;
                            CrewMember enemy = member.closestEnemy;
                            enemy.ApplyDamage(damage);
                            enemy.SetTemporarySlowdown(this.settings.speedPenaltyOnHit, this.settings.speedPenaltyDuration);
                            SingleInstanceBehavior<ShipViewSounds>.Instance.OnDudeAttackIntruder(member.visual.transform, member.crewMemberId);
                            // A kill counts only when this hit leaves the enemy dead; killCount
                            // feeds the berserker run-away check.
                            if (enemy.IsDead) {
                                member.killCount++;
                            }
                        }
                    } else {
                        station.Work(member);
                    }
                } else {
                    member.workAnimation = CrewAnimationState.Idle;
                }
                // Moves along the current edge by speed times deltaTime, then places the character
                // between the edge's two nodes by positionAlongEdge. LerpUnclamped does not clamp
                // that fraction to 0..1.
                if (!navigationAgent.IsPaused()) {
                    float moveDistance = Time.deltaTime * member.GetMoveSpeed();
                    navigationAgent.Move(moveDistance);
                    NavigationGraph.Node fromNode = this.ship.graph.GetNode(navigationAgent.fromNode);
                    NavigationGraph.Node toNode = this.ship.graph.GetNode(navigationAgent.toNode);
                    Vector3 position = Vector3.LerpUnclamped(fromNode.position, toNode.position, navigationAgent.positionAlongEdge);
                    // The travel direction is flattened; a vertical or zero-length edge gives a
                    // zero vector, and the speed logic below is skipped.
                    Vector3 forward = toNode.position - fromNode.position;
                    forward.y = 0f;
                    forward.Normalize();
                    if (forward != Vector3.zero) {
                        float alignment = Vector3.Dot(memberTransform.forward, forward);
                        // When facing nearly backwards (dot below -0.9), the character turns 30%
                        // of the way at once instead of waiting on the slower per-frame turn
                        // further down.
                        if (alignment < -0.9f) {
                            memberTransform.forward = Vector3.Slerp(memberTransform.forward, forward, 0.3f);
                        }
                        // Any misalignment over roughly 37 degrees (dot below 0.8) restarts the
                        // run timer. The timer counts down only without cargo, and intruders at or
                        // below the run-away health keep resetting it, so they never start
                        // running.
                        if (alignment < 0.8f) {
                            member.startRunTimer = this.settings.timeUntilStartRunning;
                        }
                        if (!member.IsCarryingCargo) {
                            member.startRunTimer -= Time.deltaTime;
                        }
                        if (member.IsIntruder && member.health <= this.settings.intrudersRunAwayWhenHealthBelow) {
                            member.startRunTimer = this.settings.timeUntilStartRunning;
                        }
                        // Once the timer has run out, the character looks one node ahead.
                        // GetNextNode returning the zero vector means there is no next node, so it
                        // slows for the stop; a next leg bending more than about 37 degrees also
                        // slows it.
                        if (member.startRunTimer <= 0f) {
                            bool slowDown = false;
                            Vector3 nextNode = navigationAgent.GetNextNode();
                            if (nextNode == Vector3.zero) {
                                slowDown = true;
                            } else {
                                Vector3 toNext = (nextNode - position).normalized;
                                slowDown = Vector3.Dot(forward, toNext) < 0.8f;
                            }
                            // Both lerps step once per frame, 2% toward slow walk or 1% toward run
                            // speed, without scaling by deltaTime.
                            if (slowDown) {
                                member.moveSpeedBase = Mathf.Lerp(member.moveSpeedBase, (!member.IsIntruder ? this.settings.dudeWalkSpeed : this.settings.intruderDudeWalkSpeed) * this.settings.slowWalkMultiplier, 0.02f);
                            } else {
                                member.moveSpeedBase = Mathf.Lerp(member.moveSpeedBase, !member.IsIntruder ? this.settings.dudeRunSpeed : this.settings.intruderDudeRunSpeed, 0.01f);
                            }
                        } else if (member.IsCarryingCargo) {
                            // With cargo and no run, the crate walk speed is scaled by alignment,
                            // with a floor of 0.01 so the character keeps creeping. For example, a
                            // crate speed of 2 at alignment 0.5 gives 1, and alignment 0 or below
                            // gives 0.01.
                            member.moveSpeedBase = Mathf.Max((!member.IsIntruder ? this.settings.dudeWalkSpeedWithCrate : this.settings.intruderDudeWalkSpeedWithCrate) * Mathf.Clamp01(alignment), 0.01f);
                        } else {
                            member.moveSpeedBase = Mathf.Max((!member.IsIntruder ? this.settings.dudeWalkSpeed : this.settings.intruderDudeWalkSpeed) * Mathf.Clamp01(alignment), 0.01f);
                        }
                    }
                    // While climbing, the character turns toward world forward and finishes the
                    // climb once nearly aligned (dot above 0.998). continue skips the rest of this
                    // character's frame, including animation, health sync and the death check.
                    if (navigationAgent.IsClimbing()) {
                        memberTransform.forward = Vector3.Slerp(memberTransform.forward, Vector3.forward, Time.deltaTime * 10f);
                        if (Vector3.Dot(memberTransform.forward, Vector3.forward) > 0.998f) {
                            memberTransform.forward = Vector3.forward;
                            navigationAgent.StopClimbing();
                        }
                        continue;
                    }
                    if (!navigationAgent.IsStandingStill()) {
                        float walkSpeed = !member.IsIntruder ? this.settings.dudeWalkSpeed : this.settings.intruderDudeWalkSpeed;
                        // The running end of the blend is walk speed plus
                        // AnimationPlaybackSpeedAdditionForRunning. For example, walk speed 2 with
                        // an addition of 1 and moveSpeedBase 2.5 gives blend 0.5.
                        float runSpeed = (!member.IsIntruder ? this.settings.dudeWalkSpeed : this.settings.intruderDudeWalkSpeed) + this.settings.AnimationPlaybackSpeedAdditionForRunning;
                        float blend = Mathf.Clamp01((member.moveSpeedBase - walkSpeed) / (runSpeed - walkSpeed));
                        visual.SetWalkRunBlend(blend);
                        // Position is written only while moving, so a standing character keeps its
                        // last placed position.
                        memberTransform.localPosition = position;
                        memberTransform.forward = Vector3.Slerp(memberTransform.forward, forward, Time.deltaTime * 6f);
                    }
                }
                bool isMoving = !navigationAgent.IsStandingStill();
                bool isTurning = false;
                // A standing character with a pending workForward turns toward it. Once within dot
                // 0.99998 it snaps, and workForward is set back to zero, which means no turn is
                // pending.
                if (!isMoving && member.workForward != Vector3.zero && member.workForward != memberTransform.forward) {
                    isTurning = true;
                    Vector3 newForward = Vector3.Slerp(memberTransform.forward, member.workForward, Time.deltaTime * 6f);
                    if (Vector3.Dot(memberTransform.forward, newForward) > 0.99998f) {
                        newForward = member.workForward;
                        member.workForward = Vector3.zero;
                        isTurning = false;
                    }
                    memberTransform.forward = newForward;
                }
                // Cargo outranks wounds for the walk animation. Standing characters use their work
                // animation unless turning, and passing out overrides both.
                CrewAnimationState animation = CrewAnimationState.Idle;
                if (isMoving) {
                    if (member.IsCarryingCargo) {
                        animation = CrewAnimationState.WalkSteal;
                    } else if (member.VeryLowHealth) {
                        animation = CrewAnimationState.WalkWoundedHeavy;
                    } else if (member.LowHealth) {
                        animation = CrewAnimationState.WalkWoundedMedium;
                    } else {
                        animation = CrewAnimationState.Walk;
                    }
                    if (member.fastBySpell && !member.IsIntruder && member.speedBoostVisual != null) {
                        member.speedBoostVisual.SetActive(true);
                    }
                } else {
                    if (!isTurning) {
                        animation = member.workAnimation;
                    }
                    if (!member.IsIntruder && member.speedBoostVisual != null) {
                        member.speedBoostVisual.SetActive(false);
                    }
                    if (member.IsPassedOut) {
                        animation = CrewAnimationState.PassedOutFall;
                    }
                }
                visual.Animation = animation;
                // The water bucket shows only during the PutOutFire animation.
                if (animation != CrewAnimationState.PutOutFire) {
                    member.SetWaterBucketActive(false);
                }
                if (member.health != visual.Health) {
                    visual.Health = member.health;
                }
                // Death is only queued here; the loop below acts on it after every character has
                // been updated.
                if (member.IsDead) {
                    this.MarkForDying(member);
                }
            }
            // Starts deaths. A character already in dying is skipped, which absorbs duplicate
            // marks. The character is pulled from both assignment tables, allCrew and members, but
            // stays in intruders.
            for (int k = 0; k < this.markForDying.Count; k++) {
                CrewMember member2 = this.markForDying[k];
                if (this.dying.Contains(member2)) {
                    continue;
                }
                if (member2.IsIntruder) {
                    SingleInstanceBehavior<ShipViewSounds>.Instance.OnIntruderDied(this.transform);
                    SingleInstanceBehavior<ShipViewTracking>.Instance.OnIntruderKilled();
                } else {
                    SingleInstanceBehavior<ShipViewSounds>.Instance.OnDudeDied(member2.transform, member2.crewMemberId);
                    SingleInstanceBehavior<ShipViewTracking>.Instance.OnCrewMemberDied();
                }
                // A station holding this character for a wake-up is told it woke up, so the
                // station does not keep waiting on a dead character.
                if (member2.wakeUpStation != null) {
                    member2.wakeUpStation.IWokeUp(member2);
                }
                this.crewAssignments.RemoveMember(member2);
                this.intruderAssignments.RemoveMember(member2);
                this.allCrew.Remove(member2);
                this.members.Remove(member2);
                // Removing from allCrew can leave the think index past the end, so it wraps to 0.
                if (this.nextMemberToThink >= this.allCrew.Count) {
                    this.nextMemberToThink = 0;
                }
                member2.visual.Animation = CrewAnimationState.Die;
                // The death animation gets 2 seconds before the character is queued for removal.
                member2.deathCountdown = 2f;
                this.dying.Add(member2);
            }
            this.markForDying.Clear();
            // An expired countdown queues removal, and the entry leaves dying in the stage below
            // within this same frame.
            for (int k = 0; k < this.dying.Count; k++) {
                CrewMember dyingMember = this.dying[k];
                dyingMember.deathCountdown -= Time.deltaTime;
                if (dyingMember.deathCountdown <= 0f) {
                    this.MarkForRemoval(dyingMember);
                }
            }
            // Anything in markedForDelete is removed here, including living characters marked
            // directly. Health and countdown are zeroed first so the intruder check below counts
            // them as gone.
            if (this.markedForDelete.Count > 0) {
                bool intruderRemoved = false;
                bool crewMemberRemoved = false;
                for (int k = 0; k < this.markedForDelete.Count; k++) {
                    CrewMember removed = this.markedForDelete[k];
                    removed.RemoveAllHealth();
                    removed.deathCountdown = 0f;
                    this.crewAssignments.RemoveMember(removed);
                    this.intruderAssignments.RemoveMember(removed);
                    this.members.Remove(removed);
                    this.allCrew.Remove(removed);
                    this.dying.Remove(removed);
                    // Unity defers Destroy to the end of the frame, so the component fields read
                    // below are still valid.
                    UnityEngine.Object.Destroy(removed.gameObject);
                    if (removed.IsIntruder) {
                        intruderRemoved = true;
                        if (removed.IsCarryingCargo) {
                            // An intruder destroyed while carrying stolen cargo hands its contents
                            // back to the cargo hold.
                            removed.cargoToken.ReturnContentToCargoHold();
                        }
                    } else {
                        crewMemberRemoved = true;
                    }
                }
                if (intruderRemoved) {
                    // The intruders list is emptied only when every remaining entry has no health
                    // and no death countdown. Until then, HasIntrudersOnBoard stays true and
                    // CanSpawnIntruders stays false.
                    bool allIntrudersGone = true;
                    for (int k = 0; k < this.intruders.Count; k++) {
                        if (this.intruders[k].health > 0f || this.intruders[k].deathCountdown > 0f) {
                            allIntrudersGone = false;
                            break;
                        }
                    }
                    if (allIntrudersGone) {
                        this.intruders.Clear();
                    }
                }
                this.markedForDelete.Clear();
                // The think index is wrapped again, since deletions can also shrink allCrew.
                if (this.nextMemberToThink >= this.allCrew.Count) {
                    this.nextMemberToThink = 0;
                }
                // The loss checks run after any deletion, intruder-only ones included: no crew
                // left, or crew with no captain.
                if (this.members.Count == 0) {
                    SingletonBehavior<ShipViewGameLogic>.Instance.OnPlayerLost(PlaythroughGameOverReason.LoseNoCrewLeft);
                } else {
                    bool hasCaptain = false;
                    for (int k = 0; k < this.members.Count; k++) {
                        if (this.members[k].isCaptain) {
                            hasCaptain = true;
                            break;
                        }
                    }
                    if (!hasCaptain) {
                        SingletonBehavior<ShipViewGameLogic>.Instance.OnPlayerLost(PlaythroughGameOverReason.LoseCaptainDied);
                    }
                }
                // Saving runs only when a crew member was removed, so the session reflects the
                // smaller crew straight away.
                if (crewMemberRemoved) {
                    this.StoreCrewMemberData();
                }
            }
        }

        /// <summary>
        /// One decision step for one character. Non-fleeing intruders of types 8, 4 and 2 first
        /// pick a target room. Intruders then check whether to flee, and anyone outside its
        /// assigned room paths there. Inside the room, it scans for enemies, takes the best
        /// station, starts working on arrival, or paths to that station.
        /// </summary>
        private void MemberThink(CrewMember m) {
            VisualCrewMember visual = m.visual;
            if (!m.isFleeing && m.IsIntruder) {
                if (m.type == 8) {
                    // Assassin: follows the captain.
                    for (int i = 0; i < this.members.Count; i++) {
                        if (this.members[i].isCaptain) {
                            // The captain's room is taken from toNode, so the follower heads for
                            // where the captain is going. If no member is captain, the loop ends
                            // and nothing changes.
                            int captainRoom = this.ship.GetRoomContainingNode(this.members[i].navigationAgent.toNode);
                            if (captainRoom != m.assignedRoom) {
                                this.intruderAssignments.StopWorking(m);
                                m.assignedRoom = captainRoom;
                                m.workAnimation = CrewAnimationState.Idle;
                            }
                            break;
                        }
                    }
                } else if (m.type == 4) {
                    // Berserker: chases a target crew member.
                    int room = this.ship.GetRoomContainingNode(m.navigationAgent.fromNode);
                    CrewMember target = this.GetBerserkerTargetCrewMember(room);
                    m.chasingEnemy = target;
                    int targetRoom = target.currentRoom;
                    if (targetRoom != m.assignedRoom) {
                        this.intruderAssignments.StopWorking(m);
                        m.assignedRoom = targetRoom;
                        m.workAnimation = CrewAnimationState.Idle;
                    }
                } else if (m.type == 2) {
                    // Thief: goes for cargo rooms by priority.
                    bool found = false;
                    for (int n = 0; n < m.cargoPriority.Length; n++) {
                        List<int> rooms = this.ship.GetRoomWithStationsTypes(m.cargoPriority[n]);
                        for (int i = 0; i < rooms.Count; i++) {
                            int room = rooms[i];
                            if (!this.ship.rooms[room].isDestroyed) {
                                m.assignedRoom = room;
                                found = true;
                                break;
                            }
                        }
                        if (found) {
                            break;
                        }
                    }
                    // With no cargo room left, the thief flees toward the room holding a random
                    // IntruderExit station.
                    if (!found) {
                        m.isFleeing = true;
                        this.intruderAssignments.StopWorking(m);
                        m.assignedRoom = this.ship.GetRoomContainingNode(this.ship.GetRandomStationOfType(StationType.IntruderExit).nodeNumber);
                    }
                }
            }
            // The room of the node being walked to counts as the current room, and it is refreshed
            // only on this think.
            m.currentRoom = this.ship.GetRoomContainingNode(m.navigationAgent.toNode);
            // Type 1 uses the crew table and every other type the intruder table, whereas Update
            // chooses the table by IsIntruder.
            WorkAssignments assignments = m.type == 1 ? this.crewAssignments : this.intruderAssignments;
            if (m.IsIntruder && !m.isFleeing) {
                Station current = assignments.GetAssignment(m);
                // lowHealth compares the intruders' average health with the same threshold Update
                // uses per character, so one badly hurt intruder does not trigger it on its own.
                bool lowHealth = this.GetIntrudersCombinedHealth() < this.settings.intrudersRunAwayWhenHealthBelow;
                bool captainWeak = m.type == 8 && this.GetCaptainsHealth() <= this.settings.intruderAssassinRunAwayWhenCaptainHealthBelow;
                // The berserker kill limit is the team value when two or more intruders are
                // listed, dead ones included, and the solo value otherwise.
                bool enoughKills = m.type == 4 && this.GetIntruderTotalKillCount() >= (this.intruders.Count >= 2 ? this.settings.intruderBerserkerTeamRunAwayWhenKillCountAbove : this.settings.intruderBerserkerSoloRunAwayWhenKillCountAbove);
                bool stoleEnough = m.type == 2 && m.cargoToken != null && m.cargoToken.GetAmount() >= this.settings.intruderThiefRunAwayWhenStolenMoreThan;
                // A thief carrying loot while assigned to a Fight station counts as attacked, but
                // only when intruderThievesFleeAsSoonAsTheyAreAttacked is set.
                bool attackedWithLoot = m.type == 2 && m.cargoToken != null && m.cargoToken.GetAmount() > 0 && current != null && current.type == StationType.Fight;
                if (attackedWithLoot && !this.settings.intruderThievesFleeAsSoonAsTheyAreAttacked) {
                    attackedWithLoot = false;
                }
                // isFleeing is never cleared here. Once set, later thinks skip room choice and
                // flee checks, and the enemy scan skips this character.
                if (lowHealth || captainWeak || enoughKills || stoleEnough || attackedWithLoot) {
                    m.isFleeing = true;
                    this.intruderAssignments.StopWorking(m);
                    m.assignedRoom = this.ship.GetRoomContainingNode(this.ship.GetRandomStationOfType(StationType.IntruderExit).nodeNumber);
                }
            }
            // Outside the assigned room, the character paths to the room's connectMidNode and
            // returns. Its combat flags and station from earlier thinks stay as they were until it
            // arrives.
            if (m.assignedRoom != m.currentRoom) {
                m.navigationAgent.SetGoal(this.ship.rooms[m.assignedRoom].connectMidNode);
                m.navigationAgent.Think(numberOfPathFindingSteps);
                return;
            }
            Station assigned = assignments.GetAssignment(m);
            // Combat flags are rebuilt from scratch on every in-room think, so they reflect only
            // the latest scan.
            m.hasEnemyInRoom = false;
            m.shouldAttackPassingEnemy = false;
            m.shouldManFightingStation = false;
            m.closestEnemy = null;
            // Every character of the other side in this room is checked, and the closest by
            // squared distance becomes closestEnemy. An enemy heading for this room without
            // fleeing calls for the fighting station; any other enemy only passing through calls
            // for fighting in place.
            if (this.HasIntrudersOnBoard()) {
                List<CrewMember> inRoom = this.GetMembersCurrentlyInRoom(m.currentRoom);
                // Large sentinel so the first enemy found is always closer.
                float closestDistance = 9999999f;
                if (!m.isFleeing) {
                    for (int i = 0; i < inRoom.Count; i++) {
                        CrewMember other = inRoom[i];
                        if (m.IsIntruder != other.IsIntruder) {
                            m.hasEnemyInRoom = true;
                            float distance = (m.transform.localPosition - other.transform.localPosition).sqrMagnitude;
                            if (distance < closestDistance) {
                                closestDistance = distance;
                                m.closestEnemy = other;
                            }
                            if (m.currentRoom == m.assignedRoom) {
                                int enemyTargetRoom = other.chasingEnemy == null ? other.assignedRoom : other.chasingEnemy.assignedRoom;
                                if (enemyTargetRoom == m.assignedRoom && !other.isFleeing) {
                                    m.shouldManFightingStation = true;
                                } else {
                                    m.shouldAttackPassingEnemy = true;
                                }
                            }
                        }
                    }
                }
            }
            // GetBestStation may keep the current station, swap it, or return null; null keeps the
            // existing assignment.
            Station best = this.ship.GetBestStation(m.currentRoom, m.navigationAgent.toNode, assigned, m, assignments);
            if (best != null && best != assigned) {
                assignments.Assign(m, best);
                assigned = best;
            }
            int? stoppedAtNode = m.navigationAgent.GetStoppedAtNode();
            // A character stopped on a node but still showing Walk is set to Idle right away
            // instead of waiting for Update.
            if (stoppedAtNode.HasValue && visual.Animation == CrewAnimationState.Walk) {
                visual.Animation = CrewAnimationState.Idle;
            }
            // Work starts only when the agent has stopped exactly on the assigned station's node,
            // and StartWorking is called once per arrival.
            bool atStation = assigned != null && stoppedAtNode.HasValue && stoppedAtNode.Value == assigned.nodeNumber;
            if (atStation && !assignments.IsWorkingAtStation(m)) {
                assignments.StartWorking(m);
            }
            // A paused agent gets neither a turn nor a new path goal on this think.
            if (m.navigationAgent.IsPaused()) {
                return;
            }
            if (atStation) {
                // Stations flagged autoTurnToMiddleWhenWorking make the worker face the room's
                // centre, flattened, through Update's workForward turn.
                if (assigned.autoTurnToMiddleWhenWorking) {
                    Vector3 toMiddle = this.ship.rooms[m.currentRoom].visualRoom.transform.localPosition - m.transform.localPosition;
                    toMiddle.y = 0f;
                    toMiddle.Normalize();
                    m.workForward = toMiddle;
                }
            } else {
                // Not yet at the station, so the character paths to its node with the same step
                // budget.
                m.navigationAgent.SetGoal(assigned.nodeNumber);
                m.navigationAgent.Think(numberOfPathFindingSteps);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later additions and removals.
        /// </summary>
        public List<CrewMember> GetAllCrew() {
            return this.allCrew;
        }

        public List<CrewMember> GetMembers() {
            return this.members;
        }

        public List<CrewMember> GetIntruders() {
            return this.intruders;
        }

        /// <summary>
        /// Builds a new list on each call, with both sides and anyone passing through, based on
        /// currentRoom as last set by MemberThink.
        /// </summary>
        public List<CrewMember> GetMembersCurrentlyInRoom(int room) {
            List<CrewMember> membersInRoom = new List<CrewMember>();
            for (int i = 0; i < this.allCrew.Count; i++) {
                if (this.allCrew[i].currentRoom == room) {
                    membersInRoom.Add(this.allCrew[i]);
                }
            }
            return membersInRoom;
        }

        /// <summary>
        /// Matches on assignedRoom only, so characters still walking toward the room are included.
        /// </summary>
        public List<CrewMember> GetMembersAssignedToRoom(int room) {
            List<CrewMember> assignedMembers = new List<CrewMember>();
            for (int i = 0; i < this.allCrew.Count; i++) {
                if (this.allCrew[i].assignedRoom == room) {
                    assignedMembers.Add(this.allCrew[i]);
                }
            }
            return assignedMembers;
        }

        /// <summary>
        /// Both conditions must hold, so characters that have arrived but were reassigned elsewhere
        /// are left out.
        /// </summary>
        public List<CrewMember> GetMembersAssignedToAndInRoom(int room) {
            List<CrewMember> assignedMembersInRoom = new List<CrewMember>();
            for (int i = 0; i < this.allCrew.Count; i++) {
                CrewMember member = this.allCrew[i];
                if (member.assignedRoom == room && member.currentRoom == room) {
                    assignedMembersInRoom.Add(member);
                }
            }
            return assignedMembersInRoom;
        }

        /// <summary>
        /// Berserker target choice, cached for berserkerChangeTargetInterval. Members are grouped
        /// by the room of their toNode, leaving out passed-out members unless all are passed out.
        /// The group with the fewest members wins, and ties go to the nearest room by squared
        /// distance with height weighted nine times, through y multiplied by 3.
        /// </summary>
        private CrewMember GetBerserkerTargetCrewMember(int currentRoom) {
            if (Time.time < this.nextChangeBerserkerTargetTime && this.lastBerserkerTarget != null && !this.lastBerserkerTarget.IsDead) {
                return this.lastBerserkerTarget;
            }
            this.nextChangeBerserkerTargetTime = Time.time + this.settings.berserkerChangeTargetInterval;
            Dictionary<int, List<int>> membersByRoom = new Dictionary<int, List<int>>();
            for (int i = 0; i < this.members.Count; i++) {
                if (this.members[i].IsPassedOut) {
                    continue;
                }
                int room = this.ship.GetRoomContainingNode(this.members[i].navigationAgent.toNode);
                if (!membersByRoom.ContainsKey(room)) {
                    membersByRoom[room] = new List<int>(this.members.Count);
                }
                membersByRoom[room].Add(i);
            }
            if (membersByRoom.Count == 0) {
                for (int i = 0; i < this.members.Count; i++) {
                    int room = this.ship.GetRoomContainingNode(this.members[i].navigationAgent.toNode);
                    if (!membersByRoom.ContainsKey(room)) {
                        membersByRoom[room] = new List<int>(this.members.Count);
                    }
                    membersByRoom[room].Add(i);
                }
            }
            List<int> candidates = null;
            int fewestMembers = 9999;
            float closestDistance = float.MaxValue;
            int targetRoom = -1;
            // Distance is measured from the berserker's room centre. For example, a room 4 units
            // away sideways scores 16, and one 2 units above scores 36.
            Vector3 currentPosition = this.ship.rooms[currentRoom].visualRoom.transform.position;
            foreach (KeyValuePair<int, List<int>> pair in membersByRoom) {
                int room = pair.Key;
                List<int> indices = pair.Value;
                // Rooms with more members than the best so far are skipped; a smaller count resets
                // the candidates and the distance.
                if (indices.Count > fewestMembers) {
                    continue;
                }
                if (indices.Count < fewestMembers) {
                    fewestMembers = indices.Count;
                    candidates = new List<int>(indices.Count);
                    closestDistance = float.MaxValue;
                }
                Vector3 roomPosition = this.ship.rooms[room].visualRoom.transform.position;
                Vector3 offset = currentPosition - roomPosition;
                offset.y *= 3f;
                float distance = Vector3.SqrMagnitude(offset);
                // A nearer tied room replaces the candidates, but a farther tied room met later
                // still adds its members. Tied rooms A at 10, B at 5 and C at 20 give candidates
                // from B and C with targetRoom B.
                if (distance < closestDistance) {
                    closestDistance = distance;
                    candidates = new List<int>();
                    targetRoom = room;
                }
                candidates.AddRange(indices);
            }
            // If the same room wins again, the previous target is kept, while the timer above has
            // already been renewed.
            if (targetRoom == this.lastBerserkerTargetRoom) {
                return this.lastBerserkerTarget;
            }
            // The candidate entries are indices into members, so one of them is drawn at random.
            int index = candidates[UnityEngine.Random.Range(0, candidates.Count)];
            this.lastBerserkerTarget = this.members[index];
            this.lastBerserkerTargetRoom = targetRoom;
            return this.lastBerserkerTarget;
        }

        /// <summary>
        /// Sums killCount over every listed intruder, dead ones included, for the berserker
        /// run-away check.
        /// </summary>
        private int GetIntruderTotalKillCount() {
            int totalKillCount = 0;
            for (int i = 0; i < this.intruders.Count; i++) {
                totalKillCount += this.intruders[i].killCount;
            }
            return totalKillCount;
        }

        /// <summary>
        /// Returns the average rather than the sum; for example, healths 30 and 10 give 20.
        /// </summary>
        private float GetIntrudersCombinedHealth() {
            float health = 0f;
            for (int i = 0; i < this.intruders.Count; i++) {
                health += this.intruders[i].health;
            }
            health /= this.intruders.Count;
            return health;
        }

        /// <summary>
        /// The first captain in allCrew wins; with no captain found it returns 0, which counts as
        /// weak against any threshold of zero or more.
        /// </summary>
        private float GetCaptainsHealth() {
            for (int i = 0; i < this.allCrew.Count; i++) {
                if (this.allCrew[i].isCaptain) {
                    return this.allCrew[i].health;
                }
            }
            return 0f;
        }
    }
}
