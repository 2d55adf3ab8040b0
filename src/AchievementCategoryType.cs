/// <summary>
/// Tree of achievement categories: twelve top-level values are created from the integers 1 to 12,
/// and each lower value is taken by indexing its parent, such as Kill[1] for Kill_Static. Static
/// readonly initializers run in textual order, so a parent must stay declared above its children,
/// or they index an unassigned default. Achievements.Consume compares these values with each
/// Achievement's int ID4 and then repeats on from.super while hasSuper is set. Renumbering an
/// existing entry therefore detaches authored achievements and stored counts from it.
/// </summary>
public static class AchievementCategoryType
{
    /// <summary>
    /// None is 1, not 0, so the top-level values run from 1 to 12 without gaps.
    /// </summary>
    public static readonly ID4 None = 1;

    public static readonly ID4 Kill = 2;
    /// <summary>
    /// Indices restart at 0 under each parent; Kill_Live has children 0 through 13, one per live
    /// enemy kind.
    /// </summary>
    public static readonly ID4 Kill_Live = Kill[0];
    public static readonly ID4 Kill_Live_Pig = Kill_Live[0];
    public static readonly ID4 Kill_Live_Fish = Kill_Live[1];
    public static readonly ID4 Kill_Live_Boar = Kill_Live[2];
    public static readonly ID4 Kill_Live_Knight = Kill_Live[3];
    public static readonly ID4 Kill_Live_Crow = Kill_Live[4];
    public static readonly ID4 Kill_Live_Witch = Kill_Live[5];
    public static readonly ID4 Kill_Live_Goblin = Kill_Live[6];
    public static readonly ID4 Kill_Live_Cauldron = Kill_Live[7];
    public static readonly ID4 Kill_Live_Dragonfly = Kill_Live[8];
    public static readonly ID4 Kill_Live_Turtle = Kill_Live[9];
    public static readonly ID4 Kill_Live_Mermen = Kill_Live[10];
    public static readonly ID4 Kill_Live_Bone = Kill_Live[11];
    public static readonly ID4 Kill_Live_LittleDragon = Kill_Live[12];
    public static readonly ID4 Kill_Live_DragonWolf = Kill_Live[13];
    /// <summary>
    /// Kill_Static children are indexed 0 to 3 under Kill[1], independent of Kill_Live's numbering.
    /// </summary>
    public static readonly ID4 Kill_Static = Kill[1];
    public static readonly ID4 Kill_Static_SoldiersWeb = Kill_Static[0];
    public static readonly ID4 Kill_Static_Magpie = Kill_Static[1];
    public static readonly ID4 Kill_Static_Target = Kill_Static[2];
    public static readonly ID4 Kill_Static_Stone = Kill_Static[3];
    public static readonly ID4 Kill_Boss = Kill[2];
    public static readonly ID4 Kill_Boss_Kingdom = Kill_Boss[0];
    public static readonly ID4 Kill_Boss_Forest = Kill_Boss[1];
    public static readonly ID4 Kill_Boss_Village = Kill_Boss[2];
    public static readonly ID4 Kill_Boss_Swamp = Kill_Boss[3];
    public static readonly ID4 Kill_Boss_Wasteland = Kill_Boss[4];
    /// <summary>
    /// The five region entries here and under Kill_Boss use the same order, indices 0 to 4, as the
    /// LevelUnlock entries.
    /// </summary>
    public static readonly ID4 Kill_FriendlyKnight = Kill[3];
    public static readonly ID4 Kill_FriendlyKnight_Kingdom = Kill_FriendlyKnight[0];
    public static readonly ID4 Kill_FriendlyKnight_Forest = Kill_FriendlyKnight[1];
    public static readonly ID4 Kill_FriendlyKnight_Village = Kill_FriendlyKnight[2];
    public static readonly ID4 Kill_FriendlyKnight_Swamp = Kill_FriendlyKnight[3];
    public static readonly ID4 Kill_FriendlyKnight_Wasteland = Kill_FriendlyKnight[4];

    /// <summary>
    /// Pass has a single chain, Pass_Enemy then Pass_Enemy_Fluor, each at index 0.
    /// </summary>
    public static readonly ID4 Pass = 3;
    public static readonly ID4 Pass_Enemy = Pass[0];
    public static readonly ID4 Pass_Enemy_Fluor = Pass_Enemy[0];

    public static readonly ID4 LevelComplete = 4;
    public static readonly ID4 LevelComplete_Kingdom = LevelComplete[0];
    /// <summary>
    /// Third level of nesting: LevelComplete_Kingdom[0] sits under LevelComplete[0], which sits
    /// under LevelComplete.
    /// </summary>
    public static readonly ID4 LevelComplete_Kingdom_1 = LevelComplete_Kingdom[0];
    public static readonly ID4 LevelComplete_WithoutKillingAnyone = LevelComplete[1];
    public static readonly ID4 LevelComplete_WithoutDie = LevelComplete[2];

    public static readonly ID4 LevelUnlock = 5;
    public static readonly ID4 LevelUnlock_Kingdom = LevelUnlock[0];
    public static readonly ID4 LevelUnlock_Forest = LevelUnlock[1];
    public static readonly ID4 LevelUnlock_Village = LevelUnlock[2];
    public static readonly ID4 LevelUnlock_Swamp = LevelUnlock[3];
    public static readonly ID4 LevelUnlock_Wasteland = LevelUnlock[4];

    public static readonly ID4 Collect = 6;
    public static readonly ID4 Collect_Gold = Collect[0];
    public static readonly ID4 Collect_Apple = Collect[1];

    public static readonly ID4 Die = 7;
    public static readonly ID4 Die_Fall = Die[0];
    public static readonly ID4 Die_Barrel = Die[1];
    public static readonly ID4 Die_Spider = Die[2];

    /// <summary>
    /// Control has three children, each with its own children indexed from 0.
    /// </summary>
    public static readonly ID4 Control = 8;
    public static readonly ID4 Control_Jump = Control[0];
    public static readonly ID4 Control_Jump_FromTroll = Control_Jump[0];
    public static readonly ID4 Control_Jump_FromMedusa = Control_Jump[1];
    public static readonly ID4 Control_Attack = Control[1];
    public static readonly ID4 Control_Attack_DamageMaster = Control_Attack[0];
    public static readonly ID4 Control_Fly = Control[2];
    public static readonly ID4 Control_Fly_PegasusPeace = Control_Fly[0];


    public static readonly ID4 Survive = 9;
    public static readonly ID4 Survive_Trap = Survive[0];
    public static readonly ID4 Survive_Poison = Survive[1];
    public static readonly ID4 Survive_Fire = Survive[2];

    public static readonly ID4 Hit = 10;
    public static readonly ID4 Hit_Switch = Hit[0];
    public static readonly ID4 Hit_Switch_WindMill = Hit_Switch[0];

    public static readonly ID4 Shop = 11;
    public static readonly ID4 Shop_Craft = Shop[0];
    public static readonly ID4 Shop_Decraft = Shop[1];
    public static readonly ID4 Shop_Repair = Shop[2];
    /// <summary>
    /// The next entry under Shop would be Shop[4]; reusing an index already taken would give two
    /// names the same value.
    /// </summary>
    public static readonly ID4 Shop_Invite = Shop[3];
    
    public static readonly ID4 Equipment = 12;
    public static readonly ID4 Equipment_8Life = Equipment[0];
}
