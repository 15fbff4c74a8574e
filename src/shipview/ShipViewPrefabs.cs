/*
 * Holds the ship view's prefab, material, animator controller and narrative data references, all
 * assigned in the inspector, behind a static Instance. MakeSingleton sets Instance and
 * DestroySingleton clears it. Unlike the game-object holder, Instance returns null instead of
 * throwing when nothing is registered, and a second registration simply replaces the first.
 */
using narrative.engine;
using UnityEngine;
using UnityEngine.Serialization;

namespace shipview
{
	/// <summary>
	/// Holds references to prefabs used by the shipview.
	/// </summary>
	public class ShipViewPrefabs : CreateSingleton
	{
		public GameObject intruder;
		public GameObject intruderSkeleton;
		public GameObject tooltip;

		public RuntimeAnimatorController enemyshipAnimationController;

		public GameObject explosion;
		public GameObject explosionOnShield;
		public GameObject cannonMuzzle;
		public GameObject enemyCannonball;
		public GameObject enemyShipExplosion;
		public GameObject enemySailExplosion;
		public GameObject cannonballScrap;
		public GameObject cannonballHitWaterSplash;
		public GameObject fire;
		public GameObject ladder;
		public GameObject crewMemberPassedOutEffect;

		public GameObject guiRepairProgress;
		public GameObject guiReloadProgress;
		
		public GameObject stationCargoDisplay;
		public GameObject stationSpellChargeDisplay;
		public GameObject stationShipsWheel;
		
		public GameObject mortarClusterGlowFX;
		public GameObject mortarFireParticle;
		public GameObject fireCannonFireEffect;
		public GameObject shotgunExplosion;
		public GameObject baitCannonHit;

		/// <summary>
		/// FormerlySerializedAs makes Unity read data serialized under the name VoodooPrefabs into
		/// this field, so assets saved with that name keep their array.
		/// </summary>
		[FormerlySerializedAs("VoodooPrefabs")] public GameObject[] voodooPrefabs;

		public GameObject sleepingEffect;
		public GameObject playerShipShield;
		public GameObject playerShipShieldDisappearEffect;
		public GameObject chicken;
		public GameObject healthRegenOnCrew;
		public Material goldSkinOnCrew;
		public Material normalSkinOnCrew;

		public GameObject harpoonShootEffect;
		public GameObject gasEffect;
		public GameObject gasAndFireComboExplosion;
		public GameObject seaMonster;
		public GameObject rain;
		public GameObject customizeRoomButton;
		public GameObject customizeRoomInfoButton;

		public GameObject customizeRoomGui;
		public GameObject sickCrewMemberEffect;
		public GameObject ghostShipReappearWithEffect;

		public GameObject tutorialArrowDown;
		public GameObject tutorialArrowForward;
		public GameObject tutorialRaiseArmObject;
		public GameObject tutorialTooltip;
		public GameObject tutorialNarrator;
		public GameObject tutorialSpeechObject;
		public GameObject tutorialNarrativeEngineObject;
		public NarrativeEngineData tutorialNarrativeData;

		/// <summary>
		/// This field is static, so only one holder can be reached at a time, and the last one
		/// registered wins.
		/// </summary>
		private static ShipViewPrefabs instance;

		public static ShipViewPrefabs Instance
		{
			get { return instance; }
		}

		public override void MakeSingleton()
		{
			instance = this;
		}

		public override void DestroySingleton()
		{
			// This clears the instance in every case, even when another holder registered after
			// this one.
			instance = null;
		}
	}
}
