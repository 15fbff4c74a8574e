/*
 * Models each inventory item kind as one struct tagged with a MainType and one subtype enum.
 * Implicit conversions let a bare CargoType, CannonType or VoodooType stand in for it, including
 * as a dictionary key. Lookup tables map item kinds to sprite icon names and locale keys. The
 * formatting helpers wrap an icon and a number in rich-text sprite and color tags. The static
 * constructor fills inventoryTypeArray with every cargo, cannon and voodoo value in that order.
 */
using System;
using System.Collections.Generic;

public static class Inventory {
	/// <summary>
	/// The struct has no Equals or GetHashCode override, so dictionary keys compare on all four
	/// fields. The constructors fill the unused slots with fixed placeholders so that two
	/// conversions of the same subtype always produce equal keys.
	/// </summary>
	[Serializable]
	public struct InventoryType
	{
		public MainType mainType;
		public CargoType cargoType;
		public CannonType cannonType;
		public VoodooType voodooType;
		
		InventoryType(CargoType subtype)
		{
			this.mainType = MainType.Cargo;
			this.cargoType = subtype;
			// CannonType has no Invalid member, so E_E_E (0) fills the unused cannon slot.
			this.cannonType = CannonType.E_E_E;
			this.voodooType = VoodooType.Invalid;
		}
		
		InventoryType(CannonType subtype)
		{
			this.mainType = MainType.Cannon;
			this.cargoType = CargoType.Invalid;
			this.cannonType = subtype;
			this.voodooType = VoodooType.Invalid;			
		}
		
		InventoryType(VoodooType subtype)
		{
			this.mainType = MainType.Voodoo;
			this.cargoType = CargoType.Invalid;
			this.cannonType = CannonType.E_E_E;
			this.voodooType = subtype;
		}
		
		/// <summary>
		/// These conversions let the dictionary initializers below use bare enum values as keys.
		/// </summary>
		public static implicit operator InventoryType(CargoType subtype)
		{
			return new InventoryType(subtype);
		}
		
		public static implicit operator InventoryType(CannonType subtype)
		{
			return new InventoryType(subtype);
		}
		
		public static implicit operator InventoryType(VoodooType subtype)
		{
			return new InventoryType(subtype);
		}
		public override string ToString()
		{
			return GetId();
		}
		
		/// <summary>
		/// Builds the key from the enum member name. For example, CannonType.Fire_E_Fire gives
		/// "Inventory/Cannon/Fire_E_Fire", the same string stored for it in inventoryLocale. A
		/// struct whose mainType is Invalid, such as default(InventoryType), falls through to
		/// ValueType.ToString, which returns the type name.
		/// </summary>
		public string GetId()
		{
			switch(mainType)
			{
				case MainType.Cargo: return "Inventory/Cargo/"+cargoType;
				case MainType.Cannon: return "Inventory/Cannon/"+cannonType;
				case MainType.Voodoo: return "Inventory/Voodoo/"+voodooType;
				default: return base.ToString();
			}
		}	
	}

	public enum MainType {
		Invalid,
		Cargo,
		Cannon,
		Voodoo
	}

	public enum CargoType {
		Invalid,
		Ammo,
		Food,
		Gold,
		SpellCharge,
		XP
	}

	/// <summary>
	/// The numeric values are explicit and have gaps: 3–6 and 10–11 are unused. Do not treat a
	/// value as an index.
	/// </summary>
	public enum CannonType {
        E_E_E = 0,
		Regular_E_Regular = 1,
		Regular_Regular_Regular = 2,
		Fire_E_Fire = 7,
	    E_Mortar_E = 8,
	    E_Mega_E = 9,
		HeavyDuty_E_HeavyDuty = 12,
		SailSlasher_E_SailSlasher = 13,
	    E_Shotgun_E = 14,
		E_Bait_E = 15,
	    E_MachineGun_E = 16

	}

	public enum VoodooType {
		Invalid,
		CrewHealthRegenerate,
		CrewMovementSpeed,
		CrewDamageMultiplier,
		PlayerShipShield,    
		IncapacitateEnemyShip,
		IncapacitateIntruders,
		PullEnemyClose,
		GasCloud,
		SpawnSeaMonster, 
		SummonCrewMember,
		FortunesFriend,
		CursedCompass,
		MonsterMash,
		RainSaver
	}

	/// <summary>
	/// No entries exist for CargoType.Invalid, CannonType.E_E_E or VoodooType.Invalid, so the typed
	/// Create* overloads throw KeyNotFoundException for those. E_Bait_E shares the food icon.
	/// </summary>
	public static readonly Dictionary<InventoryType,string> InventoryIconLookup = new Dictionary<InventoryType,string>()
	{
		{CargoType.Ammo,"UICannonIcon"},
		{CargoType.Food,"UIFoodIcon"},
		{CargoType.Gold,"UIGoldIcon"},
		{CargoType.SpellCharge,"UIVoodooIcon"},		
		{CargoType.XP,"UIXPIcon"},

		{CannonType.Regular_E_Regular,"UICannonRegular"},
		{CannonType.Regular_Regular_Regular,"UICannonTripleRegular"},
		{CannonType.Fire_E_Fire,"UICannonFire"},
		{CannonType.E_Mortar_E, "UICannonMortar"},
	    {CannonType.E_Mega_E, "UICannonMega"},
		{CannonType.HeavyDuty_E_HeavyDuty,"UICannonHeavy"},
	    {CannonType.SailSlasher_E_SailSlasher, "UICannonSailSlasher"},
		{CannonType.E_Shotgun_E, "UICannonShotgun"},
		{CannonType.E_Bait_E,"UIFoodIcon"},
	    {CannonType.E_MachineGun_E, "UICannonMachinegun"},

		{VoodooType.CrewHealthRegenerate,"UIMagicHeart"},
		{VoodooType.CrewMovementSpeed,"UIMagicBoot"},
		{VoodooType.CrewDamageMultiplier,"UIMagicStoneSkin"},
		{VoodooType.PlayerShipShield,"UIMagicShield"},
		{VoodooType.IncapacitateEnemyShip,"UIMagicHarp"},
		{VoodooType.IncapacitateIntruders,"UIMagicChicken"},
		{VoodooType.PullEnemyClose,"UIMagicVortex"},
		{VoodooType.RainSaver,"UIMagicRain"},
		{VoodooType.GasCloud,"UIMagicGas"},
		{VoodooType.SpawnSeaMonster,"UIMagicSnake"},
		{VoodooType.SummonCrewMember,"UIMagicSkeleton"},
		{VoodooType.FortunesFriend,"UIFortunesFriend"},
		{VoodooType.CursedCompass, "UICursedCompass"},
		{VoodooType.MonsterMash, "UIMonsterMash"},

   
	};
	
	/// <summary>
	/// {0} is the sprite name and {1} is the value. The _SPACE variant only adds a space after the
	/// sprite.
	/// </summary>
	private const string INVENTORY_FORMAT= "<sprite name=\"{0}\">{1}";
	private const string INVENTORY_FORMAT_SPACE= "<sprite name=\"{0}\"> {1}";
	/// <summary>
	/// In the DIFF formats the color is taken from the sign of the value and the number shown is
	/// its absolute value.
	/// </summary>
	private const string INVENTORY_FORMAT_DIFF = "<sprite name=\"{0}\"><color={1}>{2}</color>";
	private const string INVENTORY_FORMAT_DIFF_NO_ICON = "<color={0}>{1}</color>";
	private const string INVENTORY_FORMAT_DIFF_SPACE = "<sprite name=\"{0}\"><color={1}> {2}</color>";

	public const string HEALTH_ICON="UIHealthIcon";
	public const string CREW_MEMBER_ICON="UICrewIcon";

	public static string CreateFormattedString(string iconName, int value)
	{
		return string.Format(INVENTORY_FORMAT,iconName,value);
	}

	public static string CreateFormattedStringWithSpace(string iconName, int value)
	{
		return string.Format(INVENTORY_FORMAT_SPACE,iconName,value);
	}

	/// <summary>
	/// Example: "UIGoldIcon" with -5 gives &lt;sprite
	/// name="UIGoldIcon"&gt;&lt;color=#990000&gt;5&lt;/color&gt;. Positive values use #007700 and
	/// zero uses #000000.
	/// </summary>
	public static string CreateFormattedStringDiff(string iconName, int value)
	{
		return string.Format(INVENTORY_FORMAT_DIFF, iconName,
			value>0?"#007700":value<0?"#990000":"#000000",
			UnityEngine.Mathf.Abs(value));
	}

	public static string CreateFormattedStringDiff(int value)
	{
		return string.Format(INVENTORY_FORMAT_DIFF_NO_ICON,
			value>0?"#007700":value<0?"#990000":"#000000",
			UnityEngine.Mathf.Abs(value));
	}

	public static string CreateFormattedStringDiffWithSpace(string iconName, int value)
	{
		return string.Format(INVENTORY_FORMAT_DIFF_SPACE, iconName,
			value>0?"#007700":value<0?"#990000":"#000000",
			UnityEngine.Mathf.Abs(value));
	}

	/// <summary>
	/// These overloads resolve the icon through InventoryIconLookup and throw KeyNotFoundException
	/// for kinds that have no entry.
	/// </summary>
	public static string CreateFormattedString(InventoryType type, int value)
	{
		return CreateFormattedString(InventoryIconLookup[type],value);
	}

	public static string CreateFormattedStringWithSpace(InventoryType type, int value)
	{
		return CreateFormattedStringWithSpace(InventoryIconLookup[type],value);
	}

	public static string CreateFormattedStringDiff(InventoryType type, int value)
	{
		return CreateFormattedStringDiff(InventoryIconLookup[type],value);
	}

	public static string CreateFormattedStringDiffWithSpace(InventoryType type, int value)
	{
		return CreateFormattedStringDiffWithSpace(InventoryIconLookup[type],value);
	}

	/// <summary>
	/// Static field initializers run in textual order, so these four arrays must stay above
	/// inventoryTypeArray, which reads their lengths.
	/// </summary>
	public static readonly MainType[] mainTypeArray = TetraHelpers.EnumToArray<MainType>();
	
	public static readonly CargoType[] cargoTypeArray = TetraHelpers.EnumToArray<CargoType>();
	
	public static readonly CannonType[] cannonTypeArray = TetraHelpers.EnumToArray<CannonType>();

	public static readonly VoodooType[] voodooTypeArray = TetraHelpers.EnumToArray<VoodooType>();
	
	/// <summary>
	/// The array is only sized here and filled by the static constructor. If EnumToArray yields one
	/// element per declared member, the size is 6 + 11 + 15 = 32.
	/// </summary>
	public static readonly InventoryType[] inventoryTypeArray =  new InventoryType[cargoTypeArray.Length + cannonTypeArray.Length + voodooTypeArray.Length]; 
	
	public static readonly Dictionary<MainType, string> inventoryMainTypeLocale = new Dictionary<MainType, string> {
		{ MainType.Cargo, "Inventory/Main/Cargo"},	
		{ MainType.Cannon, "Inventory/Main/Cannon"},	
		{ MainType.Voodoo, "Inventory/Main/Voodoo"}	
	};	

	/// <summary>
	/// Covers the same kinds as InventoryIconLookup except CargoType.XP. Each value equals GetId()
	/// of its key.
	/// </summary>
	public static readonly Dictionary<InventoryType, string> inventoryLocale = new Dictionary<InventoryType, string> {
		{ CargoType.Ammo, "Inventory/Cargo/Ammo"},	
		{ CargoType.Food, "Inventory/Cargo/Food"},	
		{ CargoType.Gold, "Inventory/Cargo/Gold"},	
		{ CargoType.SpellCharge, "Inventory/Cargo/SpellCharge"},	
		{ CannonType.Regular_E_Regular, "Inventory/Cannon/Regular_E_Regular"},	
  		{ CannonType.Regular_Regular_Regular, "Inventory/Cannon/Regular_Regular_Regular"},	
		{ CannonType.Fire_E_Fire, "Inventory/Cannon/Fire_E_Fire"},	
		{ CannonType.E_Mortar_E, "Inventory/Cannon/E_Mortar_E"},	
	    { CannonType.E_Mega_E, "Inventory/Cannon/E_Mega_E"},
		{ CannonType.HeavyDuty_E_HeavyDuty, "Inventory/Cannon/HeavyDuty_E_HeavyDuty"},	
	    { CannonType.SailSlasher_E_SailSlasher, "Inventory/Cannon/SailSlasher_E_SailSlasher"},	
		{ CannonType.E_Shotgun_E, "Inventory/Cannon/E_Shotgun_E"},	
		{ CannonType.E_Bait_E, "Inventory/Cannon/E_Bait_E"},
	    { CannonType.E_MachineGun_E, "Inventory/Cannon/E_MachineGun_E"},
		{ VoodooType.CrewHealthRegenerate, "Inventory/Voodoo/CrewHealthRegenerate"},	
		{ VoodooType.CrewMovementSpeed, "Inventory/Voodoo/CrewMovementSpeed"},
		{ VoodooType.CrewDamageMultiplier, "Inventory/Voodoo/CrewDamageMultiplier"},		
		{ VoodooType.PlayerShipShield, "Inventory/Voodoo/PlayerShipShield"},		
		{ VoodooType.IncapacitateEnemyShip, "Inventory/Voodoo/IncapacitateEnemyShip"},
		{ VoodooType.IncapacitateIntruders, "Inventory/Voodoo/IncapacitateIntruders"},		
		{ VoodooType.PullEnemyClose, "Inventory/Voodoo/PullEnemyClose"},		
		{ VoodooType.GasCloud, "Inventory/Voodoo/GasCloud"},
		{ VoodooType.SpawnSeaMonster, "Inventory/Voodoo/SpawnSeaMonster"},		
		{ VoodooType.SummonCrewMember, "Inventory/Voodoo/SummonCrewMember"},				
		{ VoodooType.FortunesFriend, "Inventory/Voodoo/FortunesFriend"},
		{ VoodooType.CursedCompass, "Inventory/Voodoo/CursedCompass"},
		{ VoodooType.MonsterMash, "Inventory/Voodoo/MonsterMash"},
		{ VoodooType.RainSaver, "Inventory/Voodoo/RainSaver"}

	};	

	/// <summary>
	/// Runs after all field initializers. It includes placeholder values such as CargoType.Invalid
	/// and CannonType.E_E_E, which have no icon entry.
	/// </summary>
	static Inventory()
	{
		int i = 0;
		// The index i is shared across the three loops, so each block continues where the previous
		// one stopped. With the counts above, cargo fills 0–5 and cannon starts at 6.
		for(int t = 0, len = cargoTypeArray.Length; t < len; t++)
		{
			inventoryTypeArray[i++] = cargoTypeArray[t];
		}

		for(int t = 0, len = cannonTypeArray.Length; t < len; t++)
		{
			inventoryTypeArray[i++] = cannonTypeArray[t];
		}

		for(int t = 0, len = voodooTypeArray.Length; t < len; t++)
		{
			inventoryTypeArray[i++] = voodooTypeArray[t];
		}
	}
}
