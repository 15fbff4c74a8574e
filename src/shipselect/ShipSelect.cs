/*
 * Runs the ship select scene. On Start it either starts fresh or closes out the last playthrough
 * by showing a game-over or victory panel, then wires each interactive ship so highlighting shows
 * a price popup and selecting opens the inspect panel. Update pumps pointer interaction, waits for
 * GDPR acceptance and a title-screen click before revealing the lined-up ships, and animates the
 * XP counter whenever the persistent goldstash changes. The inspect panel's button calls
 * OnClickUnlock or OnClickPlay depending on unlock state. Raycast masks swap between the ship
 * layer and the UI layer as the inspect panel opens and closes.
 */
using EvbeDex;
using System.Collections;
using System.Linq;
using TButt;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace shipselect {
	public class ShipSelect : SingleInstanceBehavior<ShipSelect> {
		/// <summary>
		/// Duration in seconds of the XP count-up tween.
		/// </summary>
		public float timeToTickUpXP = 0.8f;
		/// <summary>
		/// Minimum gap in seconds between counter refreshes during the tween; 0.8 / 0.1 gives
		/// roughly eight visible steps.
		/// </summary>
		public float timePerTickXP = 0.1f;
		private ObjectInteraction objectInteraction;

		//	D A Y D R E A M  S T U F F
		private GameObject controllerHolder;
		private GameObject laser;
		private GvrLaserPointer laserPointer;

		public GvrPointerPhysicsRaycaster pointerRaycaster;
		public GameObject fxShipDisappear;
		public GameObject fadeSprite;
		public GameObject logo;
		public GameObject firstGameScreen;

		public GuiChangeText changeGoldstashAmount;

		public GuiPopup shipOverviewPopup;

		public ShipSelectStatsGUI shipSelectGui;
		/// <summary>
		/// True while the inspected ship is neither unlocked nor unlockable; cleared when the
		/// inspect panel hides.
		/// </summary>
		private bool debugUnlockableShipSelectGuiVisible = false;

		public ShipSelectGameOverGUI gameOverGui;
		public ShipSelectGameOverGUI victoryBadEndingGui;
		public ShipSelectGameOverGUI victoryGoodEndingGui;

		public GameObject difficultyController;
		public UnityEngine.UI.Button defaultDifficultyButton;

		public GameObject getXPEffectPrefab;
		public Transform XPChestTrans;
		/// <summary>
		/// Repeated powerRank times in ShowShipOverviewGui; rank 3 gives three stars.
		/// </summary>
		char powerRankChar = '★';

		/// <summary>
		/// uiInteractiveShips, uiInspectShips, linedUpShips and shipDefinitions are parallel: index
		/// i means the same ship in each.
		/// </summary>
		public InteractiveObject[] uiInteractiveShips;
		public GameObject[] uiInspectShips;
		public GameObject[] linedUpShips;
		public shipview.ShipDefinition[] shipDefinitions;
		/// <summary>
		/// Child objects found per lined-up ship in Start, indexed like linedUpShips.
		/// </summary>
		GameObject[] linedUpShipsUnlocked;
		GameObject[] linedUpShipsLocked;
        GameObject[] linedUpShipsExclamationMark;

		bool showingGdpr = false;
		bool showingTitleScreen = false;
		private LayerMask interactionMaskOverview;
		private LayerMask interactionMaskInspect;

		/// <summary>
		/// Ship shown in the inspect panel, read by OnClickUnlock and OnClickPlay; set to Invalid
		/// when the panel hides.
		/// </summary>
		TetraPlayerShipId inspectShipId;
		int inspectShipIndex;
		private int goldstashAmount;
		private ShipSelectSounds sounds;
		/// <summary>
		/// Default perk used when no difficulty handler has run.
		/// </summary>
		TetraModifier.Perk difficultyPerk = TetraModifier.Perk.GameDifficultyDesignersCut;

		public override void Awake()
		{
			base.Awake();

			// hide intro, should be done in the scene not here
			this.showingGdpr = !GDPRDialogStatus.HasAccepted();
			// While GDPR is pending, the title logo stays off; Update turns it on after
			// acceptance.
			this.showingTitleScreen = !this.showingGdpr;
			this.logo.SetActive(this.showingTitleScreen);

			// Created in Awake so it exists before Start enables it and OnDestroy disables it.
			this.objectInteraction = new ObjectInteraction(this.pointerRaycaster);
		}

		void Start() {

			this.sounds = ShipSelectSounds.Instance;

			// Masks holding one layer each: ships for the overview, UI for the inspect panel.
			this.interactionMaskOverview = 1 << LayerMask.NameToLayer("SelectableObject");
			this.interactionMaskInspect = 1 << LayerMask.NameToLayer("UI");

			this.objectInteraction.Enable();

			this.HideAllShips();
			this.HideShipOverViewGui();
			this.HideShipInspectGui();
			// Starts in UI-layer mode; the title-screen click in Update switches to the ship
			// layer.
			this.RaycastInspect();
			
			this.shipSelectGui.Hide();
			this.gameOverGui.Hide();
			this.victoryBadEndingGui.Hide();
			this.victoryGoodEndingGui.Hide();

			// do the actual work!
			Locale l = Locale.Instance;

			// Cached so Update can detect later changes; shown here without animation.
			goldstashAmount = GameData.session.GoldstashPersistent;
			this.changeGoldstashAmount.ChangeText(Inventory.CreateFormattedStringWithSpace((Inventory.InventoryType)Inventory.CargoType.XP, goldstashAmount));

			// NotFinished means no playthrough just ended, so the session is reset and the
			// first-game screen shown; any other reason closes out a finished playthrough.
			if( GameData.session.GameOverReason == PlaythroughGameOverReason.NotFinished ) {
				GameData.ResetPlaythrough( PlaythroughResetState.Reset );
				firstGameScreen.SetActive( true );
				this.sounds.OnNewGame();
			} else {

				PlaythroughGameOverReason  reason = GameData.session.GameOverReason;

				Debug.Log("Game Over Reason is " + reason);

				string header = l.GetString("ShipSelect/MaroonedGUI/ExperienceTitle");  // "EXPERIENCE"
				string text = l.GetString("GameOver/Reason/"+reason+"/Description" );   // ex: "YOU WERE KILLED BY HOSTILE NATIVES"
				// Pending XP from the playthrough, shown on the end panel and tracked.
				int xpEarned = GameData.session.GoldstashPending;

				EvbeDex.Tracking.Track("rg_playthrough_ended")
						.AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString())
						.AddParameter("win_lose_reason", reason.ToString())
						.AddParameter("player_xp_earned", xpEarned)
						.Submit();

				this.firstGameScreen.SetActive(false);

				// Defaults to the game-over panel; winning reasons swap in one of the victory
				// panels.
				ShipSelectGameOverGUI endGui = this.gameOverGui;
				if( reason == PlaythroughGameOverReason.WinGhostShipDefeatedWithKraken ) {
					GameData.ResetPlaythrough( PlaythroughResetState.PlayerWon );
					this.sounds.OnPlayerWon();
					endGui = this.victoryGoodEndingGui;
				} 
				else if (reason == PlaythroughGameOverReason.WinReachedEndOfTheWorld ||
				reason == PlaythroughGameOverReason.WinOrloggDefeated ||  reason == PlaythroughGameOverReason.WinGhostShipDefeated  ||
				reason == PlaythroughGameOverReason.WinOrloggDefeatedWithKraken)   { // ORLOGG OR GHOST SHIP DEFEATED, OR REACHED END OF WORLD
					GameData.ResetPlaythrough( PlaythroughResetState.PlayerWon );
					this.sounds.OnPlayerWon();
					endGui = this.victoryBadEndingGui;
				} 
				else if( reason == PlaythroughGameOverReason.LoseCaptainDied ||
				         reason == PlaythroughGameOverReason.LoseNoCrewLeft     ||
				         reason == PlaythroughGameOverReason.LoseShipDestroyed  || 
				         reason == PlaythroughGameOverReason.LoseFoodDrained ) {
					GameData.ResetPlaythrough( PlaythroughResetState.PlayerLost );
					this.sounds.OnPlayerLost();
					// Only listed losses append the experience line to the description.
					text += "\n"+l.GetString("ShipSelect/MaroonedGUI/Experience");
				}  else {
					// Unknown reasons are reset and voiced as a loss but keep the plain
					// description.
					Debug.LogErrorFormat( "[ShipSelect::Start] Invalid GameOverReason '{0}'", GameData.session.GameOverReason );
					GameData.ResetPlaythrough( PlaythroughResetState.PlayerLost );
					this.sounds.OnPlayerLost();
				}

				endGui.Show(text, xpEarned);

			}

			for( int i = 0, cnt = uiInteractiveShips.Length; i < cnt; i++ ) {
				// A per-iteration copy for the lambdas; the for-loop variable is shared across
				// iterations, so capturing i would give every handler the final count.
				int iClosure = i;
				InteractiveObject interObj = uiInteractiveShips[iClosure];
				// Highlighted shows the price popup above this ship; any other state hides it.
				interObj.setSelectionState = (InteractiveObject.SelectionState state) =>
				{
					if( state == InteractiveObject.SelectionState.Highlighted ) {
						this.ShowShipOverviewGui(iClosure, interObj, state);
					} else {
						this.HideShipOverViewGui();
					}
				};
				// Selecting swaps the price popup for the inspect panel of this index's ship.
				interObj.onSelect = () =>
				{
					this.HideShipOverViewGui();

					shipview.ShipDefinition definition = shipDefinitions[iClosure];
					this.ShowShipInspectGui(definition.shipId, iClosure);
				};
				interObj.onDeselect = () =>
				{
					this.HideShipInspectGui();
				};
			}

			// Set up the lined-up ships and their unlock status
			int panelCnt = this.linedUpShips.Length;
			linedUpShipsUnlocked = new GameObject[ panelCnt ];
			linedUpShipsLocked = new GameObject[ panelCnt ];
			linedUpShipsExclamationMark = new GameObject[ panelCnt ];

			for( int i = 0; i < panelCnt; i++) {
				// Looks up the Ship/Locked, Ship/Unlocked and Ship/POIExclamationMark children of
				// each lined-up ship.
				this.linedUpShipsLocked[i] =  EvbeDex.Find.ChildByName(this, this.linedUpShips[i], "Ship/Locked" );
				this.linedUpShipsUnlocked[i] = EvbeDex.Find.ChildByName(this, this.linedUpShips[i], "Ship/Unlocked" );
				this.linedUpShipsExclamationMark[i] = EvbeDex.Find.ChildByName(this, this.linedUpShips[i], "Ship/POIExclamationMark" );
			}

			// Finds the pointer by its spawned clone name; GameObject.Find returns null if it
			// isn't present, and the next line then fails.
			this.controllerHolder = GameObject.Find("GvrControllerPointer(Clone)");

			this.laser = EvbeDex.Find.ChildByName( this.controllerHolder.transform, "Laser");
			this.laserPointer = this.laser.GetComponent<GvrLaserPointer>();

			this.laserPointer.maxPointerDistance = 1000.0f;

			// With the difficulty UI removed, difficultyPerk stays at its default unless an
			// OnClickDifficulty method is called.
			Destroy(this.difficultyController);

			// Counts unlocked ships only for the tracking event below.
			int unlockedShipCount = 0;
			for( int i = 0; i < this.shipDefinitions.Length; i++ ) {
				if(GameData.session.HasUnlockedShip(this.shipDefinitions[i].shipId) ) {
					unlockedShipCount ++;
				}
			}

			EvbeDex.Tracking.Track("rg_shipselect_started").AddParameter("player_xp", goldstashAmount)
				.AddParameter("player_ship_unlock_count", unlockedShipCount).Submit();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			this.objectInteraction.Disable();
		}

		/// <summary>
		/// A short delay after acceptance before the logo and title-click handling turn on.
		/// </summary>
		IEnumerator ShowLogoAfterGDPR() {
			yield return new WaitForSeconds( 0.3f );
			this.showingTitleScreen = true;
			this.logo.SetActive( true );
		}

		void Update() {

			// Pointer interaction runs every frame, before the screen-state checks.
			this.objectInteraction.Process();

			if( this.showingGdpr ) {
				if( GDPRDialogStatus.HasAccepted() ) {
					// Cleared here, so the logo coroutine starts once.
					this.showingGdpr = false;
					// showingGdpr is cleared first, so the coroutine starts only once.
					this.StartCoroutine(this.ShowLogoAfterGDPR());
				}
			}

			if( this.showingTitleScreen ) {
				// A click release on the Daydream controller or the left mouse button dismisses
				// the title and all end panels, shows the ships and switches raycasts to the ship
				// layer.
				if( TBDaydreamController.GetButtonUp(TBAVRInputType.ClickButton) || Input.GetMouseButtonUp(0) ) {
					this.logo.SetActive( false );
					this.gameOverGui.Hide();
					this.victoryBadEndingGui.Hide();
					this.victoryGoodEndingGui.Hide();
					this.showingTitleScreen = false;
					this.ShowAllShips();
					this.sounds.OnNewGame();
					this.RaycastOverview();
				}
			}

			// Skipped while the title is up, so a persistent total changed in that time animates
			// once the title is dismissed.
			if( !this.showingTitleScreen && goldstashAmount != GameData.session.GoldstashPersistent ) {

				int oldGoldstash = goldstashAmount;
				goldstashAmount = GameData.session.GoldstashPersistent;

				float timeSinceLastTick = timePerTickXP + 1.0f;   // guarantee that we "just ticked" and update text at beginning

				// if more XP gained, show a tick-up animation
				if( oldGoldstash < goldstashAmount ) {

					// The sparkle is spawned under the chest transform and is not destroyed here.
					GameObject xpSparkle = Instantiate( this.getXPEffectPrefab, this.XPChestTrans );

					sounds.OnGetXPStart();
					MasterAudio.PlaySound3DAtTransform("FireWorlsXpSound", this.transform);
					MasterAudio.PlaySound3DAtTransform("Chimes", this.transform);

					// LeanTween the ticking-up XP
					LeanTween.value( this.gameObject, (float)oldGoldstash, (float)goldstashAmount, this.timeToTickUpXP )
						.setOnUpdate( ( float t ) =>
						{
							// Accumulates frame time and rewrites the text only once it exceeds
							// timePerTickXP; e.g. 100 to 250 over 0.8 s shows about eight
							// intermediate values, each t truncated by the int cast.
							timeSinceLastTick += Time.deltaTime;
							if( timeSinceLastTick > this.timePerTickXP ) {
								this.changeGoldstashAmount.ChangeText( Inventory.CreateFormattedStringWithSpace( (Inventory.InventoryType)Inventory.CargoType.XP, (int)t ) );
								timeSinceLastTick = 0;
							}
						} ).setOnComplete( () =>
						{
							// make sure the final value is shown exactly
							this.changeGoldstashAmount.ChangeText( Inventory.CreateFormattedStringWithSpace( (Inventory.InventoryType)Inventory.CargoType.XP, goldstashAmount ) );
							// animate slightly more so that it looks like the gem was added
							this.changeGoldstashAmount.PulseExpandText();
							// The XP start and stop hooks are currently empty in ShipSelectSounds.
							sounds.OnGetXPStop();
						} );
				} else {
					// if you lose XP, just show immediately
					this.changeGoldstashAmount.ChangeText( Inventory.CreateFormattedStringWithSpace( (Inventory.InventoryType)Inventory.CargoType.XP, goldstashAmount ) );
				}
			}
		}

		/// <summary>
		/// Marks the inspected ship unlocked, swaps its lined-up model to the unlocked look, and
		/// reopens the inspect panel so it rebuilds with the Play callback.
		/// </summary>
		public void OnClickUnlock() {

			// unlock selected ship
			GameData.session.AddUnlockedShip(this.inspectShipId);

			// find ship triggered, update its icon to unlocked
			int shipIndex = 0;
			// The bound is linedUpShips.Length while shipDefinitions is indexed; if no id matches,
			// shipIndex stays 0.
			for( int i = 0; i < this.linedUpShips.Length; i++ ) {
				if( shipDefinitions[i].shipId == this.inspectShipId ) {
					shipIndex = i;
					break;
				}
			}

			this.linedUpShipsExclamationMark[shipIndex].SetActive( false );
			this.linedUpShipsLocked[shipIndex].SetActive( false );
			this.linedUpShipsUnlocked[shipIndex].SetActive( true );

			sounds.OnUnlockShip();

			// refresh inspection window
			this.ShowShipInspectGui(this.inspectShipId, this.inspectShipIndex);
			EvbeDex.Tracking.Track("rg_shipselect_unlock").AddParameter("player_ship_id", this.inspectShipId.ToString()).Submit();
		}
		

		int appButtonCount = 0;
		float appButtonPressTimestamp;
		int unlockButtonClickCount = 0;
		float unlockButtonClickTimestamp;

		public void OnClickUnlockDebug() {

		}

		/// <summary>
		/// Marks the pressed button by making it the only non-interactable button under its parent,
		/// then stores the perk that OnClickPlay adds.
		/// </summary>
		void SetDifficultyPerk(Button button, TetraModifier.Perk perk) {
			// highlight this difficulty button
			Button[] components = button.transform.parent.GetComponentsInChildren<Button>();
			foreach (Button b in components) {
				b.interactable = b != button;
			}
			difficultyPerk = perk;
		}

		public void OnClickDifficultyEasy(Button button) {
			this.SetDifficultyPerk(button, TetraModifier.Perk.GameDifficultyEasy);
		}

		public void OnClickDifficultyNormal(Button button) {
			this.SetDifficultyPerk(button, TetraModifier.Perk.GameDifficultyNormal);
		}

		/// <summary>
		/// Hard maps to DesignersCut, the same perk as the field default.
		/// </summary>
		public void OnClickDifficultyHard(Button button) {
			this.SetDifficultyPerk(button, TetraModifier.Perk.GameDifficultyDesignersCut);
		}

		public void OnClickDifficultyVeryHard(Button button) {
			this.SetDifficultyPerk(button, TetraModifier.Perk.GameDifficultyVeryHard);
		}

		/// <summary>
		/// Disables the panel button before any session changes, adds the ship's perks and then the
		/// difficulty perk before InitPlaythroughData, and loads the cabin scene.
		/// </summary>
		public void OnClickPlay() {
			this.shipSelectGui.DisableButton();

			TetraPlayerShipData data = GameData.PlayerShips[this.inspectShipId];
			GameData.session.PlayerShipId = this.inspectShipId;
			for( int i = 0, cnt = data.shipPerks.Length; i < cnt; i++ ) {
				GameData.session.AddGamePerk(data.shipPerks[i]);
			}
			GameData.session.AddGamePerk( this.difficultyPerk );
			GameData.session.InitPlaythroughData();
			// done!
			this.sounds.OnPlay();
			EvbeDex.Tracking.Track("rg_playthrough_started").AddParameter("player_ship_id", this.inspectShipId.ToString()).Submit();
			this.PlayGame();
		}

		private void ShowAllShips() {
			this.sounds.OnSpawnAllShips();

			this.fxShipDisappear.SetActive( false );   // always need to activate somewhere that does not SetActive(false) ultimately, or poof fails

			for( int i = 0; i < this.linedUpShips.Length; i++ ) {
				this.linedUpShips[i].SetActive( true );
				linedUpShipsExclamationMark[i].SetActive(false);


				// Unlocked ships show the unlocked model; locked ones show the locked model, plus
				// the exclamation mark when XP covers the cost and every unlock predicate passes.
				if(GameData.session.HasUnlockedShip(this.shipDefinitions[i].shipId) ) {
					this.linedUpShipsLocked[i].SetActive(false);
					this.linedUpShipsUnlocked[i].SetActive(true);
				}
                else {

					this.linedUpShipsLocked[i].SetActive(true);
					this.linedUpShipsUnlocked[i].SetActive(false);

					TetraPlayerShipData data = GameData.PlayerShips[shipDefinitions[i].shipId];

					// Same two conditions as isUnlockable in ShowShipInspectGui.
					if(GameData.session.GoldstashPersistent >= data.goldstashCost) {
						if(data.shipUnlockPredicates.All( o => o.Evaluate(GameData.session))) {
							this.linedUpShipsExclamationMark[i].SetActive(true);
						}
					}
				}
			}

			this.fxShipDisappear.SetActive( true );     // and restore it	for next time
		}

		private void HideAllShips() {
			for( int i = 0; i < this.linedUpShips.Length; i++ ) {
				this.linedUpShips[i].SetActive( false );
			}
		}

		/// <summary>
		/// Places the popup's parent 3 units above the highlighted ship; the price text is the
		/// formatted XP cost, or "-" when the cost is 0 or less.
		/// </summary>
		private void ShowShipOverviewGui(int i, InteractiveObject o, InteractiveObject.SelectionState state) {
			// Place the GUI above the ship
			shipOverviewPopup.transform.parent.position = o.transform.position + 3 * Vector3.up;

			// set the heading and text of the popup
			shipview.ShipDefinition shipDefinition = this.shipDefinitions[i];

			TetraPlayerShipId shipId = shipDefinition.shipId;
			TetraPlayerShipData shipData = GameData.PlayerShips[shipId];
			string heading = Locale.Instance.GetString(GameData.playerShipLocale[shipId]);
			string powerRankText = new string(powerRankChar, GameData.PlayerShips[shipDefinition.shipId].powerRank);

			string tempPriceCaption = ( shipData.goldstashCost > 0 ) ?
				Inventory.CreateFormattedStringWithSpace((Inventory.InventoryType)Inventory.CargoType.XP, shipData.goldstashCost)
				: "-";
			shipOverviewPopup.SetHeading(heading);
			shipOverviewPopup.SetText(tempPriceCaption);
			shipOverviewPopup.Show();
		}

		private void HideShipOverViewGui() {
			this.shipOverviewPopup.Hide();
		}

		/// <summary>
		/// Both pointer and interaction target the ship layer, with the two masks in reverse order
		/// from RaycastInspect.
		/// </summary>
		private void RaycastOverview() {
			this.objectInteraction.SetPointerLayerMask(this.interactionMaskOverview, this.interactionMaskInspect);
			this.objectInteraction.SetInteractionLayerMask(this.interactionMaskOverview, this.interactionMaskInspect);
		}
		private void RaycastInspect() {
			this.objectInteraction.SetPointerLayerMask(this.interactionMaskInspect, this.interactionMaskOverview);
			this.objectInteraction.SetInteractionLayerMask(this.interactionMaskInspect, this.interactionMaskOverview);
		}

		/// <summary>
		/// Switches raycasts to UI, rebuilds the panel, chooses Play or Unlock by unlock state,
		/// lists each unlock predicate with its result, remembers the ship and shows its inspect
		/// model.
		/// </summary>
		private void ShowShipInspectGui(TetraPlayerShipId shipId, int shipIndex) {
			// set the heading and text of the popup
			this.RaycastInspect();

			TetraPlayerShipData data = GameData.PlayerShips[shipId];

			bool isUnlocked = GameData.session.HasUnlockedShip(shipId);
			// Needs both enough persistent XP and every predicate true; All is true for an empty
			// predicate array, so then cost alone decides.
			bool isUnlockable = GameData.session.GoldstashPersistent >= data.goldstashCost && data.shipUnlockPredicates.All( o => o.Evaluate(GameData.session) );
			this.debugUnlockableShipSelectGuiVisible = (!isUnlocked) && (!isUnlockable);
			
			shipSelectGui.Reset()
				.SetTitle(Locale.Instance.GetString(GameData.playerShipLocale[shipId]))
				.SetDescription(Locale.Instance.GetString(GameData.playerShipDescriptionLocale[shipId]))
				.SetPerksText(Locale.Instance.GetString(GameData.playerShipPerksLocale[shipId]))
				.SetPrice(data.goldstashCost)
				.SetIsUnlocked(isUnlocked, isUnlockable);
			
			if(isUnlocked) {
				this.shipSelectGui.SetButtonClickCallback(this.OnClickPlay);
			} else {
				this.shipSelectGui.SetButtonClickCallback(this.OnClickUnlock);
			}

			int numUnlockPredicatesComplete = 0;
			for(int i = 0; i < data.shipUnlockPredicates.Length; i++) {
				string s = data.shipUnlockPredicates[i].CalcUnlockString(GameData.session);

				bool evaluation = data.shipUnlockPredicates[i].Evaluate(GameData.session);
				// Counts passing predicates only for the tracking event.
				numUnlockPredicatesComplete += evaluation
					? 1
					: 0;

				shipSelectGui.AddUnlockPredicate(s, evaluation);
			}

			this.shipSelectGui.Show();

			// keep track of which ship is selected so that the proper ship can be added to their ship list
			this.inspectShipId = shipId;
			this.inspectShipIndex = shipIndex;

			// Only this ship's model is turned on; HideShipInspectGui turns all of them off.
			this.uiInspectShips[shipIndex].SetActive(true);

			EvbeDex.Tracking.Track("rg_shipselect_inspect")
				.AddParameter("player_ship_id", shipId.ToString())
				.AddParameter("player_ship_unlock_criteria_completed_count", numUnlockPredicatesComplete)
				.AddParameter("player_ship_is_unlocked", isUnlocked)
				.Submit();
		}
		
		/// <summary>
		/// Returns raycasts to the ship layer and resets inspectShipId to Invalid until another
		/// ship is inspected.
		/// </summary>
		private void HideShipInspectGui() {
			this.RaycastOverview();

			this.inspectShipId = TetraPlayerShipId.Invalid;
			this.shipSelectGui.Hide();
			this.debugUnlockableShipSelectGuiVisible = false;

			for( int i = 0; i < this.uiInspectShips.Length; i++ ) {
				this.uiInspectShips[i].SetActive(false);
			}
		}

		/// <summary>
		/// Leaves the scene after OnClickPlay has written the session.
		/// </summary>
		void PlayGame() {
			TetraScenes.LoadCaptainsCabin();
		}
	}
}
