using UnityEngine;
using RalroRo;

/// <summary>
/// Type of the equip.
/// </summary>
public enum EquipType
{
	/// <summary>
	/// Selecting Armor
	/// </summary>
	Armor,
	/// <summary>
	/// Selecting the Helmet
	/// </summary>
	Helmet,
	/// <summary>
	/// Selecting Armor Slot 1
	/// </summary>
	Slot1,
	/// <summary>
	/// Selecting Armor Slot 2
	/// </summary>
	Slot2
}

/// <summary>
/// State of the equip.
/// </summary>
public enum EquipState
{
	/// <summary>
	/// Standard Armor
	/// </summary>
	Standard,
	/// <summary>
	/// Iron Armor
	/// </summary>
	Iron,
	/// <summary>
	/// Gold Armor
	/// </summary>
	Gold,
	/// <summary>
	/// Selecting shield in Armor Slot
	/// </summary>
	Shield,
	/// <summary>
	/// Selecting Gold Nuggets in Armor Slot
	/// </summary>
	GoldNugget,
	/// <summary>
	/// Selecting the sand clock in slot
	/// </summary>
	SandClock,
	/// <summary>
	/// Selecting Ghost in slot
	/// </summary>
	Ghost,
	/// <summary>
	/// Not equipped
	/// </summary>
	None

}

/// <summary>
/// Which source did the equip come from
/// </summary>
public enum EquipFrom
{
	/// <summary>
	/// Chosen in the shop's inventory
	/// </summary>
	Inventory,
	/// <summary>
	/// Inventory slot
	/// </summary>
	Slot,
	/// <summary>
	/// Pick up
	/// </summary>
	Pickup,
	/// <summary>
	/// Death sacrifice state
	/// </summary>
	Death,
	/// <summary>
	/// Cheat
	/// </summary>
	Cheat
}
