/*
 * Maps each sound asset path to an AudioItem, which records whether the sound is music, whether it
 * loops and the resource paths of its clips, and plays those items on AudioSourceComp objects that
 * this class creates and tracks. Callers reach a sound by path through GetItem or the PlaySound
 * overloads. GetItem returns the registered item, or builds one whose flags come from the file
 * name. CreateSource builds the playing object for an item and clip index and adds it to one
 * shared list. Two static mute flags apply to every tracked source: once when it is created and
 * again whenever a flag changes. Overlay sources lower MusicVolume, and Prune drops destroyed
 * objects before each pass over the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sounds: one member per sound asset, named from the asset's path, and the sounds that
/// play. Each sound plays on its own AudioSource object (an AudioSourceComp) in the current scene,
/// muted while the music or sound switch (UserData.ApplySoundSettings) is off.
/// </summary>
public static class AudioManager
{
    /// <summary>
    /// Keyed by each item's Name, which for the listed members is the full asset path beginning
    /// with "Assets/". It is declared before those members, and static field initializers run in
    /// textual order. So the dictionary already exists while the members are being constructed;
    /// placed below them, it would still be null at that point.
    /// </summary>
    private static readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();
    /// <summary>
    /// Every AudioSourceComp made by CreateSource, in creation order. Entries are not removed when
    /// a sound stops; they stay until Prune finds the component or its Source destroyed. A stopped
    /// sound can therefore still be in this list, which is why FindPlaying checks isPlaying itself.
    /// </summary>
    private static readonly List<AudioSourceComp> sources = new List<AudioSourceComp>();
    /// <summary>
    /// Sources that lower the music, each with the factor MusicVolume may drop to while that source
    /// plays. An entry leaves when its source raises OnStop, or when Prune finds the component
    /// destroyed.
    /// </summary>
    private static readonly Dictionary<AudioSourceComp, float> overlays = new Dictionary<AudioSourceComp, float>();
    /// <summary>
    /// Both flags start false, so everything is audible until a Mute call. IsMuted picks one of the
    /// two flags for each item by its IsMusic value.
    /// </summary>
    private static bool musicMuted;
    private static bool soundEffectsMuted;

    #region Generated from the sound assets: path, music, loop, clips (the numbered variants of a sound)

    /// <summary>
    /// Arguments are the asset path (also the Name that GetItem looks up), whether the sound is
    /// music, whether it loops, then one resource path per clip. This asset sits under
    /// Assets/Resources/, so its clip path starts after that folder:
    /// BundleResources/Internal/Audio/..., with no extension.
    /// </summary>
    public static readonly AudioItem Assets_Resources_BundleResources_Internal_Audio_BrisaBex_Kingdom_Bugaboo_Run_wav = new AudioItem("Assets/Resources/BundleResources/Internal/Audio/BrisaBex_Kingdom_Bugaboo_Run.wav", true, true, "BundleResources/Internal/Audio/BrisaBex_Kingdom_Bugaboo_Run");
    public static readonly AudioItem Assets_Sounds_Music_Bosses_BrisaBex_BossFight_wav = new AudioItem("Assets/Sounds/Music/Bosses/BrisaBex_BossFight.wav", true, true, "Sounds/Music/Bosses/BrisaBex_BossFight");
    public static readonly AudioItem Assets_Sounds_Music_Bosses_SmorgonMagma_BrisaBex_SmorgonMagma_wav = new AudioItem("Assets/Sounds/Music/Bosses/SmorgonMagma/BrisaBex_SmorgonMagma.wav", true, true, "Sounds/Music/Bosses/SmorgonMagma/BrisaBex_SmorgonMagma");
    public static readonly AudioItem Assets_Sounds_Music_Map_BrisaBex_MapMusic_wav = new AudioItem("Assets/Sounds/Music/Map/BrisaBex_MapMusic.wav", true, true, "Sounds/Music/Map/BrisaBex_MapMusic");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Bugaboo_BrisaBex_BugabooRun_wav = new AudioItem("Assets/Sounds/Music/Maps/Bugaboo/BrisaBex_BugabooRun.wav", true, true, "Sounds/Music/Maps/Bugaboo/BrisaBex_BugabooRun");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Common_BrisaBex_RaceMusic_wav = new AudioItem("Assets/Sounds/Music/Maps/Common/BrisaBex_RaceMusic.wav", true, true, "Sounds/Music/Maps/Common/BrisaBex_RaceMusic");
    /// <summary>
    /// A sound with several clips lists them all: Arrangement1 to Arrangement3 give this item three
    /// clip paths, in that order. The member itself is named after the first file only.
    /// </summary>
    public static readonly AudioItem Assets_Sounds_Music_Maps_DwarvenMines_BrisaBex_DwarvenMines_Arrangement1_wav = new AudioItem("Assets/Sounds/Music/Maps/DwarvenMines/BrisaBex_DwarvenMines_Arrangement1.wav", true, true, "Sounds/Music/Maps/DwarvenMines/BrisaBex_DwarvenMines_Arrangement1", "Sounds/Music/Maps/DwarvenMines/BrisaBex_DwarvenMines_Arrangement2", "Sounds/Music/Maps/DwarvenMines/BrisaBex_DwarvenMines_Arrangement3");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_Flight_wav = new AudioItem("Assets/Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement1_Flight.wav", true, true, "Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement1_Flight", "Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement2_Flight", "Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement3_Flight");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_wav = new AudioItem("Assets/Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement1.wav", true, true, "Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement1", "Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement2", "Sounds/Music/Maps/Forest/BrisaBex_GoblinForest_Arrangement3");
    /// <summary>
    /// Ambient loops under the Music folder are not music. IsMusic false puts them under the
    /// sound-effect mute switch, and the _LP in the name goes with loop true.
    /// </summary>
    public static readonly AudioItem Assets_Sounds_Music_Maps_Forest_SFX_Enviro_Forest_Day_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Forest/SFX_Enviro_Forest_Day_LP.wav", false, true, "Sounds/Music/Maps/Forest/SFX_Enviro_Forest_Day_LP");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Forest_SFX_Enviro_Forest_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Forest/SFX_Enviro_Forest_LP.wav", false, true, "Sounds/Music/Maps/Forest/SFX_Enviro_Forest_LP");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Kingdom_BrisaBex_Kingdom_Arrangement1_Flight_wav = new AudioItem("Assets/Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement1_Flight.wav", true, true, "Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement1_Flight", "Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement2_Flight", "Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement3_Flight");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Kingdom_BrisaBex_Kingdom_Arrangement1_wav = new AudioItem("Assets/Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement1.wav", true, true, "Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement1", "Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement2", "Sounds/Music/Maps/Kingdom/BrisaBex_Kingdom_Arrangement3");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_Battle_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_Battle_LP.wav", false, true, "Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_Battle_LP");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_City_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_City_LP.wav", false, true, "Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_City_LP");
    /// <summary>
    /// A one-shot: neither music nor loop, although it sits in the Music folder like the ambient
    /// loops above it.
    /// </summary>
    public static readonly AudioItem Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_Clapping_wav = new AudioItem("Assets/Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_Clapping.wav", false, false, "Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_Clapping");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_CrowdBooing_wav = new AudioItem("Assets/Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_CrowdBooing.wav", false, false, "Sounds/Music/Maps/Kingdom/SFX_Enviro_Kingdom_CrowdBooing");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Swamp_BrisaBex_Swamp_Arrangement1_Flight_wav = new AudioItem("Assets/Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement1_Flight.wav", true, true, "Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement1_Flight", "Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement2_Flight", "Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement3_Flight");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Swamp_BrisaBex_Swamp_Arrangement1_wav = new AudioItem("Assets/Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement1.wav", true, true, "Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement1", "Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement2", "Sounds/Music/Maps/Swamp/BrisaBex_Swamp_Arrangement3");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Swamp_SFX_Enviro_Swamp_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Swamp/SFX_Enviro_Swamp_LP.wav", false, true, "Sounds/Music/Maps/Swamp/SFX_Enviro_Swamp_LP");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Village_BrisaBex_EnchantedVillage_Arrangement1_Flight_wav = new AudioItem("Assets/Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement1_Flight.wav", true, true, "Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement1_Flight", "Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement2_Flight", "Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement3_Flight");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Village_BrisaBex_EnchantedVillage_Arrangement1_wav = new AudioItem("Assets/Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement1.wav", true, true, "Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement1", "Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement2", "Sounds/Music/Maps/Village/BrisaBex_EnchantedVillage_Arrangement3");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Village_SFX_Enviro_Village_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Village/SFX_Enviro_Village_LP.wav", false, true, "Sounds/Music/Maps/Village/SFX_Enviro_Village_LP");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Wasteland_BrisaBex_Wasteland_Arrangement1_Flight_wav = new AudioItem("Assets/Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement1_Flight.wav", true, true, "Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement1_Flight", "Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement2_Flight", "Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement3_Flight");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Wasteland_BrisaBex_Wasteland_Arrangement1_wav = new AudioItem("Assets/Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement1.wav", true, true, "Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement1", "Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement2", "Sounds/Music/Maps/Wasteland/BrisaBex_Wasteland_Arrangement3");
    public static readonly AudioItem Assets_Sounds_Music_Maps_Wasteland_SFX_Enviro_Wasteland_LP_wav = new AudioItem("Assets/Sounds/Music/Maps/Wasteland/SFX_Enviro_Wasteland_LP.wav", false, true, "Sounds/Music/Maps/Wasteland/SFX_Enviro_Wasteland_LP");
    public static readonly AudioItem Assets_Sounds_Music_Menu_BrisaBex_MenuMusic_wav = new AudioItem("Assets/Sounds/Music/Menu/BrisaBex_MenuMusic.wav", true, true, "Sounds/Music/Menu/BrisaBex_MenuMusic");
    public static readonly AudioItem Assets_Sounds_Music_Menu_LevelSelector_SFX_Menu_LevelSelect_wav = new AudioItem("Assets/Sounds/Music/Menu/LevelSelector/SFX_Menu_LevelSelect.wav", false, false, "Sounds/Music/Menu/LevelSelector/SFX_Menu_LevelSelect");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_Boom_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Brunhilde/SFX_Broomhilda_Boom_LP.wav", false, true, "Sounds/SoundSFX/Boss/Brunhilde/SFX_Broomhilda_Boom_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_CrazyGiggle_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Brunhilde/SFX_Broomhilda_CrazyGiggle_01.wav", false, false, "Sounds/SoundSFX/Boss/Brunhilde/SFX_Broomhilda_CrazyGiggle_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Broomhilda_Throw_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Brunhilde/SFX_Broomhilda_Throw.wav", false, false, "Sounds/SoundSFX/Boss/Brunhilde/SFX_Broomhilda_Throw");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Death_Broomhilda_Finale_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Brunhilde/SFX_Death_Broomhilda_Finale.wav", false, false, "Sounds/SoundSFX/Boss/Brunhilde/SFX_Death_Broomhilda_Finale");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Brunhilde_SFX_Impact_Broomhilda_Cat_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Brunhilde/SFX_Impact_Broomhilda_Cat.wav", false, false, "Sounds/SoundSFX/Boss/Brunhilde/SFX_Impact_Broomhilda_Cat");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Death_Dragon_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Death_Dragon.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Death_Dragon");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_Breath_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_Breath.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_Breath");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_FireSpit_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_FireSpit.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_FireSpit");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_PainRoar_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_PainRoar_01.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_PainRoar_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_RoarIntro_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_RoarIntro.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_RoarIntro");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_RoarShort_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_RoarShort.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_RoarShort");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_Snarl_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_Snarl_01.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_Snarl_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Dragon_SFX_Dragon_Wings_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_Wings_01.wav", false, false, "Sounds/SoundSFX/Boss/Dragon/SFX_Dragon_Wings_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Club_GroundHit_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Hugo/SFX_Club_GroundHit_01.wav", false, false, "Sounds/SoundSFX/Boss/Hugo/SFX_Club_GroundHit_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Club_SwingJab_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Hugo/SFX_Club_SwingJab_01.wav", false, false, "Sounds/SoundSFX/Boss/Hugo/SFX_Club_SwingJab_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Death_Yashmak_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Hugo/SFX_Death_Yashmak.wav", false, false, "Sounds/SoundSFX/Boss/Hugo/SFX_Death_Yashmak");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_PainFunny_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Hugo/SFX_Yashmak_PainFunny.wav", false, false, "Sounds/SoundSFX/Boss/Hugo/SFX_Yashmak_PainFunny");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_Roar_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Hugo/SFX_Yashmak_Roar.wav", false, false, "Sounds/SoundSFX/Boss/Hugo/SFX_Yashmak_Roar");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Hugo_SFX_Yashmak_Steps_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Hugo/SFX_Yashmak_Steps_01.wav", false, false, "Sounds/SoundSFX/Boss/Hugo/SFX_Yashmak_Steps_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Smorgon/SFX_Armor_Smorgan_01.wav", false, false, "Sounds/SoundSFX/Boss/Smorgon/SFX_Armor_Smorgan_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_HorseNeigh_Smorgan_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Smorgon/SFX_HorseNeigh_Smorgan.wav", false, false, "Sounds/SoundSFX/Boss/Smorgon/SFX_HorseNeigh_Smorgan");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Impact_Armor_Smorgan_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Smorgon/SFX_Impact_Armor_Smorgan.wav", false, false, "Sounds/SoundSFX/Boss/Smorgon/SFX_Impact_Armor_Smorgan");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_EvilLaugh_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Smorgon/SFX_Smorgan_EvilLaugh_01.wav", false, false, "Sounds/SoundSFX/Boss/Smorgon/SFX_Smorgan_EvilLaugh_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Smorgan_Shout_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Boss/Smorgon/SFX_Smorgan_Shout_01.wav", false, false, "Sounds/SoundSFX/Boss/Smorgon/SFX_Smorgan_Shout_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_EvilDragon_SFX_EvilDragon_FireSpit_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/EvilDragon/SFX_EvilDragon_FireSpit.wav", false, false, "Sounds/SoundSFX/Enemies/EvilDragon/SFX_EvilDragon_FireSpit");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_EvilFish_SFX_Chewing_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/EvilFish/SFX_Chewing.wav", false, false, "Sounds/SoundSFX/Enemies/EvilFish/SFX_Chewing");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Goblin_SFX_Goblin_Grunt_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Goblin/SFX_Goblin_Grunt_01.wav", false, false, "Sounds/SoundSFX/Enemies/Goblin/SFX_Goblin_Grunt_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Magpie_SFX_Magpie_WingFlap_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Magpie/SFX_Magpie_WingFlap_01.wav", false, false, "Sounds/SoundSFX/Enemies/Magpie/SFX_Magpie_WingFlap_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Meteor_SFX_Meteor_Flying_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Meteor/SFX_Meteor_Flying_LP.wav", false, true, "Sounds/SoundSFX/Enemies/Meteor/SFX_Meteor_Flying_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Meteor_SFX_Meteor_Impact_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Meteor/SFX_Meteor_Impact.wav", false, false, "Sounds/SoundSFX/Enemies/Meteor/SFX_Meteor_Impact");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Spear_SFX_Impact_Spear_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Spear/SFX_Impact_Spear_01.wav", false, false, "Sounds/SoundSFX/Enemies/Spear/SFX_Impact_Spear_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Spider_SFX_Spider_WalkChat_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Spider/SFX_Spider_WalkChat.wav", false, false, "Sounds/SoundSFX/Enemies/Spider/SFX_Spider_WalkChat");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Witch_SFX_Death_Witch_Wind_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Witch/SFX_Death_Witch_Wind.wav", false, false, "Sounds/SoundSFX/Enemies/Witch/SFX_Death_Witch_Wind");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_Witch_SFX_Witch_Taunt_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/Witch/SFX_Witch_Taunt_01.wav", false, false, "Sounds/SoundSFX/Enemies/Witch/SFX_Witch_Taunt_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enemies_WoodEnd_SFX_Log_Rolling_wav = new AudioItem("Assets/Sounds/SoundSFX/Enemies/WoodEnd/SFX_Log_Rolling.wav", false, false, "Sounds/SoundSFX/Enemies/WoodEnd/SFX_Log_Rolling");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Claps_SFX_BigWin_Wizardx3_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Claps/SFX_BigWin_Wizardx3.wav", false, false, "Sounds/SoundSFX/Enviroment/Claps/SFX_BigWin_Wizardx3");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Claps_SFX_SmlWin_Wizardx1_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Claps/SFX_SmlWin_Wizardx1.wav", false, false, "Sounds/SoundSFX/Enviroment/Claps/SFX_SmlWin_Wizardx1");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Fire/SFX_Fire_LP_01.wav", false, true, "Sounds/SoundSFX/Enviroment/Fire/SFX_Fire_LP_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Firework_SFX_Fireworks_Explode_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Firework/SFX_Fireworks_Explode.wav", false, false, "Sounds/SoundSFX/Enviroment/Firework/SFX_Fireworks_Explode");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_HangingBarrel_SFX_Barrel_Explosion_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/HangingBarrel/SFX_Barrel_Explosion.wav", false, false, "Sounds/SoundSFX/Enviroment/HangingBarrel/SFX_Barrel_Explosion");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_HangingBarrel_SFX_Barrel_Swing_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/HangingBarrel/SFX_Barrel_Swing_01.wav", false, false, "Sounds/SoundSFX/Enviroment/HangingBarrel/SFX_Barrel_Swing_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Eagle_Screech_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Mage/SFX_Eagle_Screech.wav", false, false, "Sounds/SoundSFX/Enviroment/Mage/SFX_Eagle_Screech");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Eagle_WingFlap_Down_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Mage/SFX_Eagle_WingFlap_Down_01.wav", false, false, "Sounds/SoundSFX/Enviroment/Mage/SFX_Eagle_WingFlap_Down_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Eagle_WingFlap_Up_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Mage/SFX_Eagle_WingFlap_Up_01.wav", false, false, "Sounds/SoundSFX/Enviroment/Mage/SFX_Eagle_WingFlap_Up_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Mage_SFX_Mage_WandCast_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Mage/SFX_Mage_WandCast_01.wav", false, false, "Sounds/SoundSFX/Enviroment/Mage/SFX_Mage_WandCast_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Mill_SFX_Enviro_Windmill_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Mill/SFX_Enviro_Windmill_LP.wav", false, true, "Sounds/SoundSFX/Enviroment/Mill/SFX_Enviro_Windmill_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Mill_SFX_Windmill_WindBlow_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Mill/SFX_Windmill_WindBlow_LP.wav", false, true, "Sounds/SoundSFX/Enviroment/Mill/SFX_Windmill_WindBlow_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_PlatformCollapse_SFX_PlatformCollapse_Wood_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/PlatformCollapse/SFX_PlatformCollapse_Wood.wav", false, false, "Sounds/SoundSFX/Enviroment/PlatformCollapse/SFX_PlatformCollapse_Wood");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_SFX_SkeletonBridge_Collapse_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/SFX_SkeletonBridge_Collapse.wav", false, false, "Sounds/SoundSFX/Enviroment/SFX_SkeletonBridge_Collapse");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Enviroment_Totem_SFX_Enviro_Fountain_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/Enviroment/Totem/SFX_Enviro_Fountain_LP.wav", false, true, "Sounds/SoundSFX/Enviroment/Totem/SFX_Enviro_Fountain_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Equipments_SFX_Shield_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/Equipments/SFX_Shield_LP.wav", false, true, "Sounds/SoundSFX/Equipments/SFX_Shield_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseFly_SFX_Pegasus_WingFlap_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseFly/SFX_Pegasus_WingFlap_01.wav", false, false, "Sounds/SoundSFX/HorseFly/SFX_Pegasus_WingFlap_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseJump_Grass_SFX_HorseJump_Grass_UpAll_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseJump/Grass/SFX_HorseJump_Grass_UpAll.wav", false, false, "Sounds/SoundSFX/HorseJump/Grass/SFX_HorseJump_Grass_UpAll");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseJump_Mud_SFX_HorseJump_Mud_UpAll_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseJump/Mud/SFX_HorseJump_Mud_UpAll.wav", false, false, "Sounds/SoundSFX/HorseJump/Mud/SFX_HorseJump_Mud_UpAll");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseJump_Stone_SFX_HorseJump_Stone_UpAll_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseJump/Stone/SFX_HorseJump_Stone_UpAll.wav", false, false, "Sounds/SoundSFX/HorseJump/Stone/SFX_HorseJump_Stone_UpAll");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseJump_Water_SFX_HorseJump_Water_UpAll_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseJump/Water/SFX_HorseJump_Water_UpAll.wav", false, false, "Sounds/SoundSFX/HorseJump/Water/SFX_HorseJump_Water_UpAll");
    /// <summary>
    /// Footstep items carry four clips, _01 to _04, under one member; the clipIndex that
    /// CreateSource receives selects one of them through GetClip.
    /// </summary>
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Grass_SFX_HorseSteps_Grass_Back_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Back_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Back_01", "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Back_02", "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Back_03", "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Back_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Grass_SFX_HorseSteps_Grass_Front_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Front_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Front_01", "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Front_02", "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Front_03", "Sounds/SoundSFX/HorseSteps/Grass/SFX_HorseSteps_Grass_Front_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Mud_SFX_HorseSteps_Mud_Back_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Back_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Back_01", "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Back_02", "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Back_03", "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Back_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Mud_SFX_HorseSteps_Mud_Front_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Front_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Front_01", "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Front_02", "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Front_03", "Sounds/SoundSFX/HorseSteps/Mud/SFX_HorseSteps_Mud_Front_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Rearing_SFX_HorseRearing_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Rearing/SFX_HorseRearing.wav", false, false, "Sounds/SoundSFX/HorseSteps/Rearing/SFX_HorseRearing");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Stone_SFX_HorseSteps_Stone_Back_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Back_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Back_01", "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Back_02", "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Back_03", "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Back_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Stone_SFX_HorseSteps_Stone_Front_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Front_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Front_01", "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Front_02", "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Front_03", "Sounds/SoundSFX/HorseSteps/Stone/SFX_HorseSteps_Stone_Front_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Back_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Back_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Back_01", "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Back_02", "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Back_03", "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Back_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Front_01_wav = new AudioItem("Assets/Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Front_01.wav", false, false, "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Front_01", "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Front_02", "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Front_03", "Sounds/SoundSFX/HorseSteps/Water/SFX_HorseSteps_Water_Front_04");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Horse_SFX_Amb_HorseNoises_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Horse/SFX_Amb_HorseNoises_01.wav", false, false, "Sounds/SoundSFX/Horse/SFX_Amb_HorseNoises_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Animal_SFX_Impact_Animal_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Animal/SFX_Impact_Animal_01.wav", false, false, "Sounds/SoundSFX/Impact/Animal/SFX_Impact_Animal_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Bones_SFX_Impact_Bones_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Bones/SFX_Impact_Bones_01.wav", false, false, "Sounds/SoundSFX/Impact/Bones/SFX_Impact_Bones_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Metal_SFX_Impact_Metal_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Metal/SFX_Impact_Metal_01.wav", false, false, "Sounds/SoundSFX/Impact/Metal/SFX_Impact_Metal_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Plants_SFX_Impact_Plants_NoDestruct_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Plants/SFX_Impact_Plants_NoDestruct_01.wav", false, false, "Sounds/SoundSFX/Impact/Plants/SFX_Impact_Plants_NoDestruct_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Stone_SFX_Impact_Stone_Lg_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Stone/SFX_Impact_Stone_Lg_01.wav", false, false, "Sounds/SoundSFX/Impact/Stone/SFX_Impact_Stone_Lg_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Stone_SFX_Impact_Stone_Med_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Stone/SFX_Impact_Stone_Med_01.wav", false, false, "Sounds/SoundSFX/Impact/Stone/SFX_Impact_Stone_Med_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Impact_Wood_SFX_Impact_Wood_Lg_NoDestruct_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Impact/Wood/SFX_Impact_Wood_Lg_NoDestruct_01.wav", false, false, "Sounds/SoundSFX/Impact/Wood/SFX_Impact_Wood_Lg_NoDestruct_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Menu_SFX_Menu_AreaReveal_wav = new AudioItem("Assets/Sounds/SoundSFX/Menu/SFX_Menu_AreaReveal.wav", false, false, "Sounds/SoundSFX/Menu/SFX_Menu_AreaReveal");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Menu_SFX_PaperScroll_Close_wav = new AudioItem("Assets/Sounds/SoundSFX/Menu/SFX_PaperScroll_Close.wav", false, false, "Sounds/SoundSFX/Menu/SFX_PaperScroll_Close");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Menu_SFX_PaperScroll_Open_wav = new AudioItem("Assets/Sounds/SoundSFX/Menu/SFX_PaperScroll_Open.wav", false, false, "Sounds/SoundSFX/Menu/SFX_PaperScroll_Open");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Pickup_Coin_SFX_CoinsFlying_wav = new AudioItem("Assets/Sounds/SoundSFX/Pickup/Coin/SFX_CoinsFlying.wav", false, false, "Sounds/SoundSFX/Pickup/Coin/SFX_CoinsFlying");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_Apple_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Pickup/SFX_Pickup_Apple_01.wav", false, false, "Sounds/SoundSFX/Pickup/SFX_Pickup_Apple_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav = new AudioItem("Assets/Sounds/SoundSFX/Pickup/SFX_Pickup_General.wav", false, false, "Sounds/SoundSFX/Pickup/SFX_Pickup_General");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_Ghost_wav = new AudioItem("Assets/Sounds/SoundSFX/Pickup/SFX_Pickup_Ghost.wav", false, false, "Sounds/SoundSFX/Pickup/SFX_Pickup_Ghost");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_TreasureChest_wav = new AudioItem("Assets/Sounds/SoundSFX/Pickup/SFX_Pickup_TreasureChest.wav", false, false, "Sounds/SoundSFX/Pickup/SFX_Pickup_TreasureChest");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Pickup_SFX_UI_Pickup_Fail_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Pickup/SFX_UI_Pickup_Fail_01.wav", false, false, "Sounds/SoundSFX/Pickup/SFX_UI_Pickup_Fail_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerAttack_SFX_SpeedBoost_01_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerAttack/SFX_SpeedBoost_01.wav", false, false, "Sounds/SoundSFX/PlayerAttack/SFX_SpeedBoost_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_Ember_SFX_Player_DeathEmber_01_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/Ember/SFX_Player_DeathEmber_01.wav", false, false, "Sounds/SoundSFX/PlayerDeath/Ember/SFX_Player_DeathEmber_01");
    /// <summary>
    /// The MUS_ prefix makes this a music item that does not loop, so the music mute switch
    /// silences it rather than the sound-effect one.
    /// </summary>
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_MUS_StingerDeath_01_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/MUS_StingerDeath_01.wav", true, false, "Sounds/SoundSFX/PlayerDeath/MUS_StingerDeath_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_Mud_SFX_Player_DeathMud_01_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/Mud/SFX_Player_DeathMud_01.wav", false, false, "Sounds/SoundSFX/PlayerDeath/Mud/SFX_Player_DeathMud_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_DeathGas_01_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/SFX_Player_DeathGas_01.wav", false, false, "Sounds/SoundSFX/PlayerDeath/SFX_Player_DeathGas_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Fall_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/SFX_Player_Death_Fall.wav", false, false, "Sounds/SoundSFX/PlayerDeath/SFX_Player_Death_Fall");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Rock_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/SFX_Player_Death_Rock.wav", false, false, "Sounds/SoundSFX/PlayerDeath/SFX_Player_Death_Rock");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerDeath_SFX_Player_Death_Water_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerDeath/SFX_Player_Death_Water.wav", false, false, "Sounds/SoundSFX/PlayerDeath/SFX_Player_Death_Water");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerIdle_SFX_Player_Idle_LP_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerIdle/SFX_Player_Idle_LP.wav", false, true, "Sounds/SoundSFX/PlayerIdle/SFX_Player_Idle_LP");
    public static readonly AudioItem Assets_Sounds_SoundSFX_PlayerSpawn_SFX_Player_Spawn_01_wav = new AudioItem("Assets/Sounds/SoundSFX/PlayerSpawn/SFX_Player_Spawn_01.wav", false, false, "Sounds/SoundSFX/PlayerSpawn/SFX_Player_Spawn_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_Switches_General_SFX_Target_Switch_01_wav = new AudioItem("Assets/Sounds/SoundSFX/Switches/General/SFX_Target_Switch_01.wav", false, false, "Sounds/SoundSFX/Switches/General/SFX_Target_Switch_01");
    public static readonly AudioItem Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerAlert_02_wav = new AudioItem("Assets/Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerAlert_02.wav", false, false, "Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerAlert_02");
    public static readonly AudioItem Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerAlert_wav = new AudioItem("Assets/Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerAlert.wav", false, false, "Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerAlert");
    public static readonly AudioItem Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerOut_02_wav = new AudioItem("Assets/Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerOut_02.wav", false, false, "Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerOut_02");
    public static readonly AudioItem Assets_Sounds_SoundSFX_UI_SFX_UI_PowerUp_TimerOut_wav = new AudioItem("Assets/Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerOut.wav", false, false, "Sounds/SoundSFX/UI/SFX_UI_PowerUp_TimerOut");
    public static readonly AudioItem Assets_Sounds_SoundSFX_UI_SFX_UI_Unlock_01_wav = new AudioItem("Assets/Sounds/SoundSFX/UI/SFX_UI_Unlock_01.wav", false, false, "Sounds/SoundSFX/UI/SFX_UI_Unlock_01");
    public static readonly AudioItem Assets_Sounds_VoiceOver_Chapter_3_Panel_2_wav = new AudioItem("Assets/Sounds/VoiceOver/Chapter_3_Panel_2.wav", false, false, "Sounds/VoiceOver/Chapter_3_Panel_2");
    public static readonly AudioItem Assets_Sounds_VoiceOver_Chapter_3_Panel_3_wav = new AudioItem("Assets/Sounds/VoiceOver/Chapter_3_Panel_3.wav", false, false, "Sounds/VoiceOver/Chapter_3_Panel_3");
    public static readonly AudioItem Assets_Sounds_VoiceOver_SmorgWarCry_BrisaBex__Smorgon_WarAndDeathCries_01_wav = new AudioItem("Assets/Sounds/VoiceOver/SmorgWarCry/BrisaBex__Smorgon_WarAndDeathCries_01.wav", false, false, "Sounds/VoiceOver/SmorgWarCry/BrisaBex__Smorgon_WarAndDeathCries_01");
    public static readonly AudioItem Assets_Sounds_VoiceOver_Wizard_Glitterwing_checkpoint_fountain_wav = new AudioItem("Assets/Sounds/VoiceOver/Wizard/Glitterwing_checkpoint_fountain.wav", false, false, "Sounds/VoiceOver/Wizard/Glitterwing_checkpoint_fountain");
    /// <summary>
    /// Voice-overs named BrisaBex__ (two underscores) are neither music nor loop, unlike the
    /// BrisaBex_ tracks above. GetItem draws the same line for paths that have no member.
    /// </summary>
    public static readonly AudioItem Assets_Sounds_VoiceOver_Wizard_PositiveWizardVO_BrisaBex__WizardExclamations25_wav = new AudioItem("Assets/Sounds/VoiceOver/Wizard/PositiveWizardVO/BrisaBex__WizardExclamations25.wav", false, false, "Sounds/VoiceOver/Wizard/PositiveWizardVO/BrisaBex__WizardExclamations25");
    public static readonly AudioItem Assets_Sounds_VoiceOver_Wizard_WizardAttentionGettingVO_BrisaBex__WizardExclamations21_wav = new AudioItem("Assets/Sounds/VoiceOver/Wizard/WizardAttentionGettingVO/BrisaBex__WizardExclamations21.wav", false, false, "Sounds/VoiceOver/Wizard/WizardAttentionGettingVO/BrisaBex__WizardExclamations21");

    #endregion

    /// <summary>
    /// Stores the item under its Name. A second item with the same Name replaces the first, because
    /// the indexer overwrites an existing key instead of throwing as Add would.
    /// </summary>
    internal static void Register(AudioItem item)
    {
        items[item.Name] = item;
    }

    /// <summary>
    /// The item of the asset at the path; a path without a member (named only by data) gets an item
    /// of its own.
    /// </summary>
    public static AudioItem GetItem(string name)
    {
        // Registered items come back as they are, so their flags and clip lists are exactly the
        // ones written in the members above; the derivation below runs only for names missing from
        // the dictionary.
        AudioItem item;
        if (!items.TryGetValue(name, out item))
        {
            // Only the file name decides the flags; the folder plays no part.
            // "Assets/Sounds/SoundSFX/PlayerDeath/MUS_StingerDeath_01.wav" gives
            // "MUS_StingerDeath_01".
            string file = System.IO.Path.GetFileNameWithoutExtension(name);
            // As the generator sorts them: the composed tracks are music and loop, "_LP" sounds
            // loop, voice-overs ("BrisaBex__") are neither.
            bool track = file.StartsWith("BrisaBex_") && !file.StartsWith("BrisaBex__");
            // MUS_ files count as music but not as loops: MUS_StingerDeath_01 gives music true,
            // loop false, the same flags as its listed member.
            bool music = track || file.StartsWith("MUS_");
            // Contains matches _LP anywhere in the file name, so SFX_Fire_LP_01 loops as well as
            // names that end in _LP. A BrisaBex_ track loops with or without it.
            bool loop = track || file.Contains("_LP");
            // Only a leading "Assets/" is cut; a name without it is kept whole for the steps
            // below.
            string path = name.StartsWith("Assets/") ? name.Substring("Assets/".Length) : name;
            // IndexOf returns the first match. For
            // "Resources/BundleResources/Internal/Audio/BrisaBex_Kingdom_Bugaboo_Run.wav" that is
            // 0, so only the outer Resources/ is removed and BundleResources/ stays, matching the
            // clip path of the listed member.
            int resources = path.IndexOf("Resources/");
            if (resources >= 0)
                path = path.Substring(resources + "Resources/".Length);
            // A dot counts as an extension only when it comes after the last slash, so a dot in a
            // folder name is left alone. With no dot, -1 is never greater than the slash index,
            // which is at least -1, and the path stays as it is.
            int extension = path.LastIndexOf('.');
            if (extension > path.LastIndexOf('/'))
                path = path.Substring(0, extension);
            // A name that reaches this line gets exactly one clip path, so numbered variants (_01,
            // _02, ...) are not gathered here. GetItem itself does not add the new item to the
            // dictionary.
            item = new AudioItem(name, music, loop, path);
        }
        // Never null for a non-null name: the result is either the registered item or the one just
        // built. A null name makes TryGetValue throw ArgumentNullException before this point.
        return item;
    }

    /// <summary>
    /// Looks the path up through GetItem, so an unlisted path still plays, with flags derived from
    /// its file name. The result is whatever the item's Play returns.
    /// </summary>
    public static AudioSourceComp PlaySound(string name)
    {
        return GetItem(name).Play();
    }

    /// <summary>
    /// The at Transform goes to the item's Play. StopItem can later limit a stop to sources whose
    /// Target equals a given Transform.
    /// </summary>
    public static AudioSourceComp PlaySound(string name, Transform at)
    {
        return GetItem(name).Play(at);
    }

    /// <summary>
    /// Only the entry's Name is used, as an asset path, so the lookup and fallback are the same as
    /// in PlaySound(string, Transform).
    /// </summary>
    public static AudioSourceComp PlaySound(SoundEntry entry, Transform at)
    {
        return PlaySound(entry.Name, at);
    }

    /// <summary>
    /// Goes through GetItem, so asking about an unlisted path builds an item from its file name
    /// instead of failing, and the answer comes from that item's IsPlaying.
    /// </summary>
    public static bool IsAudioItemPlaying(string name)
    {
        return GetItem(name).IsPlaying();
    }

    /// <summary>
    /// Loads the clips of every sound that is not music.
    /// </summary>
    public static void PreloadAllSFX()
    {
        // Only items in the dictionary are visited; an item that GetItem built and that was never
        // registered is not preloaded.
        foreach (AudioItem item in items.Values)
        {
            // Music items are skipped and their clips are left as they are.
            if (!item.IsMusic)
                item.PreLoad();
        }
    }

    /// <summary>
    /// Before a scene change: forgets the loaded clips of the sounds that do not play and the
    /// sounds that are gone.
    /// </summary>
    public static void ClearCaches()
    {
        // Destroyed sources from the outgoing scene are pruned once before the loop; FindPlaying
        // also prunes on every call.
        Prune();
        foreach (AudioItem item in items.Values)
        {
            // An item keeps its loaded clips while any of its tracked sources is playing. Every
            // other registered item clears its cache, whether it has stopped or never played.
            if (FindPlaying(item) == null)
                item.ClearCache();
        }
    }

    /// <summary>
    /// Each switch stores its flag and then applies it to every live source. Sources created later
    /// read the flag in CreateSource, so together the two paths keep every source in step with the
    /// flags.
    /// </summary>
    public static void MuteMusic()
    {
        musicMuted = true;
        // Without this call, sources that already exist would keep their old mute state.
        ApplyMute();
    }

    public static void UnMuteMusic()
    {
        musicMuted = false;
        ApplyMute();
    }

    /// <summary>
    /// Sound effects here means every item whose IsMusic is false, which includes ambient loops and
    /// voice-overs.
    /// </summary>
    public static void MuteSoundEffects()
    {
        soundEffectsMuted = true;
        ApplyMute();
    }

    public static void UnMuteSoundEffects()
    {
        soundEffectsMuted = false;
        ApplyMute();
    }

    /// <summary>
    /// Used both for new sources in CreateSource and for existing ones in ApplyMute, so the two
    /// always agree on which flag an item follows.
    /// </summary>
    public static bool IsMuted(AudioItem item)
    {
        // A non-music item, ambient loops among them, follows the sound-effect flag.
        return item.IsMusic ? musicMuted : soundEffectsMuted;
    }

    /// <summary>
    /// The share of its volume that music plays at: lowered while an overlay sound plays.
    /// </summary>
    public static float MusicVolume
    {
        get
        {
            // Starts at full share. With no overlays, or none that are alive and playing, the
            // getter returns 1.
            float volume = 1f;
            foreach (KeyValuePair<AudioSourceComp, float> overlay in overlays)
            {
                // Unity's bool conversion is false for a destroyed component, so such an entry is
                // skipped before isPlaying is read; it stays in the dictionary until Prune.
                // Mathf.Min keeps the lowest factor: overlays at 0.6 and 0.3, both playing, give
                // 0.3, and once the 0.3 one stops, 0.6.
                if (overlay.Key && overlay.Key.isPlaying)
                    volume = Mathf.Min(volume, overlay.Value);
            }
            // The result is a factor, not a volume. It is recomputed on every read from whichever
            // overlays are playing at that moment.
            return volume;
        }
    }

    /// <summary>
    /// Builds one new GameObject for one play of an item. clipIndex picks among the item's clip
    /// paths through GetClip, and at is handed to Init.
    /// </summary>
    internal static AudioSourceComp CreateSource(AudioItem item, int clipIndex, Transform at)
    {
        // Pruning before adding keeps the list from growing with objects that were destroyed along
        // with the previous scene.
        Prune();
        // The object is named after the item's asset path, which is the name it shows in the scene
        // hierarchy.
        var go = new GameObject(item.Name);
        // The AudioSource is added first, so it already exists on the object when AudioSourceComp
        // is added and Init runs.
        go.AddComponent<AudioSource>();
        AudioSourceComp comp = go.AddComponent<AudioSourceComp>();
        comp.Init(item, item.GetClip(clipIndex), at);
        // Mute is read once, at creation; later flag changes reach this source only through
        // ApplyMute.
        comp.mute = IsMuted(item);
        // Added to the list only after Init and mute are set, so the tracked source is already
        // initialized when it enters the list.
        sources.Add(comp);
        return comp;
    }

    /// <summary>
    /// Registers comp as lowering the music to musicVolume while it plays. Calling this again for
    /// the same comp replaces the factor but subscribes a second OnStop handler. The second removal
    /// then finds no key, and Dictionary.Remove just returns false.
    /// </summary>
    internal static void AddOverlay(AudioSourceComp comp, float musicVolume)
    {
        // The indexer overwrites, so there is at most one factor per source.
        overlays[comp] = musicVolume;
        // Ties the overlay's life to the source's OnStop, so the music comes back up when the
        // overlay stops rather than when it is destroyed.
        comp.OnStop += RemoveOverlay;
    }

    private static void RemoveOverlay(AudioSourceComp comp)
    {
        // Removing a key that is already gone is harmless; Remove returns false.
        overlays.Remove(comp);
    }

    /// <summary>
    /// Returns the first tracked source of this item that is playing, in creation order, or null if
    /// there is none. Stopped sources still in the list are passed over.
    /// </summary>
    internal static AudioSourceComp FindPlaying(AudioItem item)
    {
        // Without pruning, a destroyed source could be reached here and its isPlaying read.
        Prune();
        foreach (AudioSourceComp comp in sources)
        {
            // Items are compared with ==, so a separately built item for the same path is a
            // different item unless AudioItem overloads that operator.
            if (comp.item == item && comp.isPlaying)
                return comp;
        }
        return null;
    }

    /// <summary>
    /// Stops the item's sources: all of them when anyTransform is true, otherwise only those whose
    /// Target is the same Transform as at. With at null, Unity's == on objects also matches Targets
    /// that are null or destroyed.
    /// </summary>
    internal static void StopItem(AudioItem item, Transform at, bool anyTransform)
    {
        Prune();
        // Loops over a copy, so whatever Stop or its OnStop handlers do to the list cannot break
        // the enumeration.
        foreach (AudioSourceComp comp in sources.ToArray())
        {
            // isPlaying is not checked, so a source of the item that has already stopped gets Stop
            // called again.
            if (comp.item == item && (anyTransform || comp.Target == at))
                comp.Stop();
        }
    }

    private static void ApplyMute()
    {
        // Prune runs first so the loop below only touches components that still exist.
        Prune();
        foreach (AudioSourceComp comp in sources)
        {
            // Each source is set from its item's current flag, so a change of one switch also
            // leaves the sources of the other kind at their current state.
            comp.mute = IsMuted(comp.item);
        }
    }

    /// <summary>
    /// Drops the sounds that have stopped or whose objects are gone with their scene.
    /// </summary>
    private static void Prune()
    {
        // Unity's bool conversion is false for destroyed objects, so this drops components
        // destroyed with their scene and those whose Source is missing or destroyed. Components
        // that have only stopped playing stay in the list.
        sources.RemoveAll(comp => !comp || !comp.Source);
        // Destroyed overlay keys are gathered first and removed in a second loop, because removing
        // from a Dictionary while enumerating its Keys throws InvalidOperationException.
        var gone = new List<AudioSourceComp>();
        foreach (AudioSourceComp comp in overlays.Keys)
        {
            // Only destroyed components leave here; a stopped overlay that still exists is removed
            // by its OnStop handler instead.
            if (!comp)
                gone.Add(comp);
        }
        foreach (AudioSourceComp comp in gone)
        {
            overlays.Remove(comp);
        }
    }
}
