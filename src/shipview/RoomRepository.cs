/*
 * Keeps the children of its object as inactive room templates keyed by GameObject name; CreateRoom
 * clones the template whose name equals the room type's name. Each clone gets a VisualRoom whose
 * variation slots are filled from child names, lightmap data copied from the template's renderers,
 * its DaydreamMeshRenderer components removed, an optional ladder and a trigger BoxCollider. Awake
 * builds the lookup, so it must run before CreateRoom.
 */
using System.Collections.Generic;
using EvbeDex;
using UnityEngine;

namespace shipview {
    public class RoomRepository : SingleInstanceBehavior<RoomRepository> {
        /// <summary>
        /// Keyed by child name; if two children share a name, the later child wins.
        /// </summary>
        private Dictionary<string, GameObject> objectPerType;
        
        public override void Awake () {
            base.Awake();

            objectPerType = new Dictionary<string, GameObject>();

            Transform parent = transform;
            for (int i = 0, amt = parent.childCount; i < amt; i++) {
                GameObject go = parent.GetChild(i).gameObject;
                // Templates stay inactive, so each clone starts inactive too, and its components
                // wait to initialize until CreateRoom activates it after setup.
                go.SetActive(false);
                string goName = go.name;
                objectPerType[goName] = go;
                go.SetActive(false);
            }
        }
        
        /// <summary>
        /// Creates a GameObject with a VisualRoom component as a child of the passed transform, at the given local position.
        /// Also the variation state is set and if applicable a ladder will be added to the room.
        /// </summary>
        public VisualRoom CreateRoom(ShipLayout.RoomDefinition roomDefinition, Transform parent, Vector3 localPosition) {
            GameObject template;

            RoomType roomType = roomDefinition.type;
            string key = roomType.ToString();

            bool roomFound = objectPerType.TryGetValue(key, out template);

            GameObject instance = Object.Instantiate(template, parent);
            Transform instanceTransform = instance.transform;
            // The template's world rotation becomes the clone's rotation relative to its new
            // parent.
            instanceTransform.localRotation = template.transform.rotation;
            instanceTransform.localPosition = localPosition;

            VisualRoom visualRoom = instance.AddComponent<VisualRoom>();

            // Children are matched by index, which relies on the clone having the same child order
            // as the template.
            for (int i = 0, amt = instanceTransform.childCount; i < amt; i++) {
                Transform templateVariation = template.transform.GetChild(i);
                Transform instanceVariation = instanceTransform.GetChild(i);
                // Every variation is centered on the room's origin.
                instanceVariation.localPosition = Vector3.zero;
                CopyLightingSettings(templateVariation.gameObject, instanceVariation.gameObject);
                InitializeDaydreamRenderer(instanceVariation.gameObject);
                
                string instanceName = $"{instanceVariation.name}";
                
                // For example, a child named with both "Deck" and "Destroy" fills
                // variationOnDeckDestroyed, and a name with neither fills variationNormal. If
                // several children fit one slot, the last one is kept.
                bool isDestroyed = instanceName.Contains("Destroy");
                bool hasDeck = instanceName.Contains("Deck");

                if (isDestroyed && hasDeck) {
                    visualRoom.variationOnDeckDestroyed = instanceVariation.gameObject;
                }
                else if (hasDeck) {
                    visualRoom.variationOnDeck = instanceVariation.gameObject;
                }
                else if (isDestroyed) {
                    visualRoom.variationDestroyed = instanceVariation.gameObject;
                }
                else {
                    visualRoom.variationNormal = instanceVariation.gameObject;
                }
            }
            
            if (roomDefinition.hasLadder) {
                GameObject ladder = Object.Instantiate(ShipViewPrefabs.Instance.ladder, instanceTransform);
                ladder.transform.localScale = Vector3.one;
                // Fixed offset in the room's local space, with the ladder's scale reset to one.
                ladder.transform.localPosition = new Vector3(-2.3f, 0, -0.9f);
            }

            // Only the Deck or the Normal variation is chosen here, based on onDeck.
            VisualRoom.RoomVariationTypes variationType = roomDefinition.onDeck ? VisualRoom.RoomVariationTypes.Deck : VisualRoom.RoomVariationTypes.Normal;
            visualRoom.ShowRoomVariation(variationType);
            
            instance.SetActive(true);
            
            BoxCollider roomCollider = instance.AddComponent<BoxCollider>();
            // The box is only 0.01 deep in z, and as a trigger it detects overlaps without
            // blocking movement.
            roomCollider.center = new Vector3(0, 1.375f, 2.05f);
            roomCollider.size = new Vector3(Ship.roomWidth, Ship.roomHeight, 0.01f);
            roomCollider.isTrigger = true;

            return visualRoom;
        }

        /// <summary>
        /// Pairs renderers by index, which relies on the target being a clone of the source so both
        /// lists come in the same order.
        /// </summary>
        private void CopyLightingSettings (GameObject sourceObject,  GameObject targetObject) {
            Renderer[] sourceRenderers = sourceObject.GetComponentsInChildren<Renderer>();
            Renderer[] targetRenderers = targetObject.GetComponentsInChildren<Renderer>();

            for (int i = 0, amt = sourceRenderers.Length; i < amt; i++) {
                Renderer sourceRenderer = sourceRenderers[i];
                Renderer targetRenderer = targetRenderers[i];
                
                targetRenderer.lightmapIndex = sourceRenderer.lightmapIndex;
                targetRenderer.lightmapScaleOffset = sourceRenderer.lightmapScaleOffset;
                targetRenderer.realtimeLightmapIndex = sourceRenderer.realtimeLightmapIndex;
                targetRenderer.realtimeLightmapScaleOffset = sourceRenderer.realtimeLightmapScaleOffset;
                }
        }

        private void InitializeDaydreamRenderer (GameObject targetObject) {
            // Removes every DaydreamMeshRenderer in the variation; Unity destroys these components
            // at the end of the frame.
            var daydreamRenderer = targetObject.GetComponentsInChildren<daydreamrenderer.DaydreamMeshRenderer>();
            foreach (var comp in daydreamRenderer) {
                Destroy(comp);
            }
        }
    }
}
