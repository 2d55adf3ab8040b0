/// <summary>
/// Element Types id that will be used in XML element definition.
/// Allows to dyanmically select a class to load
/// </summary>
public enum ElemType
{
    NotDefined = 0x0000,
    /// <summary>
    /// The high byte holds the category. For example, EnemyFlying 0x0603 &amp; Mask gives 0x0600,
    /// which is Enemy.
    /// </summary>
    Mask = 0xFF00,

    Ground = 0x0100,
    Terrain = 0x0200,
    Middle = 0x0300,
    Sky = 0x0400,
    Water = 0x0500,
    Enemy = 0x0600,
    Scheme = 0x0700,
    Switch = 0x0800,
    Trap = 0x0900,
    /// <summary>
    /// Values are hex, so the category after 0x0900 is 0x1000 here.
    /// </summary>
    Enviroment = 0x1000,
    Boss = 0x1100,
    Collectible = 0x1200,
    CloseMiddleTerrain = 0x1300,
    PickUp = 0x1400,
    Checkpoint = 0x1500,
    Coin = 0x1600,
    InWater = 0x1700,
    Friendly = 0x1800,
    Item = 0x1900,

    Spawner = 0x2000,

    // Ground Elements
    GroundUp = 0x0101,
    GroundStraight = 0x0102,
    GroundDown = 0x0103,
    GroundPlatform = 0x0104,
    OnGroundTile = 0x0105,
    GroundLeviate = 0x0106,

    // Enemies
    EnemyStatic = 0x0601,
    EnemyMoving = 0x0602,
    EnemyFlying = 0x0603,
    EnemyJumping = 0x0604
}
