/*
 * Handles the player's side of a battle's outcome. It owns the ship's health, copies it into the
 * session data and the health bar, and drives mode changes and the end-of-battle popups. A win
 * moves the view to BattleCleanup, sinks the enemy ship and tags the encounter at the front of the
 * session queue. Update then waits until the enemy has sunk and the player's ship has no fire or
 * intruders before it shows a popup and moves to Management, or to EndGame with a delayed scene
 * load for the final encounter types. Health reaching zero starts the loss path.
 */
using EvbeDex;
using System.Linq;
using encounters4;
using narrative.engine;
using UnityEngine;

namespace shipview
{
	/// <summary>
	/// Holds game specific logic for a battle.
	/// </summary>
	public class ShipViewGameLogic : SingletonBehavior <ShipViewGameLogic>
	{
		private float playerHealth;
		private float playerHealthRegenerationCeiling;
		private ProgressMeter healthbar;
		private GuiPopup battleWonGui;
		private GuiPopup gameWonGui;
		private GuiPopup maroonedGui;

		[HideInInspector]
		public bool lastHitWithSeaMonster = false;

		[HideInInspector]
		public bool enemyShipSunk = false;
		
		private bool finishedManagementTutorial = false;

		public GameObject exitButton;

		/// <summary>
		/// The current health of the player's ship.
		/// </summary>
		public static float PlayerHealth
		{
			get { return Instance.playerHealth; }
			set
			{
				// Clamp the health.
				float health = Mathf.Clamp(value, 0, GameData.session.ShipHealthCapacity);
				
				ShipViewGameLogic instance_ = Instance;
				instance_.playerHealth = health;
				GameData.session.ShipHealthAmount = health;
				instance_.healthbar.SetProgress( health / GameData.session.ShipHealthCapacity );

				// OnPlayerLost returns early once the mode is GameOver, so repeated zero
				// assignments act only once.
				if ( health == 0 )
				{
					instance_.OnPlayerLost( PlaythroughGameOverReason.LoseShipDestroyed );
				}
			}
		}


		/// <summary>
		/// The upper ceiling to which the player's ship health will regenerate. Use for disabling
		/// health regeneration or scripted scenes.
		/// </summary>
		public static float PlayerHealthRegenerationCeiling
		{
			get { return Instance.playerHealthRegenerationCeiling; }
			set
			{
				// Clamp the ceiling.
				float ceiling = Mathf.Clamp( value, 0, GameData.session.ShipHealthCapacity );

				// Set the ceiling.
				ShipViewGameLogic instance_ = Instance;
				instance_.playerHealthRegenerationCeiling = ceiling;
				instance_.healthbar.SetSecondaryProgress( ceiling / GameData.session.ShipHealthCapacity );
			}
		}


		public override void Awake()
		{
			base.Awake();

			// The health bar must be found before PlayerHealth is set below, because the setter
			// updates it.
			healthbar = Find.ComponentOnChild<ProgressMeter>( this, "ShipHealth/Canvas/ProgressMeter" );
			battleWonGui = Find.ComponentOnChild<GuiPopup>(this, "GUI/GuiBattleWonSimple");
			gameWonGui = Find.ComponentOnChild<GuiPopup>(this, "GUI/GuiBattleWonRenard");
			maroonedGui = Find.ComponentOnChild<GuiPopup>(this, "GUI/GuiMarooned");

			battleWonGui.Hide();
			gameWonGui.Hide();
			maroonedGui.Hide();

			// A stored health of zero or less starts at 1 instead, so entering the scene with no
			// health does not cause an immediate loss.
			if (GameData.session.ShipHealthAmount > 0)
				PlayerHealth = GameData.session.ShipHealthAmount;
			else
				PlayerHealth = 1;
			
			if ( GameData.session.HasNewItemToEquip() )
			{
				GameData.session.OnRemindToEquip();
			}
		}

		private void Update()
		{
			if ( ShipViewMode.IsInBattleCleanUp() )
			{
				// This runs every frame during cleanup. Nothing happens until the sink callback
				// from OnPlayerWon has set enemyShipSunk and the player's ship is free of fire and
				// intruders. If the tutorial has not been played, the view stays in cleanup.
				if ( enemyShipSunk && !Ship.Instance.IsShipBurning() && !Ship.Instance.crew.HasIntrudersOnBoard() && GameData.session.HasPlayedTutorial())
				{
					// ShowWinGui runs only once, because both branches below move the mode out of
					// BattleCleanup.
					ShowWinGui();

					if ( GameData.session.EncounterQueue.Any() )
					{
						Encounter encounter = GameData.session.EncounterQueue.Peek();
						if ( encounter.encounterType == EncounterType.Orlogg || encounter.encounterType == EncounterType.GhostShip )
						{
							// Don't remove the encounter from the queue.
							encounter.Stop();

							// This is the last battle. Return to ship selection.
							ShipViewMode.ChangeMode( ShipViewMode.Mode.EndGame );
							// The scene load waits five seconds while the win popup shows.
							// Returning here keeps the mode at EndGame instead of falling through
							// to Management.
							Invoke( "GotoShipSelectScreen", 5.0F );
							return;
						}
					}

					// Return to management.
					ShipViewMode.ChangeMode( ShipViewMode.Mode.Management );
				}
			}
		}

		/// <summary>
		/// Method to be called when the battle is won.
		/// </summary>
		public void OnPlayerWon()
		{
			EnemyShip enemyShip = EnemyShip.GetInstance();
			if (enemyShip != null)
			{
				// This callback is the only place where enemyShipSunk becomes true, and Update
				// needs it before it will leave cleanup.
				enemyShip.SinkShip(() => enemyShipSunk = true);
			}
			
			ShipViewMode.ChangeMode( ShipViewMode.Mode.BattleCleanup );

			if (GameData.session.EncounterQueue.Any())
			{
				Encounter encounter = GameData.session.EncounterQueue.Peek();
				encounter.battleOutcome = BattleOutcome.PlayerVictory;

				// battleOutcome is a flag set: PlayerVictory is assigned first and encounter flags
				// are ORed onto it. The Kraken cases must be tested before the plain ones, because
				// the plain conditions would also match them.
				if (encounter.encounterType == EncounterType.Orlogg && lastHitWithSeaMonster)
				{
					encounter.battleOutcome |= BattleOutcome.Orlogg | BattleOutcome.WithKraken;

					GameData.session.GameOverReason = PlaythroughGameOverReason.WinOrloggDefeatedWithKraken;
				}
				else if (encounter.encounterType == EncounterType.Orlogg)
				{
					encounter.battleOutcome |= BattleOutcome.Orlogg;

					GameData.session.GameOverReason = PlaythroughGameOverReason.WinOrloggDefeated;
				}
				else if (encounter.encounterType == EncounterType.GhostShip && lastHitWithSeaMonster)
				{
					encounter.battleOutcome |= BattleOutcome.GhostShip | BattleOutcome.WithKraken;

					GameData.session.GameOverReason = PlaythroughGameOverReason.WinGhostShipDefeatedWithKraken;
					GameData.session.OnDefeatGhostShipWithKraken();
				}
				else if (encounter.encounterType == EncounterType.GhostShip)
				{
					encounter.battleOutcome |= BattleOutcome.GhostShip;

					GameData.session.GameOverReason = PlaythroughGameOverReason.WinGhostShipDefeated;
				}
			}
			
			ShipViewTracking.Instance.OnBattleOver(true, playerHealth, 0);
		}

		/// <summary>
		/// Method to be called when the battle is lost.
		/// </summary>
		public void OnPlayerLost(PlaythroughGameOverReason reason)
		{
			// The mode becomes GameOver even when the tutorial has not been played, but then no
			// sound, outcome, popup or scene load follows.
			if ( !ShipViewMode.IsInGameOver() )
			{
				ShipViewMode.ChangeMode(ShipViewMode.Mode.GameOver);

				if ( GameData.session.HasPlayedTutorial() )
				{
					ShipViewSounds.Instance.OnPlayerLost();

					if ( GameData.session.EncounterQueue.Any() )
					{
						GameData.session.EncounterQueue.Peek().battleOutcome = BattleOutcome.AiVictory;
					}

					GameData.session.GameOverReason = reason;

					string subtitle;
					// If the locale has no description for this reason, the popup keeps the text
					// it already had.
					if ( Locale.Instance.TryGetString( "GameOver/Reason/" + reason + "/Description", out subtitle ) )
					{
						maroonedGui.SetText( subtitle );
					}

					maroonedGui.Show();

					Invoke( "GotoTitleScreen", 3 );

					EnemyShip enemyShip = EnemyShip.GetInstance();

					// When no enemy ship exists, -1 is reported as the enemy's health.
					float enemyHealth = enemyShip == null ? -1 : enemyShip.GetHealth();
					ShipViewTracking.Instance.OnBattleOver( false, 0, enemyHealth );
				}
			}
		}

		/// <summary>
		/// Method to be called when the tutorial battle is finished.
		/// </summary>
		public void OnTutorialBattleFinished()
		{
			Invoke("GotoTitleScreen", 0);
			
			Tracking.Track("rg_tutorial_ghostship_battle_finished").Submit();
		}

		/// <summary>
		/// Method to be called when the tutorial management is finished.
		/// </summary>
		public void OnTutorialManagementFinished()
		{
			finishedManagementTutorial = true;
			
			Tracking.Track(" rg_tutorial_management_equip_finished").Submit();
		}

		private void GotoTitleScreen()
		{
			TetraScenes.LoadShipSelection();
		}

		private void GotoShipSelectScreen()
		{
			TetraScenes.LoadShipSelection();	
		}

		/// <summary>
		/// Can the player actually leave the ship prematurely without consequences?
		/// </summary>
		public bool CanLeave()
		{
			return GameData.session.HasPlayedTutorial() || finishedManagementTutorial;

		}

		private void ShowWinGui()
		{
			if ( GameData.session.EncounterQueue.Any() )
			{
				Encounter encounter = GameData.session.EncounterQueue.Peek();

				string message = null;
				// Each victory mask is compared as a whole, so all of its bits must be set in the
				// outcome. Outcomes that match neither mask fall through to the simple win popup.
				if ( (encounter.battleOutcome & BattleOutcome.PlayerVictoryGhostShip) == BattleOutcome.PlayerVictoryGhostShip )
				{
					message = lastHitWithSeaMonster ? "GameOver/Reason/WinGhostShipDefeatedWithKraken/Description" : "GameOver/Reason/WinGhostShipDefeated/Description";
				}
				else if ( (encounter.battleOutcome & BattleOutcome.PlayerVictoryOrlogg) == BattleOutcome.PlayerVictoryOrlogg )
				{
					message = "GameOver/Reason/WinOrloggDefeated/Description";
				}

				if ( message != null )
				{
					gameWonGui.SetText( Locale.Instance.GetString( message ) );
					gameWonGui.Show();

					return;
				}
			}

			battleWonGui.Show();
		}
	}
}
