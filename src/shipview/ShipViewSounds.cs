/*
 * Chooses the background music when the component starts and plays named MasterAudio sounds and
 * custom events in response to game events. Start picks the calm playlist in management mode. In
 * battle it picks a playlist from the ship type at the front of the session's encounter queue, and
 * falls back to a random one. In battle it also subscribes to ShipViewMode.OnShipViewModeChanged
 * so that a switch to management restores the calm playlist. That handler unsubscribes itself
 * after the first switch, and OnDestroy unsubscribes as well. Most handlers place their sound at
 * this component's transform rather than at the transform they are passed.
 */
using System;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using EvbeDex;

namespace shipview
{
	public class ShipViewSounds : SingleInstanceBehavior<ShipViewSounds>
	{
		void Start()
		{
			if ( ShipViewMode.IsInManagement() )
			{
				MasterAudio.StartPlaylist( "CalmSea" );
			}
			else
			{
				// Any() is checked before each Peek, so an empty queue skips both special
				// playlists and reaches the random choice instead of peeking into nothing.
				if (GameData.session.EncounterQueue.Any() && GameData.session.EncounterQueue.Peek().shipType ==
				    TetraAiShipType.GhostShip)
				{
					OnGhostShipBattle();
				}
				else if (GameData.session.EncounterQueue.Any() && GameData.session.EncounterQueue.Peek().shipType ==
				         TetraAiShipType.Orlogg)
				{
					OnOrloggBattle();
				}
				else
				{
					string[] choices = {"Ghost", "Folk4"};
					// Random.Range with int arguments excludes the upper bound, so the index is 0
					// or 1 with equal chance.
					var randomChoice = choices[UnityEngine.Random.Range(0, choices.Length)];
					MasterAudio.StartPlaylist(randomChoice);
				}

				// Subscribes only in the battle branch, because management mode already started
				// the calm playlist above.
				ShipViewMode.OnShipViewModeChanged += OnStartManagementMode;
			}


		}


		public void OnGhostShipBattle()
		{
			MasterAudio.StartPlaylist("GhostShipNew");
		}

		public void OnOrloggBattle()
		{
			MasterAudio.StartPlaylist("Combat");
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Removing a handler that is not attached is a no-op for C# events. This covers
			// management starts, which never subscribed, and battles that already unsubscribed on
			// switching.
			ShipViewMode.OnShipViewModeChanged -= OnStartManagementMode;
		}

		void OnStartManagementMode( ShipViewMode.Mode mode )
		{
			if ( mode == ShipViewMode.Mode.Management )
			{
				MasterAudio.StartPlaylist("CalmSea");
				// Unsubscribing here means later mode changes do not restart the calm playlist.
				ShipViewMode.OnShipViewModeChanged -= OnStartManagementMode;
			}
		}

		// OnDudeHighlighted, Args: Transform t, int dudeId
		public void OnDudeHighlighted( Transform t, int dudeId )
		{}

		public void OnRoomHighlighted( Transform t )
		{}

		public void OnRoomSelectionCanceled()
		{}


		// Fight
		public void OnSeaMonsterRoar( Transform t )
		{
			// Both sounds play at the passed transform t.
			MasterAudio.PlaySound3DAtTransformAndForget( "Monster", t );
			MasterAudio.PlaySound3DAtTransformAndForget( "KrakenSurface", t );
		}

		
		public void OnSeaMonsterHitEnemy( Transform t )
		{
			// The explosion and debris play at this component's transform, while the monster
			// sounds below play at t.
			MasterAudio.PlaySound3DAtTransformAndForget( "EnemyExplosionHit", transform );
			MasterAudio.PlaySound3DAtTransformAndForget( "EnemyHitDebris", transform );
			
			MasterAudio.PlaySound3DAtTransformAndForget( "Monster", t );
			MasterAudio.PlaySound3DAtTransformAndForget( "KrakenSurface", t );
		}

		public void OnSpellActivated(Transform t, string voodooType)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("OnSpellActivated",transform);
		}

		public void OnSpellDeactivated(Transform t, string voodooType)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("OnSpellDeactivated", transform);
		}

		public void OnSpellChargeStarted(string voodooType)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("OnSpellChargeStarted",transform);
		}

		public void OnSpellChargeCanceled(string voodooType)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("OnSpellChargeCanceled", transform);
		}

		public void OnSpellCooldownStarted(string voodooType)
		{

		}

		public void OnSpellCooldownFinished(string voodooType)
		{
		}


		public void OnDudeSelected( Transform t, int dudeId )
		{
			// The sound name is built by appending dudeId. For example, dudeId 3 gives
			// "Acknowledgment_select_crew_03" and dudeId 12 gives
			// "Acknowledgment_select_crew_012", so a sound group with that exact name must exist.
			MasterAudio.PlaySound3DAtTransformAndForget("Acknowledgment_select_crew_0" + dudeId, transform);
		}

		public void OnFireCannon( Transform t, string cannonType )
		{
			// The cannonType string is used directly as the MasterAudio sound group name.
			MasterAudio.PlaySound3DAtTransformAndForget(cannonType, transform);
			MasterAudio.PlaySound3DAtTransformAndForget("Let_Em_Have_It_Crew_00", transform);
		}

		public void OnEnemyCannonHitUs( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "ShipHitShip", transform );
			MasterAudio.PlaySound3DAtTransformAndForget( "Shipexplosionlarge", transform );
			MasterAudio.PlaySound3DAtTransformAndForget("Take_Cover_Crew_00", transform);
		}

		public void OnEnemyCannonHitShield( Transform transform )
		{
		}

		public void OnFireGasExplosion( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "GasExplosion", t );
		}

		public void OnMachineGunWindUpStart( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "CannonSpinn", transform );
		}

		public void OnMachineGunWindUpStop( Transform t )
		{
			// Fades every playing instance of "CannonSpinn" over 0.5 seconds, not only the one
			// started by the matching wind-up.
			MasterAudio.FadeOutAllOfSound( "CannonSpinn", 0.5f );
		}

		public void OnFireStarted( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "ShipBell", transform );
			MasterAudio.PlaySound3DAtTransformAndForget( "Fire_action_crew_00", transform );
		}

		public void OnFireExtinguished( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "Ship_repaired", transform );
		}

		public void OnDudeDied( Transform t, int dudeId )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "Death_Crew_00", transform );
		}


		public void OnEnemyShipSinking( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "CombatShipDestroyed", transform );
			MasterAudio.PlaySound3DAtTransformAndForget( "Sunk_Enemy_Ship", transform );
			// Besides the two one-shot sounds, this raises the MasterAudio custom event "Winning",
			// for whatever listeners are configured for it.
			MasterAudio.FireCustomEvent("Winning", transform);
		}

		public void OnPlayerLost()
		{
			MasterAudio.FireCustomEvent("Lost", transform);
		}



		// Enemy
		public void OnEnemyShipFireCannons( Transform t, string cannonType )
		{
			// As with the player's cannons, cannonType names the sound group.
			MasterAudio.PlaySound3DAtTransformAndForget( cannonType, transform); 
		}

		public void OnEnemyCannonballSpawned( Transform t )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "TrailSound", transform );
		}

		public void OnEnemyCannonballRemoved( Transform t )
		{
			// Fades every "TrailSound" instance over 0.1 seconds, including the trails of other
			// cannonballs still in flight.
			MasterAudio.FadeOutAllOfSound( "TrailSound", 0.1f );
		}

		public void OnHitEnemyShip( Transform t, string cannonType )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "EnemyExplosionHit", transform );
			MasterAudio.PlaySound3DAtTransformAndForget( "EnemyHitDebris", transform );
		}

		public void OnIntrudersEnterOurShip()
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "Boarders", transform );
			// Raises a custom event alongside the boarding sound; the matching "changefolk4track"
			// event is fired when all intruders have left.
			MasterAudio.FireCustomEvent("changefolkintruders", transform);
		}

		public void OnCannonballHitsWater( Transform t, string cannonType )
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "WaterSplash", transform );
		}


		// Fight
		public void OnAllIntrudersLeftOurShip()
		{
			MasterAudio.FireCustomEvent("changefolk4track", transform);
		}

		public void OnIntruderFightDude( Transform intruderTrans )
		{
			MasterAudio.PlaySound3DAtTransformAndForget("SwordFightShipView", transform);
		}

		public void OnIntruderDied(Transform t)
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "Death_crew_00", transform );
			MasterAudio.PlaySound3DAtTransformAndForget( "Positive_reaction_Crew_00", transform );
		}

		public void OnIntruderEscaped()
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "on_intruders_boarded_left_ship", transform );
		}

		public void OnDudeAttackIntruder(Transform t, int dudeId)
		{
			MasterAudio.PlaySound3DAtTransformAndForget( "SwordFightShipView", transform );
		}
	}
}
