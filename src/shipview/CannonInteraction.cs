/*
 * Aims and fires the player's cannons during battle. Each frame it turns the Daydream controller
 * rotation into a ring position ahead of the ship. The ring's distance comes from the controller's
 * angle around X, and its sideways offset comes from the x component of the controller's
 * direction. It gathers the ship's VisualCannons once, hands each one the ring transform and the
 * aiming state, and counts the arc-displaying cannons that are ready. The ring turns ready when
 * any cannon can fire, and the click button or left Ctrl then fires them with a shared aim, a
 * count-based damage multiplier and staggered delays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace shipview {
    public class CannonInteraction : MonoBehaviour {

        CannonAim cannonAimRing;
        Ship ship;
        ShipViewSettings settings;
        List<VisualCannon> cannons = new List<VisualCannon>();

        void Awake() {
            ship = EvbeDex.Find.ComponentOnGameObject<Ship>(this);
            settings = ShipViewSettings.Instance;
        }

        void Start() {
            cannonAimRing = EvbeDex.Find.ComponentOnChild<CannonAim>(this, "CannonAim");
        }
        
        void Update() {

            // Nothing runs until the scene is built and the view is in battle.
            if (!SceneBuilder.SceneIsReady || !ShipViewMode.IsInBattle()) {
                return;
            }

            // Filled on the first battle frame and then kept; a ship with no cannon stations
            // rebuilds an empty list every frame.
            if (cannons.Count == 0) {
                List<Station> cannonStations = ship.GetStationsOfType(StationType.Cannon);
                cannons = new List<VisualCannon>(cannonStations.Count);
                for (int i = 0; i < cannonStations.Count; i++) {
                    cannons.Add(((CannonStation)cannonStations[i]).GetVisualCannon());
                }
            }
            
            Quaternion rightHandRot = TButt.TBDaydreamController.GetRotation();
            Vector3 rightHandDir = rightHandRot * Vector3.forward;
            Debug.DrawRay(Vector3.zero, rightHandDir, Color.yellow);

            // The arccos of the x component gives 0 to 180 degrees, and 90 when pointing straight
            // ahead.
            float x = Mathf.Acos(rightHandDir.x) * Mathf.Rad2Deg;
            float angleFromX = RotationHell.GetAngleAroundX(rightHandRot);
            float t = 0.0f;

            bool playerIsAiming = angleFromX <= 80.0f && angleFromX >= 40.0f;
            if (playerIsAiming) {
                // Angles from 40 to 80 map to t from 0 to 1; an angle of 60 gives t = 0.5.
                t = Mathf.InverseLerp(40.0f, 80.0f, angleFromX);
                // This reduces to 90 - x, so straight ahead becomes 0 and x spans -90 to 90.
                x = -(x - 90.0f) / 40.0f * 40.0f;
                x = GetWrappedAngle(x);
            }

            bool anyCannonDisplayedArc = false;
            int numCannonsThatCanFire = 0;
            for (int i = 0; i < cannons.Count; i++) {
                cannons[i].SetAimTargetPosition(cannonAimRing.transform);
                cannons[i].SetPlayerIsAiming(playerIsAiming);
                if (cannons[i].ShouldDisplayArc) {
                    anyCannonDisplayedArc = true;
                    if (cannons[i].IsReadyToShoot()) {
                        numCannonsThatCanFire++;
                    }
                }
            }

            if (anyCannonDisplayedArc) {
                float dMin = settings.enemyShipDistanceMin;
                float dMax = settings.enemyShipDistanceMax;
                // A t of 0.5 puts the ring halfway between the minimum and maximum enemy
                // distances; when the player is not aiming, t stays 0 and gives the minimum.
                float D = Mathf.Lerp(dMin, dMax, t);
                // While aiming, this reduces to rightHandDir.x times cannonAimSidesMaxAngle; a
                // rightHandDir.x of 0.5 gives half the maximum sideways offset.
                float a = Mathf.Cos((x - 90) * Mathf.Deg2Rad) * ShipViewSettings.Instance.cannonAimSidesMaxAngle;
                float h = -5.875f;
                Vector3 aimTargetPosition = new Vector3(a, h, D);
                // The offset is built in this ship's local space at a fixed height, then moved to
                // world space.
                aimTargetPosition = base.transform.localToWorldMatrix.MultiplyPoint3x4(aimTargetPosition);
                cannonAimRing.transform.position = aimTargetPosition;
                cannonAimRing.SetVisible(true);

                cannonAimRing.SetIsReady(numCannonsThatCanFire > 0);
                if (numCannonsThatCanFire > 0) {
                    if (TButt.TBDaydreamController.GetButtonDown(TButt.TBAVRInputType.ClickButton) || Input.GetKeyDown(KeyCode.LeftControl)) {
                        FireCannons(numCannonsThatCanFire);
                        EvbeDex.SingleInstanceBehavior<ShipViewTracking>.Instance.OnPlayerFiredCannon();
                    }
                }
            }
            else {
                cannonAimRing.gameObject.SetActive(false);
            }
        }

        void FireCannons(int numOfCannons) {
            EvbeDex.Tracking.Track("rg_player_fire_cannons")
                .AddParameter("number_of_cannons_fired", numOfCannons)
                .Submit();

            // This will be shared across all the cannons to guarantee that they'll
            // all shoot the same direction.
            Transform enemyShipTransform = ShipViewGameObjects.Instance.EnemyShip.transform;
            CannonShooting.CannonAimInfo cannonAimInfo = CannonShooting.GetCannonAimInfo(enemyShipTransform, cannonAimRing.transform);

            // Damage modifier
            float cannonDamageModifier;
            // Clamps the count to the array length: with three multipliers, one cannon uses index
            // 0 and five cannons use index 2.
            int modifierArrayIndex = Mathf.Min(numOfCannons, settings.multipleCannonsFireSimultaneouslyMultiplier.Length) - 1;
            cannonDamageModifier = settings.multipleCannonsFireSimultaneouslyMultiplier[modifierArrayIndex];

            // local index
            int index = 0;

            for (int i = 0; i < cannons.Count; i++) {

                // Fires every ready cannon, without the ShouldDisplayArc check that was used for
                // the count.
                if (cannons[i].IsReadyToShoot()) {
                    // The second firing cannon waits 0.2 to 0.3 s, and the third waits 0.4 to 0.5
                    // s.
                    float delay = index * 0.2f + Random.value * 0.1f;
                    CannonShooting.CannonShootInfo shootInfo = CannonShooting.GetShootInfoForCannon(cannonAimInfo, cannons[i].GetCannonballSpawnPoint(), cannons[i].cannonSettings.arcMultiplier, enemyShipTransform, cannonAimRing.transform, base.transform, cannonDamageModifier, false);
                    cannons[i].Shoot(shootInfo, cannonAimInfo, delay); // Pass CannonShootInfo and AimInfo to cannonball
                    index++; // Increment local index, this is only increased if cannon fires
                }

            }
        }

        float GetWrappedAngle(float angle) {
            return angle > 180.0f ? angle - 360.0f : angle;
        }

    }
}
