/*
 * Shows a popup grid of cannon and voodoo items from an inventory dictionary, split into two tabs,
 * and passes the type the player clicks to the callback given to Show. Show must run first. On its
 * first call it builds a 4x4 button grid from a template button, then it fills the two entry
 * arrays, picks the opening tab and redraws. Tab and item clicks change currentTab or selectedItem
 * and redraw through UpdateVisuals, which also stretches the background to fit the number of rows.
 * Hide and OnDisable drop the callback, so later clicks report nothing.
 */
using System;
using System.Collections.Generic;
using EvbeDex;
using TetraUi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class GuiManagementView : MonoBehaviour {
	public GuiIconsLookupTable icons;

	public GuiController guiController;

	/// <summary>
	/// Clicking this button switches to the voodoo tab. The attribute keeps values that were saved
	/// under the older field name.
	/// </summary>
	[FormerlySerializedAs("cannonTabUnselected")]
	public GuiButton leftTabUnselected;
	[FormerlySerializedAs("voodooTabUnselected")]
	public GuiButton rightTabUnselected;

	public GameObject leftTabSelected;
	public GameObject rightTabSelected;

	public TextMeshProUGUI heading;

	public TextMeshProUGUI noItemsText;

	public RectTransform backgroundScaler;

	/// <summary>
	/// Set by Show and cleared by Hide and OnDisable, so it is null whenever the view is closed.
	/// </summary>
	private Action<Inventory.InventoryType> selectionCallback = null;

	/// <summary>
	/// Bundles the parts of one grid cell, which InitItemButton finds by child name.
	/// </summary>
	struct ItemButton
	{
		public GuiButton guiButton;
		public Image icon;

		public GameObject counter;
		public TextMeshProUGUI counterText;

		public GameObject selection;

		public void SetActive( bool f )
		{
			this.guiButton.gameObject.SetActive( f );
		}

		public void SetIcon( Sprite spr )
		{
			this.icon.sprite = spr;
		}

		public void ShowCounter( bool visible , int withNumber = 0 )
		{
			this.counter.SetActive( visible );
			// The text is written even when the counter is hidden; a count of 3 gives "x3".
			this.counterText.text = "x" + withNumber;
		}

		public void ShowSelection( bool visible )
		{
			this.selection.SetActive( visible );
		}
	}

	/// <summary>
	/// Sixteen cells (itemsX * itemsY), created once by InitGui.
	/// </summary>
	private ItemButton[] itemButtons;
	/// <summary>
	/// Template button placed in the scene; it also serves as cell 0, and its local position is the
	/// top-left of the grid.
	/// </summary>
	public GuiButton itemButton0;

	private bool isInitiated = false;

	struct ItemEntry
	{
		public Inventory.InventoryType type;
		public int count;
	}

	/// <summary>
	/// Fixed 20-slot buffers; only the first numCannonEntries / numVoodooEntries entries are valid,
	/// and UpdateVisuals draws at most one per button.
	/// </summary>
	private ItemEntry[] cannons;
	private ItemEntry[] voodoos;

	private int numCannonEntries;
	private int numVoodooEntries;

	/// <summary>
	/// The item treated as equipped: its cell is disabled and marked as selected.
	/// </summary>
	private Inventory.InventoryType selectedItem;

	private int currentTab;

	private readonly int itemsX = 4;
	private readonly int itemsY = 4;

	private readonly float itemSpacingX = 100f;
	private readonly float itemSpacingY = 100f;

	/// <summary>
	/// Background height when there is at most one row; each further row adds rowHeight.
	/// </summary>
	private readonly float baseHeight = 236;
	private readonly float rowHeight = 100;

	private readonly int tabVoodoo = 1;
	private readonly int tabCannon = 2;

	public void Show( Dictionary<Inventory.InventoryType , int> inventory , Vector3 position , Action<Inventory.InventoryType> callback , Inventory.InventoryType selectedItem = default( Inventory.InventoryType ) )
	{
		if( !isInitiated )
			InitGui();

		transform.position = position;

		selectionCallback = callback;

		// Cannon is the default tab unless the equipped item or an empty cannon list changes it
		// below.
		currentTab = tabCannon;

		// New arrays on each call, so entries from a previous Show are discarded.
		cannons = new ItemEntry[20];
		voodoos = new ItemEntry[20];

		numCannonEntries = 0;
		numVoodooEntries = 0;

		this.selectedItem = selectedItem;

		// Invalid and Cargo mean nothing is equipped, so no entry gets the extra equipped count.
		bool hadSelected = selectedItem.mainType != Inventory.MainType.Invalid && selectedItem.mainType != Inventory.MainType.Cargo;

		bool selectedItemFound = false;

		// Check unpacked inventory and turn into UI buttons
		// - selected item is forcefully set to generally be in "equipped" state

		foreach( var kvp in inventory )
		{
			int count = kvp.Value;
			Inventory.InventoryType type = kvp.Key;

			bool isCannon = type.mainType == Inventory.MainType.Cannon;
			bool isVoodoo = type.mainType == Inventory.MainType.Voodoo;

			if( (!isCannon && !isVoodoo) || count == 0 )
				continue;

			if( hadSelected && InventoryItemEquals( selectedItem , type ) )
			{
				count = count + 1; // Add 1 to account for equipped item inside slot
				selectedItemFound = true;

				// Opens on the equipped item's tab. For example, an equipped voodoo with 2 more in
				// the inventory gives an entry with count 3 and the voodoo tab.
				currentTab = isCannon ? tabCannon : tabVoodoo;
			}

			if( isCannon )
			{
				cannons[numCannonEntries++] = new ItemEntry
				{
					type = type , count = count
				};
			}
			else
			if( isVoodoo )
			{
				voodoos[numVoodooEntries++] = new ItemEntry
				{
					type = type , count = count
				};
			}
		}

		// Special item not present in inventory, add it
		if( hadSelected && !selectedItemFound )
		{
			// An equipped item with no spare copies still gets an entry of count 1, so it can be
			// shown as selected.
			if( selectedItem.mainType == Inventory.MainType.Cannon )
			{
				cannons[numCannonEntries++] = new ItemEntry
				{
					type = selectedItem , count = 1
				};

				currentTab = tabCannon;
			}
			else
			if( selectedItem.mainType == Inventory.MainType.Voodoo )
			{
				voodoos[numVoodooEntries++] = new ItemEntry
				{
					type = selectedItem , count = 1
				};

				currentTab = tabVoodoo;
			}
		}

		// force voodoo tab if only one
		if( numCannonEntries == 0 && numVoodooEntries > 0 )
		{
			currentTab = tabVoodoo;
		}

		// Redraws before activating, so the first visible frame already shows the right content.
		UpdateVisuals();

		this.gameObject.SetActive( true );
		guiController.Show();
	}

	public void Hide()
	{
		guiController.Hide();
		this.gameObject.SetActive( false );
		selectionCallback = null;
	}

	/// <summary>
	/// Tab handlers are bound per enable and unbound in OnDisable, so re-enabling never adds them
	/// twice. Item button handlers are bound once, in InitItemButton.
	/// </summary>
	private void OnEnable()
	{
		leftTabUnselected.OnButtonClicked += OnLeftTabClicked;
		rightTabUnselected.OnButtonClicked += OnRightTabClicked;
	}

	private void OnDisable()
	{
		leftTabUnselected.OnButtonClicked -= OnLeftTabClicked;
		rightTabUnselected.OnButtonClicked -= OnRightTabClicked;
		selectionCallback = null;
	}

	private void OnLeftTabClicked()
	{
		currentTab = tabVoodoo;
		UpdateVisuals();
	}

	private void OnRightTabClicked()
	{
		currentTab = tabCannon;
		UpdateVisuals();
	}

	/// <summary>
	/// slotIndex comes from the closure created in InitItemButton and indexes the array of the
	/// active tab. Clicking the equipped item returns early, without a redraw or a callback.
	/// </summary>
	private void OnItemClicked( int slotIndex )
	{
		ItemEntry[] slots = currentTab == tabCannon ? cannons : voodoos;
		ItemEntry slot = slots[slotIndex];

		if( InventoryItemEquals( slot.type , selectedItem ) )
			return; // is in use already

		selectedItem = slot.type;

		Debug.Log( "Selected item " + selectedItem );

		UpdateVisuals();

		if( selectionCallback != null )
			selectionCallback( selectedItem );
	}

	private void UpdateVisuals()
	{
		bool isCannonTabActive = currentTab == tabCannon;
		bool isVoodooTabActive = currentTab == tabVoodoo;

		// Each tab is drawn either as a clickable unselected button or as its selected graphic.
		// The active tab shows its selected graphic, and the other tab shows its unselected
		// button.
		leftTabUnselected.gameObject.SetActive( isCannonTabActive );
		rightTabUnselected.gameObject.SetActive( isVoodooTabActive );

		leftTabSelected.SetActive( isVoodooTabActive );
		rightTabSelected.SetActive( isCannonTabActive );

		string headingKey = isCannonTabActive ? "ShipView/Equip/CannonHeading" : "ShipView/Equip/VoodooHeading";
		heading.text = Singleton<Locale>.Instance.GetString( headingKey );

		ItemEntry[] activeInventory = currentTab == tabCannon ? cannons : voodoos;
		int activeInventorySize = currentTab == tabCannon ? numCannonEntries : numVoodooEntries;

		for( int i = 0 ; i < itemButtons.Length ; ++i )
		{
			if( i < activeInventorySize )
			{
				bool isItemInUse = InventoryItemEquals( selectedItem , activeInventory[i].type );

				if( isItemInUse )
						itemButtons[i].guiButton.Disable();
				else	itemButtons[i].guiButton.Enable();

				itemButtons[i].SetActive( true );
				itemButtons[i].SetIcon( icons.GetSpriteFromInventoryEnum( activeInventory[i].type ) );
				// A count of 1, such as an equipped item with no spares, shows no counter.
				itemButtons[i].ShowCounter( activeInventory[i].count > 1 , activeInventory[i].count );
				itemButtons[i].ShowSelection( isItemInUse );
			}
			else
			{
				itemButtons[i].SetActive( false );
			}
		}

		string noItemsTextKey = currentTab == tabCannon ? "ShipView/Equip/NoCannons" : "ShipView/Equip/NoVoodoo";
		noItemsText.text = Singleton<Locale>.Instance.GetString( noItemsTextKey );
		noItemsText.gameObject.SetActive( activeInventorySize == 0 );

		// Integer division picks the last row. For example, 5 entries give 4/4 = 1, so the height
		// is 236 + 100 = 336. 4 entries give 3/4 = 0, and 0 entries give -1/4 = 0 (C# truncates
		// toward zero), so both keep the base height of 236.
		int lastRowIndex = Mathf.FloorToInt( (activeInventorySize - 1) / itemsX );

		float addedHeight = baseHeight;
		if( lastRowIndex > 0 )
			addedHeight += rowHeight * lastRowIndex;

		backgroundScaler.sizeDelta = new Vector2( backgroundScaler.sizeDelta.x , addedHeight );
	}

	/// <summary>
	/// Compares only the subtype that belongs to the main type. Pairs whose main type is neither
	/// Cannon nor Voodoo are never equal, even to themselves.
	/// </summary>
	private bool InventoryItemEquals( Inventory.InventoryType a , Inventory.InventoryType b )
	{
		if( a.mainType == b.mainType )
		{
			if( a.mainType == Inventory.MainType.Cannon )
			{
				return a.cannonType == b.cannonType;
			}
			else
			if( a.mainType == Inventory.MainType.Voodoo )
			{
				return a.voodooType == b.voodooType;
			}
		}

		return false;
	}

	/// <summary>
	/// Cell i goes to column i % 4 and row i / 4. For example, i = 6 lands at +200 x and -100 y
	/// from the template. Clones are made while the template is still active, then hidden until
	/// UpdateVisuals shows them.
	/// </summary>
	private void InitGui()
	{
		isInitiated = true;

		int itemCount = itemsX * itemsY;

		itemButtons = new ItemButton[itemCount];

		InitItemButton( itemButton0 , 0 );

		Vector3 originalPosition = itemButton0.transform.localPosition;

		for( int i = 1 ; i < itemCount ; ++i )
		{
			int coordinateX = i % itemsX;
			int coordinateY = Mathf.FloorToInt( i / itemsX );

			float newPositionX = originalPosition.x + itemSpacingX * coordinateX;
			float newPositionY = originalPosition.y - itemSpacingY * coordinateY;

			GuiButton itemInstance = Instantiate( itemButton0 , itemButton0.transform.parent );
			itemInstance.gameObject.name = "ItemButton" + i;
			itemInstance.transform.localPosition = new Vector3( newPositionX , newPositionY , originalPosition.z );
			itemInstance.gameObject.SetActive( false );

			InitItemButton( itemInstance , i );
		}

		// The template stays cell 0; UpdateVisuals shows it again when there is at least one
		// entry.
		itemButton0.gameObject.SetActive( false );
	}

	/// <summary>
	/// Expects the children "Item", "Count" (with a "Text" child) and "Selected". Each call's
	/// lambda captures its own index, so each button reports its own slot.
	/// </summary>
	private void InitItemButton( GuiButton instance , int index )
	{
		var imageItem = Find.ComponentOnChild<Image>( this , instance.gameObject , "Item" );

		GameObject counterItem = Find.ChildByName( this , instance.gameObject , "Count" );
		var textCounter = Find.ComponentOnChild<TextMeshProUGUI>( this , counterItem , "Text" );

		GameObject selectionItem = Find.ChildByName( this , instance.gameObject , "Selected" );

		instance.OnButtonClicked += () =>
		{
			OnItemClicked( index );
		};

		ItemButton itemButton = new ItemButton
		{
			guiButton = instance ,
			icon = imageItem ,
			counter = counterItem ,
			counterText = textCounter ,
			selection = selectionItem
		};

		itemButtons[index] = itemButton;
	}

	public bool IsOnCannonTab()
	{
		return currentTab == tabCannon;
	}
}
