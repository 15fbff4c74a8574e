/*
 * Creates the in-shop GameObject for an inventory type from a list of prefabs set in the
 * inspector. Entries are turned into a lookup table on first use, and a type without a prefab gets
 * a text label with the type's name in its place.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemVisuals : MonoBehaviour {
	[System.Serializable]
	public struct Entry {
		public Inventory.InventoryType type;
		public GameObject prefab;
	}

	[SerializeField]
	public Entry[] items;
	private Dictionary<Inventory.InventoryType, GameObject> itemsPerType;


	public GameObject CreateGameObject(Inventory.InventoryType type, Transform parent) {
		// The lookup table is built once, on the first call, and reused after that.
		if (itemsPerType == null) {
			itemsPerType = GenerateDictionary();
		}

		GameObject itemPrefab;
		if (itemsPerType.TryGetValue(type, out itemPrefab)) {
			return Instantiate(itemPrefab, parent);
		}

		// A type without a prefab is reported once per call and gets a text label, so the slot
		// still shows something.
		var typeAsString = type.ToString();
		EvbeDex.Tracking.Track("rg_error_shop_missing_visual")
		                 .AddParameter("item_type", typeAsString)
		                 .Submit();

		Debug.LogWarningFormat("Failed to find prefab for type {0}", type);
		var go = new GameObject(typeAsString);
		go.transform.SetParent(parent);
		var textMesh = go.AddComponent<TextMesh>();
		textMesh.text = typeAsString;
		textMesh.anchor = TextAnchor.LowerCenter;
		textMesh.characterSize = 0.1f;
		return go;
	}

	public Dictionary<Inventory.InventoryType, GameObject> GenerateDictionary() {
		var result = new Dictionary<Inventory.InventoryType, GameObject>(items.Length);
		for (int i = 0, c = items.Length; i < c; i++) {
			var prefab = items[i].prefab;
			// Entries without a prefab are skipped, and for a repeated type the later entry wins.
			if (prefab == null) {
				continue;
			}
			result[items[i].type] = prefab;
		}
		return result;
	}
}
