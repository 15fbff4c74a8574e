/*
 * Runs the port shop scene: it fills numbered item slots with offers drawn from the current
 * encounter's port loot table, places them in random slots, and lets the player inspect and buy
 * them through a shared popup. Awake loads the item visuals and the popup and creates the pointer
 * interaction, and Start relies on all three when it wires the slots, exits and repair station.
 * Selecting a slot stores its index in selectedSlot and opens the popup, whose buy button calls
 * BuySelected. Each purchase changes the session inventory and is also added to purchaseDelta,
 * which OnDestroy reports when the scene closes. A tutorial variant offers a single fixed cannon
 * and blocks leaving until the tutorial sequence is finished.
 */
using encounters4;
using GameParameters;
using narrative.engine;
using EvbeDex;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Shop : MonoBehaviour {
	/// <summary>
	/// One offer in the shop; it is a struct, so code that edits a copy must write it back into its
	/// slot.
	/// </summary>
	public struct Item {
		public Inventory.InventoryType type;
		public GameObject visual;

		public GameObject explanationGIF;

		// We make these qualities optional so that more variety can be
		// introduced in the future
		public int numberOfItemsAvailable;
		/// <summary>
		/// Gold charged for one purchase, which hands over itemsPerTransaction units.
		/// </summary>
		public int pricePerPurchase;
		public int itemsPerTransaction;

		public Item(Inventory.InventoryType type, GameObject visual, GameObject explanationGIF, int numberOfItemsAvailable, int pricePerPurchase, int itemsPerTransaction) {
			this.type = type;
			this.visual = visual;
			this.explanationGIF = explanationGIF;
			this.numberOfItemsAvailable = numberOfItemsAvailable;
			this.pricePerPurchase = pricePerPurchase;
			this.itemsPerTransaction = itemsPerTransaction;
		}

		/// <summary>
		/// Returns the stored price unchanged, so the popup and BuySelected charge the same amount.
		/// </summary>
		public int GetOfferPrice() {
			return this.pricePerPurchase;
		}
	}

	/// <summary>
	/// One physical place in the shop level; item is null when the slot holds nothing or has sold
	/// out.
	/// </summary>
	public struct ItemSlot {
		public Transform itemParent;
		public GameObject highlight;

		public Item? item;
	}

	/// <summary>
	/// Reports the popup as showing while its GameObject is active, whether or not anything is
	/// selected.
	/// </summary>
	public bool IsShowingPopup {
		get {
			return popup.gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Static so the popup's close button can use it as a callback; does nothing once the shop is
	/// destroyed and instance is null.
	/// </summary>
	public static void Deselect() {
		if(instance != null) {
			instance.objectInteraction.Deselect();
		}
	}

	/// <summary>
	/// Must run before Start, which uses popup, visuals and objectInteraction without checking
	/// them.
	/// </summary>
	void Awake() {
		instance = this;
		// Collects everything bought during this visit; OnDestroy reads it for the end-of-port
		// event.
		this.purchaseDelta = new GameStateDelta();

		var visualPrefab = Resources.Load<GameObject>("Shop/ShopItems");
		visuals = EvbeDex.Find.ComponentOnGameObject<ShopItemVisuals>(this, visualPrefab);

		buyDialog = EvbeDex.Find.ChildByName(this, "InspectShopItemPopup");
		popup = EvbeDex.Find.ComponentOnGameObject<InspectShopItemPopup>(this, buyDialog);

		GvrPointerPhysicsRaycaster raycaster = EvbeDex.Find.ComponentOnGameObject<GvrPointerPhysicsRaycaster>(this);
		objectInteraction = new ObjectInteraction(raycaster);			
	}

	void Start() {
		// Hidden first so no popup shows until the player selects something.
		popup.Hide();

		// Setup interaction with stuff in shop level.
		Transform itemHolder = EvbeDex.Find.ChildTransformByName(this, "Items");
		// Each child of "Items" becomes one slot, so the number of offers that can be shown is
		// capped by this count.
		int numberOfSlots = itemHolder.childCount;

		slots = new ItemSlot[numberOfSlots];

		for(int itemIndex = 0; itemIndex < numberOfSlots; itemIndex++) {
			Transform itemChildTransform = itemHolder.GetChild(itemIndex);

			slots[itemIndex].itemParent = itemChildTransform;
			// Slots start hidden and are turned on only when an item is placed in them.
			itemChildTransform.gameObject.SetActive(false);

			// The collider name uses the slot index with two digits, so index 3 looks for
			// "Collider03".
			Transform collider = EvbeDex.Find.ChildTransformByName(this, itemChildTransform, "Collider" + string.Format("{0:00}", itemIndex));
			var interactive = collider.gameObject.AddComponent<InteractiveObject>();

			// Done in a separate method so every set of callbacks captures its own slot index.
			CreateSelectionFunctions(itemIndex, interactive);

			slots[itemIndex].highlight = EvbeDex.Find.ChildTransformByName(this, itemChildTransform, "Highlight").gameObject;
			slots[itemIndex].highlight.SetActive(false);
		}


		// Connect gameobject functionality 
		var toCabinHighLight = EvbeDex.Find.ChildByName(this, toCabin.gameObject, "Highlight");
		toCabinHighLight.SetActive(false);
		toCabin.setSelectionState = (state) => {
			toCabinHighLight.SetActive(state == InteractiveObject.SelectionState.Highlighted);
			EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonHover();
		};
		toCabin.onSelect = () => {
			// In the tutorial the cabin exit returns before loading, so the player stays in the
			// shop.
			if (isTutorialEncounter)
			{
				//Tutorial specific - We don't want to deselect the cabin explicitly
				return;
			}
			TetraScenes.LoadCaptainsCabin();
		};

		var toShipHighLight = EvbeDex.Find.ChildByName(this, toShip.gameObject, "Highlight");
		toShipHighLight.SetActive(false);
		toShip.setSelectionState = (state) => {
			toShipHighLight.SetActive(state == InteractiveObject.SelectionState.Highlighted);
			EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonHover();
		};
		toShip.onSelect = () => {
			// Blocks leaving for the ship until CanLeave allows it, which in the tutorial means
			// after OnFinishedTutorial.
			if (!CanLeave())
			{
				return;
			}
			TetraScenes.LoadShipViewManagementMode();
			if(isTutorialEncounter == true)
            {
				EvbeDex.Tracking.Track("rg_tutorial_management_purchase_finished")
					.Submit();
            }
		};

		var repairShipHighLight = EvbeDex.Find.ChildByName(this, repair.gameObject, "Highlight");
		repairShipHighLight.SetActive(false);
		// The repair station gives no hover feedback during the tutorial and ignores selection
		// there.
		repair.setSelectionState = (state) => {
			if (isTutorialEncounter == false)
			{
				repairShipHighLight.SetActive(state == InteractiveObject.SelectionState.Highlighted);
				EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonHover();
			}
		};
		repair.onSelect = () => {
			if (isTutorialEncounter == false)
			{
				InspectShipRepair();
				EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnShipRepair();
			}
		};
		// Enabled only after every interactive object has its callbacks.
		objectInteraction.Enable();

		// Seeded from the playthrough, map and nav point hashes, so the random draws below depend
		// only on those three values.
		TetraMath.Random rng = new TetraMath.Random(
			TetraMath.HashFnv1a32(GameData.session.PlaythroughHash,
			                      GameData.session.MapState.currentHash,
			                      GameData.session.MapState.currentNavPointHash));

		//load encounter and loot table
		GameStateDelta portOffer;
		GameParameters.LootTable.LootTableEntry loot;
		// A queued encounter supplies the port's loot table; without one the scene logs an error
		// and draws a random port encounter instead.
		if (GameData.session.EncounterQueue.Any())
        {
			loot = GameData.session.portLootTable;

			//check if we have a loot table for cannon purchase - this means, that this is the port used in the tutorial
			if(loot.PFood == 0 )
            {
				isTutorialEncounter = true;
				this.gameObject.AddComponent<ShopTutorialInteraction>();
			}
		}
		else
        {
			Debug.LogError("[Shop::Start] Entered port without an ongoing encounter!");

			//debugMode fallback - load random encounter
			var encounterEntry = EncounterUtils.RandomizeNonShipEncounter(rng, TetraMapType.Invalid, EncounterType.Port);
			loot = encounterEntry.lootGain;
		}
		// The offers come from the loot table and the seeded rng, so they are drawn after rng has
		// been created.
		portOffer = EncounterUtils.RandomizePortOffers(GameData.session, rng, loot);

		List<KeyValuePair<Inventory.InventoryType, int>> itemPairs = new List<KeyValuePair<Inventory.InventoryType, int>>();

		foreach (var item in portOffer.inventoryAmount)
		{

			int itemCounter = item.Value;
			// Only types with a positive amount become offers; zero or negative amounts are
			// dropped.
			if (itemCounter > 0)
			{
				itemPairs.Add(item);
			}
		}

		Item[] itemsInLevel;
		itemsInLevel = new Item[itemPairs.Count];

		//create items - standard shop
		if (isTutorialEncounter == false)
		{
			// Price and units per purchase start at 5 and 1, and those defaults stay in place for
			// any type that none of the branches below matches.
			for (int itemIndex = 0; itemIndex < itemPairs.Count; itemIndex++)
			{
				int price = 5;
				int itemsPerPurchase = 1;
				
				// Cargo type is checked before cannon and voodoo type, so a key with a matching
				// cargo type is priced as cargo.
				if (itemPairs[itemIndex].Key.cargoType == Inventory.CargoType.Food)
				{
					price = TweakData.foodCost;
					itemsPerPurchase = TweakData.foodPerPurchase;
				}
				else if (itemPairs[itemIndex].Key.cargoType == Inventory.CargoType.Ammo)
				{
					price = TweakData.ammoCost;
					itemsPerPurchase = TweakData.ammoPerPurchase;
				}
				else if (itemPairs[itemIndex].Key.cargoType == Inventory.CargoType.SpellCharge)
				{
					price = TweakData.spellChargeCost;
					itemsPerPurchase = TweakData.spellChargePerPurchase;
				}
				else if (itemPairs[itemIndex].Key.cannonType != 0)
				{
					// Uses the base cost of the first cannon table row whose ID matches; with no
					// match the default price of 5 stays.
					for (int i = 0; i < GameParameters.CannonTable.cannons.Length; i++)
					{
						if (GameParameters.CannonTable.cannons[i].ID == itemPairs[itemIndex].Key.cannonType)
						{
							price = GameParameters.CannonTable.cannons[i].baseCost;
							break;
						}
					}
				}
				else if (itemPairs[itemIndex].Key.voodooType != 0)
				{
					// Voodoo items are priced like cannons, from the first spell table row with a
					// matching ID.
					for (int i = 0; i < GameParameters.SpellTable.spells.Length; i++)
					{
						if (GameParameters.SpellTable.spells[i].ID == itemPairs[itemIndex].Key.voodooType)
						{
							price = GameParameters.SpellTable.spells[i].baseCost;
							break;
						}
					}
				}

				// Visual and explanation GIF stay null here and are filled in when the item is
				// placed in a slot.
				itemsInLevel[itemIndex] = new Item(itemPairs[itemIndex].Key, null, null, itemPairs[itemIndex].Value, price, itemsPerPurchase);
			}
		}
		else
        {
			//create items - tutorial overload

			int price = 0;

			for (int i = 0; i < GameParameters.CannonTable.cannons.Length; i++)
			{
				if (GameParameters.CannonTable.cannons[i].ID == Inventory.CannonType.SailSlasher_E_SailSlasher)
				{
					price = GameParameters.CannonTable.cannons[i].baseCost;
					break;
				}
			}

			itemsInLevel[0] = new Item(Inventory.CannonType.SailSlasher_E_SailSlasher, null, null, 1, price, 1);
		}


		// Randomize where each item will be located in the shop level!
		// (tutorial sets number to higher then available slots)
		List<int> openSlotIndices = new List<int>();
		for(int slotIndex = 0; slotIndex < slots.Length; slotIndex++) {
			openSlotIndices.Add(slotIndex);
		}

		// Picks a random open slot for each item, then moves the last open index into the picked
		// position and drops the tail, so every item gets a distinct slot; with open slots
		// [0,1,2,3] and randomIndex 1, slot 1 is used and [0,3,2] remains.
		for(int itemIndex = 0, numberOfGeneratedItems = itemsInLevel.Length; itemIndex < numberOfGeneratedItems; itemIndex++) {
			// The tutorial always takes open index 5, so its slot layout needs at least six slots.
			int randomIndex = isTutorialEncounter == true ? 5 : rng.RandRange(openSlotIndices.Count);
			int slotIndex = openSlotIndices[randomIndex];
			openSlotIndices[randomIndex] = openSlotIndices[openSlotIndices.Count - 1];
			openSlotIndices.RemoveAt(openSlotIndices.Count - 1);

			Item generatedItem = itemsInLevel[itemIndex];
			// Creates the visual under the slot's parent and centres it on that parent.
			generatedItem.visual = visuals.CreateGameObject(generatedItem.type, slots[slotIndex].itemParent);
			generatedItem.visual.transform.localPosition = Vector3.zero;

			// The search includes inactive children, so a GIF that starts hidden is still found
			// and handed to the popup.
			TextureImageSequence foundGIF = generatedItem.visual.GetComponentInChildren<TextureImageSequence>(true);
			if (foundGIF != null) {
				generatedItem.explanationGIF = foundGIF.gameObject;
			}
			
			// The local copy is written back because Item is a struct and the visual and GIF were
			// set only on that copy.
			slots[slotIndex].item = generatedItem;
			slots[slotIndex].itemParent.gameObject.SetActive(true);
		}

		// The greeting coroutine waits two seconds before starting its narrative.
		StartCoroutine(GreetPlayer());
		EvbeDex.Tracking.Track("rg_port_started")
		                 .AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString())
		                 .AddParameter("player_shiphealth", GameData.session.ShipHealthAmount)
		                 .AddParameter("player_ammo", GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo))
		                 .AddParameter("player_food", GameData.session.GetInventoryAmount(Inventory.CargoType.Food))
		                 .AddParameter("player_gold", GameData.session.GetInventoryAmount(Inventory.CargoType.Gold))
		                 .AddParameter("player_spellcharge", GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge))
		                 .Submit();
	}

	void OnDestroy() {
		// Disabled before instance is cleared, so pointer processing ends together with the shop.
		objectInteraction.Disable();
		instance = null;

		EvbeDex.Tracking.Track("rg_port_ended")
		                 .AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString())
		                 .AddParameter("player_shiphealth", GameData.session.ShipHealthAmount)
		                 .AddParameter("player_ammo", GameData.session.GetInventoryAmount(Inventory.CargoType.Ammo))
		                 .AddParameter("player_food", GameData.session.GetInventoryAmount(Inventory.CargoType.Food))
		                 .AddParameter("player_gold", GameData.session.GetInventoryAmount(Inventory.CargoType.Gold))
		                 .AddParameter("player_spellcharge", GameData.session.GetInventoryAmount(Inventory.CargoType.SpellCharge))
		                 .AddParameter("player_gold_spent", this.purchaseDelta.inventoryAmount[Inventory.CargoType.Gold])
		                 .AddParameter("player_shiphealth_purchased", this.purchaseDelta.shipHealthAmount)
		                 .AddParameter("player_ammo_purchased", this.purchaseDelta.inventoryAmount[Inventory.CargoType.Ammo])
		                 .AddParameter("player_food_purchased", this.purchaseDelta.inventoryAmount[Inventory.CargoType.Food])
		                 .AddParameter("player_spellcharge_purchased", this.purchaseDelta.inventoryAmount[Inventory.CargoType.SpellCharge])
		                 .AddParameter("player_cannon_purchased", this.purchaseDelta.inventoryAmount.Count(kv => kv.Key.mainType == Inventory.MainType.Cannon && kv.Value > 0))
		                 .AddParameter("player_voodoo_purchased", this.purchaseDelta.inventoryAmount.Count(kv => kv.Key.mainType == Inventory.MainType.Voodoo && kv.Value > 0))
		                 .Submit();
	}

	void Update() {
		// Pointer raycasts and selection callbacks are handled once per frame here.
		objectInteraction.Process();
	}

	public bool IsTutorialEncounter()
    {
		return this.isTutorialEncounter;
    }

	public void OnFinishedTutorial()
    {
		this.finishedTutorialSequence = true;
    }

	public bool CanLeave()
    {
		// True outside the tutorial; inside it, true only once finishedTutorialSequence has been
		// set.
		return this.isTutorialEncounter == false || (this.isTutorialEncounter == true && this.finishedTutorialSequence == true);
    }

	/// <summary>
	/// Can be used to retrieve the first slot in the ship we currently are docked in
	/// that contains an item that we can use for tutorial purposes
	/// </summary>
	public int GetFirstSlotNumberWithItem()
    {
		// Returns the lowest slot index that holds an item, or -1 when every slot is empty.
		for (int slotIndex = 0; slotIndex < this.slots.Length; slotIndex++)
		{
			if (this.slots[slotIndex].item.HasValue == true)
			{
				return slotIndex;
			}
		}
		return -1;
	}

	/// <summary>
	/// index must lie within the slots array; the result is null for an empty or sold-out slot.
	/// </summary>
	public Item? GetItemForSlot(int index)
    {
		return this.slots[index].item;
    }

	string GetLocalizedString(string key) {
		return Singleton<Locale>.Instance.GetString(key);
	}

	IEnumerator GreetPlayer() {
		// Wait 2 seconds before letting the crow say something
		yield return new WaitForSeconds(2.0f);
		// narrativeShopKeeperGreeting is assigned in the inspector and started only after the
		// delay.
		SingleInstanceBehavior<narrative.engine.NarrativeEnginePlayer>.Instance.Start(narrativeShopKeeperGreeting);
	}

	/// <summary>
	/// Picks the shopkeeper line for the bought type, checking cannons first, then voodoo, then
	/// ammo and spell charges; any other cargo gets the food line.
	/// </summary>
	void CommentOnPlayerPurchase(Item boughtItem) {
		var selectedNarrativeOnBuy = narrativeShopKeeperBuy;

		if (boughtItem.type.mainType == Inventory.MainType.Cannon) {
			selectedNarrativeOnBuy = narrativeShopKeeperBuyCannon;
		} else if (boughtItem.type.mainType == Inventory.MainType.Voodoo) {
			// Two particular voodoo items have their own lines; all other voodoo uses the general
			// voodoo line.
			if (boughtItem.type.voodooType == Inventory.VoodooType.FortunesFriend) {
				selectedNarrativeOnBuy = narrativeShopKeeperBuyTradersHavenItem;
			} else if (boughtItem.type.voodooType == Inventory.VoodooType.CursedCompass) {
				selectedNarrativeOnBuy = narrativeShopKeeperBuyPiratesCoveItem;
			} else {
				selectedNarrativeOnBuy = narrativeShopKeeperBuyVoodoo;
			}
		} else if (boughtItem.type.cargoType == Inventory.CargoType.Ammo) {
			selectedNarrativeOnBuy = narrativeShopKeeperBuyAmmo;
		} else if (boughtItem.type.cargoType == Inventory.CargoType.SpellCharge) {
			selectedNarrativeOnBuy = narrativeShopKeeperBuySpellCharges;
		} else {
			selectedNarrativeOnBuy = narrativeShopKeeperBuyFood;
		}

		SingleInstanceBehavior<narrative.engine.NarrativeEnginePlayer>.Instance.Start(selectedNarrativeOnBuy);
	}

	void CommentOnSpellRecharge() {
		SingleInstanceBehavior<narrative.engine.NarrativeEnginePlayer>.Instance.Start(narrativeShopKeeperBuySpellCharges);
	}

	void CommentOnShipRepair() {
		SingleInstanceBehavior<narrative.engine.NarrativeEnginePlayer>.Instance.Start(narrativeShopKeeperBuyShipRepair);
	}

	/// <summary>
	/// Called only from the popup's buy button, which is set up by InspectItem after a slot was
	/// selected, so selectedSlot and the slot's item both have values here.
	/// </summary>
	void BuySelected() {
		int slotIndex = selectedSlot.Value;
		ItemSlot slot = slots[slotIndex];
		Item slotItem = slot.item.Value;

		int currentPrice = slotItem.GetOfferPrice();

		// The same change goes into purchaseDelta for the end-of-visit report and into the
		// session, where it actually takes effect.
		purchaseDelta.inventoryAmount[slotItem.type] += slotItem.itemsPerTransaction;
		purchaseDelta.inventoryAmount[Inventory.CargoType.Gold] -= currentPrice;
		Debug.LogFormat("Buying {0}", slotItem.type);
		GameData.session.ChangeInventoryAmount(slotItem.type, slotItem.itemsPerTransaction);
		GameData.session.ChangeInventoryAmount(Inventory.CargoType.Gold, -currentPrice);

		switch (slotItem.type.mainType) {
			case Inventory.MainType.Cargo:
				GameData.session.OnCargoPurchase(slotItem.type.cargoType, slotItem.itemsPerTransaction);
				break;
			case Inventory.MainType.Cannon:
				Tracking.Track("rg_port_purchase_cannon")
				        .AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString())
				        .AddParameter("type", slotItem.type.cannonType.ToString())
				        .AddParameter("cost", currentPrice)
				        .Submit();
				break;
			case Inventory.MainType.Voodoo:
				// Buying a voodoo item also grants extra spell charges, recorded as a spell charge
				// purchase.
				GameData.session.ChangeInventoryAmount(Inventory.CargoType.SpellCharge, TweakData.spellChargesIncludedPerSpellPurchase);
				GameData.session.OnCargoPurchase(Inventory.CargoType.SpellCharge, TweakData.spellChargesIncludedPerSpellPurchase);

				Tracking.Track("rg_port_purchase_voodoo")
				        .AddParameter("player_ship_id", GameData.session.PlayerShipId.ToString())
				        .AddParameter("type", slotItem.type.voodooType.ToString())
				        .AddParameter("cost", currentPrice)
				        .Submit();
				break;
		}

		// Stock drops by the units handed over; with 5 in stock and 2 per purchase it goes 5, 3,
		// 1, and at 1 the next purchase is cut to 1 unit, which empties the slot.
		slotItem.numberOfItemsAvailable -= slotItem.itemsPerTransaction;
		if (slotItem.numberOfItemsAvailable == 0) {
			// A sold-out slot loses its visual, is hidden and set to null, and the selection is
			// cleared, which hides the popup.
			Object.Destroy(slotItem.visual);
			slots[slotIndex].itemParent.gameObject.SetActive(false);
			slots[slotIndex].item = null;
			objectInteraction.Deselect();
		} else {
			if (slotItem.numberOfItemsAvailable < slotItem.itemsPerTransaction) {
				slotItem.itemsPerTransaction = slotItem.numberOfItemsAvailable;
			}

			// The changed copy is written back, and the popup is rebuilt so it shows the new
			// stock, units and affordability.
			slots[slotIndex].item = slotItem;
			InspectItem(slotIndex);
		}

		Debug.LogFormat("Now have {0} {1} and {2} gold. Left in stock: {3}",
		                GameData.session.GetInventoryAmount(slotItem.type),
		                slotItem.type,
		                GameData.session.GetInventoryAmount(Inventory.CargoType.Gold),
		                slotItem.numberOfItemsAvailable);

		CommentOnPlayerPurchase(slotItem);
	}

	void CreateSelectionFunctions(int itemIndex, InteractiveObject interactive) {
		// Only the Highlighted state shows the slot's highlight and plays the hover sound; every
		// other state hides the highlight.
		interactive.setSelectionState = (state) => {
			if(state == InteractiveObject.SelectionState.Highlighted) {
				Transform highlight = slots[itemIndex].highlight.transform;
				Transform parent = slots[itemIndex].itemParent;
				// The highlight is moved onto the slot's item parent before it is shown.
				highlight.position = parent.position;
                slots[itemIndex].highlight.SetActive(true);
				EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonHover();
			} else {
				slots[itemIndex].highlight.SetActive(false);
			}
		};
		interactive.onSelect = () => {
			// The index is stored first because BuySelected reads selectedSlot when the buy button
			// is pressed.
			selectedSlot = itemIndex;
			EvbeDex.SingleInstanceBehavior<UiSounds>.Instance.OnButtonClick();
			InspectItem(itemIndex);

		};
		interactive.onDeselect = () => {
			// Clears selectedSlot only when it still points at this slot, so deselecting an old
			// slot never removes a newer selection.
			if (itemIndex == selectedSlot) {
				selectedSlot = null;
			}

			popup.Hide();
		};
	}

	void InspectItem(int slotIndex) {
		Item item = slots[slotIndex].item.Value;
		// The type's string is the localization key, and " x" plus the unit count is added only
		// when more than one unit changes hands, for example " x3".
		popup.SetName(GetLocalizedString(item.type.ToString()) + (item.itemsPerTransaction > 1 ? " x" + item.itemsPerTransaction : string.Empty));
		popup.SetInfoText(GetLocalizedString(item.type + "/Description"));

		int playerMoney = GameData.session.GetInventoryAmount(Inventory.CargoType.Gold);
		int currentPrice = item.GetOfferPrice();

		// The buy button is active only when the player's gold is at least the price; otherwise it
		// gets no callback.
		bool isEnoughMoney = playerMoney >= currentPrice;

		System.Action onBuyClickedCallback = () => {
			BuySelected();
		};

		// Final preparation of button
		popup.SetButtonText(Inventory.CreateFormattedStringWithSpace(Inventory.CargoType.Gold, currentPrice));
		popup.SetButtonEnabled(isEnoughMoney, isEnoughMoney ? onBuyClickedCallback : null);
		// Closing the popup runs the static Deselect, which clears selection through
		// objectInteraction.
		popup.SetCloseButtonCallback(Deselect);

		popup.explanationGIF = item.explanationGIF;

		popup.Show();
	}

	void InspectShipRepair() {
		// Calculate pricing details
		int goldNeeded = TweakData.repairCost;
		// The repair amount shown is hpPerPurchase times 100 rounded down, so 0.25 is shown as 25.
		int pointsToRecover = Mathf.FloorToInt(100 * TweakData.hpPerPurchase);
		int originalShipHealth = Mathf.FloorToInt(GameData.session.ShipHealthAmountVisualized);
		// The shown health after repair is capped at the visualized capacity.
		int newShipHealth = Mathf.FloorToInt(Mathf.Min(GameData.session.ShipHealthCapacityVisualized, originalShipHealth + pointsToRecover));

		// Compose text explaining details about the repair.
		string infoText = Singleton<Locale>.Instance.Format("Port/ShipRepair", pointsToRecover);
		infoText += "\n";
		// At full health the text shows a full-ship message instead of the from-to range.
		if (GameData.session.ShipHealthAmountVisualized < GameData.session.ShipHealthCapacityVisualized)
			infoText += Singleton<Locale>.Instance.Format("Port/ShipRepair/FromTo", originalShipHealth, newShipHealth);
		else
			infoText += Singleton<Locale>.Instance.Format("Port/ShipRepair/Full");

		// Configure the popup
		popup.SetName(Singleton<Locale>.Instance.GetString("Port/ShipRepairHeader"));
		popup.SetInfoText(infoText);
		popup.SetButtonText(Inventory.CreateFormattedString(Inventory.CargoType.Gold, goldNeeded));

		if (GameData.session.GetInventoryAmount(Inventory.CargoType.Gold) >= goldNeeded) {
			popup.SetButtonEnabled(true, () => {
				purchaseDelta.shipHealthAmount += TweakData.hpPerPurchase;
				purchaseDelta.inventoryAmount[Inventory.CargoType.Gold] -= TweakData.repairCost;
				// Health is added to the session, and the gold cost is taken, without a cap at
				// capacity.
				GameData.session.ShipHealthAmount += TweakData.hpPerPurchase;
				GameData.session.ChangeInventoryAmount(Inventory.CargoType.Gold, -TweakData.repairCost);
				// Rebuilds the popup right away, so the health range and whether another repair is
				// affordable are updated after each purchase.
				InspectShipRepair();
				CommentOnShipRepair();
				SingleInstanceBehavior<UiSounds>.Instance.OnButtonClick();
			});
		} else {
			popup.SetButtonEnabled(false, null);
		}

		popup.SetCloseButtonCallback(Deselect);
		popup.Show();
	}

	/// <summary>
	/// Narrative assets set in the inspector; each is started for one kind of event.
	/// </summary>
	public NarrativeEngineData narrativeShopKeeperGreeting;
	public NarrativeEngineData narrativeShopKeeperBuy;

	public NarrativeEngineData narrativeShopKeeperBuyFood;
	public NarrativeEngineData narrativeShopKeeperBuyAmmo;
	public NarrativeEngineData narrativeShopKeeperBuyCannon;
	public NarrativeEngineData narrativeShopKeeperBuyVoodoo;
	public NarrativeEngineData narrativeShopKeeperBuySpellCharges;
	public NarrativeEngineData narrativeShopKeeperBuyShipRepair;
	public NarrativeEngineData narrativeShopKeeperBuyTradersHavenItem;
	public NarrativeEngineData narrativeShopKeeperBuyPiratesCoveItem;

	/// <summary>
	/// Exits and repair station wired in Start; they must be assigned in the inspector because
	/// Start uses them without checks.
	/// </summary>
	public InteractiveObject toShip;
	public InteractiveObject toCabin;
	public InteractiveObject repair;

	/// <summary>
	/// Set in Start when the port is detected as the tutorial port; it changes the offers, slot
	/// placement and which exits work.
	/// </summary>
	public bool isTutorialEncounter;

	/// <summary>
	/// Set by OnFinishedTutorial; CanLeave reads it to let the player leave the tutorial port.
	/// </summary>
	public bool finishedTutorialSequence;

	public GameObject tutorialTooltip;
    public GameObject tutorialArrowDown;

    private ShopItemVisuals visuals;
	private ObjectInteraction objectInteraction;
	/// <summary>
	/// Index of the slot whose popup is open, or null when no slot is selected.
	/// </summary>
	private int? selectedSlot;
	private GameObject buyDialog;
	private InspectShopItemPopup popup;

	/// <summary>
	/// One entry per child of the "Items" holder, built in Start.
	/// </summary>
	private ItemSlot[] slots;

	private GameStateDelta purchaseDelta;


	/// <summary>
	/// Set in Awake and cleared in OnDestroy so the static Deselect has a current shop to use.
	/// </summary>
	private static Shop instance;
}
