/// <summary>
/// Defines a tree of ID4 category constants. Three roots come from casting 1, 2 and 3, and every
/// other constant is made by indexing its parent with a child position, such as
/// Object_Enemy_Live_Witch = Object_Enemy_Live[1]. Static readonly initializers run in textual
/// order, so each parent must be declared above its children. If a parent came later, its children
/// would read an unassigned default.
/// </summary>
public static class CategoryType
{
	public static readonly ID4 Player = (ID4)1;
	/// <summary>
	/// Sibling positions start at 0 under each parent, so Player_Running and Player_Pegasus are
	/// children 0 and 1 of Player.
	/// </summary>
	public static readonly ID4 Player_Running = Player[0];
	public static readonly ID4 Player_Pegasus = Player[1];

	public static readonly ID4 Object = (ID4)2;
	public static readonly ID4 Object_Enemy = Object[0];
	public static readonly ID4 Object_Enemy_Static = Object_Enemy[0];
	public static readonly ID4 Object_Enemy_Static_Larva = Object_Enemy_Static[0];
	public static readonly ID4 Object_Enemy_Live = Object_Enemy[1];
	public static readonly ID4 Object_Enemy_Live_DragonFly = Object_Enemy_Live[0];
	public static readonly ID4 Object_Enemy_Live_Witch = Object_Enemy_Live[1];
	public static readonly ID4 Object_Enemy_Live_Spider = Object_Enemy_Live[2];
	public static readonly ID4 Object_Element = Object[1];
	public static readonly ID4 Object_Element_Collectible = Object_Element[0];
	public static readonly ID4 Object_Element_Collectible_MapSpecific = Object_Element_Collectible[0];
	public static readonly ID4 Object_Element_Collectible_Chest = Object_Element_Collectible[1];
	public static readonly ID4 Object_Element_Collectible_Bugaboo = Object_Element_Collectible[2];
	public static readonly ID4 Object_Element_Pickup = Object_Element[1];
	public static readonly ID4 Object_Element_Pickup_Positive = Object_Element_Pickup[0];
	public static readonly ID4 Object_Element_Pickup_Positive_Coin = Object_Element_Pickup_Positive[0];
	public static readonly ID4 Object_Element_Pickup_Negative = Object_Element_Pickup[1];
	public static readonly ID4 Object_Ground = Object[2];
	public static readonly ID4 Object_Ground_Gas = Object_Ground[0];
	public static readonly ID4 Object_Ground_Fire = Object_Ground[1];
	/// <summary>
	/// Object_NonReceiver takes position 3, after Enemy, Element and Ground.
	/// </summary>
	public static readonly ID4 Object_NonReceiver = Object[3];

	public static readonly ID4 Item = (ID4)3;
}
