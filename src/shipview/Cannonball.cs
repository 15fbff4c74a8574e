/*
 * Tracks one pooled projectile's collision state. Initiate resets it and sets owner, position and
 * scale; trigger contacts with the opposing ship then set hit and a hit type, which the shooting
 * code polls on each tween frame.
 */
using EvbeDex;
using UnityEngine;

namespace shipview 
{
	public class Cannonball : MonoBehaviour, IObjectPoolResetableObject
	{
		/// <summary>
		/// Shared across all instances to give each a distinct id suffix for ToString.
		/// </summary>
		public static int counter = 0;

		private string id;
		private int numTimesPooled;
		[HideInInspector] public bool hit;
		[HideInInspector] public Owner owner;
		[HideInInspector] public HitType hitObjectType;

		private void Awake() {
			id = gameObject.name + "_" + counter; 
			counter++;
		}

		public void Reset () {
			hit = false;
			owner = Owner.None;
			hitObjectType = HitType.None;
			// Counts every reset, including each Initiate, for ToString.
			numTimesPooled++;
		}

		public Cannonball Initiate (Owner whoFired, Vector3 position, float scale = 1) {
			Reset();
			owner = whoFired;
			transform.position = position;
			transform.localScale = Vector3.one * scale;
			return this;
		}

		/// <summary>
		/// Only the first qualifying contact counts. Contacts with the shooter's own ship, or with
		/// anything outside the ship layers, are ignored, and ShipRoom counts as the player ship.
		/// Ship parts without one of the four tags don't set hit.
		/// </summary>
		private void OnTriggerEnter (Collider other) {
			if (hit)
				return;
			var layer = other.gameObject.layer;
			var isEnemyShip = layer == LayerMask.NameToLayer("Enemy");
			var isPlayerShip = layer == LayerMask.NameToLayer("Player") || layer == LayerMask.NameToLayer("ShipRoom");

			if ((isPlayerShip && owner == Owner.Player) || (isEnemyShip && owner == Owner.Enemy))
				return;

			if (!isPlayerShip && !isEnemyShip)
				return;

			var tag = other.gameObject.tag;
			var sails = tag == "Sails";
			var hull = tag == "Hull";
			var shield = tag == "Shield";
			var deck = tag == "Deck";
			if (sails || hull || shield || deck) {
				hit = true;

				if (shield) {
					hitObjectType = HitType.Shield;

				} else if (sails) {
					hitObjectType = HitType.Sails;
				}
				else if (hull) {
					hitObjectType = HitType.Hull;
				}
				else if (deck) {
					hitObjectType = HitType.Deck;
				}
			}
		}

		public override string ToString() {
			return "Cannonball" + id + " (pooled: " + numTimesPooled + ")";
		}

		public enum Owner {
			None,
			Player,
			Enemy
		}

		public enum HitType {
			None,
			Hull,
			Sails,
			Shield,
			Deck
		}
	}
}
