/*
 * Chooses and plays level music by field type and level index. Preload picks one of three
 * arrangement indices and loads the matching tracks, which StartMusic and StartFlyMusic later play
 * at that same index, so Preload must run first for a level. StartMusic records the field and
 * index and starts the main or boss track and the ambient loop; flight music is layered on top and
 * synced to the main track. Overlay themes go through the CurrentOverLayMusic setter, which pauses
 * the main track while an overlay plays and resumes it when the overlay stops or StopOverlay is
 * called.
 */
using UnityEngine;

public static class MusicManager
{
    /// <summary>
    /// Set by StartMusic and read by StartFlyMusic to pick the matching flight arrangement.
    /// </summary>
    private static FieldTypes CurrentFieldType;
    private static int CurrentLevelIndex;
    private static AudioSourceComp CurrentMusic;
    private static AudioSourceComp CurrentFlyMusic;
    /// <summary>
    /// Backing field of the setter-only CurrentOverLayMusic property; assign through the property
    /// so that pausing and resuming the main track stay paired.
    /// </summary>
    private static AudioSourceComp s_CurrentOverLayMusic;
    private static int CurrentMusicIndex;

    public static void Preload(FieldTypes fieldType)
    {
        // Random.Range with int arguments excludes the maximum, giving 0, 1 or 2; every later
        // PlayAt call shares this index.
        CurrentMusicIndex = Random.Range(0, 3);

        switch (fieldType)
        {
            case FieldTypes.Kingdom:
                AudioManager.Assets_Sounds_Music_Maps_Kingdom_BrisaBex_Kingdom_Arrangement1_wav.PreLoad(CurrentMusicIndex);
                AudioManager.Assets_Sounds_Music_Maps_Kingdom_BrisaBex_Kingdom_Arrangement1_Flight_wav.PreLoad(CurrentMusicIndex);
                break;
            case FieldTypes.Forest:
                AudioManager.Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_wav.PreLoad(CurrentMusicIndex);
                // Forest, Village and Swamp also preload an ambient loop, called without an index.
                AudioManager.Assets_Sounds_Music_Maps_Forest_SFX_Enviro_Forest_LP_wav.PreLoad();
                AudioManager.Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_Flight_wav.PreLoad(CurrentMusicIndex);
                break;
            case FieldTypes.Village:
                AudioManager.Assets_Sounds_Music_Maps_Village_SFX_Enviro_Village_LP_wav.PreLoad();
                AudioManager.Assets_Sounds_Music_Maps_Village_BrisaBex_EnchantedVillage_Arrangement1_wav.PreLoad(CurrentMusicIndex);
                AudioManager.Assets_Sounds_Music_Maps_Village_BrisaBex_EnchantedVillage_Arrangement1_Flight_wav.PreLoad(CurrentMusicIndex);
                break;
            case FieldTypes.Swamp:
                AudioManager.Assets_Sounds_Music_Maps_Swamp_BrisaBex_Swamp_Arrangement1_wav.PreLoad(CurrentMusicIndex);
                AudioManager.Assets_Sounds_Music_Maps_Swamp_SFX_Enviro_Swamp_LP_wav.PreLoad();
                AudioManager.Assets_Sounds_Music_Maps_Swamp_BrisaBex_Swamp_Arrangement1_Flight_wav.PreLoad(CurrentMusicIndex);
                break;
            case FieldTypes.Wasteland:
                AudioManager.Assets_Sounds_Music_Maps_Wasteland_BrisaBex_Wasteland_Arrangement1_wav.PreLoad(CurrentMusicIndex);
                AudioManager.Assets_Sounds_Music_Maps_Wasteland_BrisaBex_Wasteland_Arrangement1_Flight_wav.PreLoad(CurrentMusicIndex);
                break;
            case FieldTypes.DwarvenMines:
                // DwarvenMines preloads only its main arrangement.
                AudioManager.Assets_Sounds_Music_Maps_DwarvenMines_BrisaBex_DwarvenMines_Arrangement1_wav.PreLoad(CurrentMusicIndex);
                break;
        }
        // Runs after the switch for every field type, including those with no case.
        AudioManager.PreloadAllSFX();
    }


    public static void StartMusic(FieldTypes fieldType, int index)
    {
        CurrentFieldType = fieldType;
        CurrentLevelIndex = index;
        // Level index 7 plays a boss track instead of the field arrangement, so CurrentMusicIndex
        // is not used. Kingdom has its own boss track, and every other field uses the shared one.
        if (index == 7)
        {
            switch (fieldType)
            {
                case FieldTypes.Kingdom:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Bosses_SmorgonMagma_BrisaBex_SmorgonMagma_wav.Play();
                    break;
                default:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Bosses_BrisaBex_BossFight_wav.Play();
                    break;
            }
        }
        else
        {
            switch (fieldType)
            {
                case FieldTypes.Kingdom:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Maps_Kingdom_BrisaBex_Kingdom_Arrangement1_wav.PlayAt(CurrentMusicIndex);
                    break;
                case FieldTypes.Forest:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_wav.PlayAt(CurrentMusicIndex);
                    break;
                case FieldTypes.Village:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Maps_Village_BrisaBex_EnchantedVillage_Arrangement1_wav.PlayAt(CurrentMusicIndex);
                    break;
                case FieldTypes.Swamp:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Maps_Swamp_BrisaBex_Swamp_Arrangement1_wav.PlayAt(CurrentMusicIndex);
                    break;
                case FieldTypes.Wasteland:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Maps_Wasteland_BrisaBex_Wasteland_Arrangement1_wav.PlayAt(CurrentMusicIndex);
                    break;
                case FieldTypes.DwarvenMines:
                    CurrentMusic = AudioManager.Assets_Sounds_Music_Maps_DwarvenMines_BrisaBex_DwarvenMines_Arrangement1_wav.PlayAt(CurrentMusicIndex);
                    break;
            }
        }
        // Ambient starts after the music at the default volume of 0.7, on boss levels too.
        PlayAmbient(fieldType, index);
    }

    public static void PlayAmbient(FieldTypes fieldType, int index, float volume = 0.7f)
    {
        // The returned sources are not kept, so this class never stops ambient loops itself;
        // DwarvenMines has no case and plays none.
        switch (fieldType)
        {
            case FieldTypes.Kingdom:
                // Kingdom levels 1 and 2 get the battle loop, and all others the city loop.
                switch (index)
                {
                    case 1:
                    case 2:
                        AudioManager.Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_Battle_LP_wav.PlayWithVolume(volume);
                        break;
                    default:
                        AudioManager.Assets_Sounds_Music_Maps_Kingdom_SFX_Enviro_Kingdom_City_LP_wav.PlayWithVolume(volume);
                        break;
                }
                break;
            case FieldTypes.Forest:
                // Forest levels below index 2 use the day loop, and the rest use the plain forest
                // loop.
                if (index < 2)
                {
                    AudioManager.Assets_Sounds_Music_Maps_Forest_SFX_Enviro_Forest_Day_LP_wav.PlayWithVolume(volume);
                }
                else
                {
                    AudioManager.Assets_Sounds_Music_Maps_Forest_SFX_Enviro_Forest_LP_wav.PlayWithVolume(volume);
                }
                break;
            case FieldTypes.Village:
                AudioManager.Assets_Sounds_Music_Maps_Village_SFX_Enviro_Village_LP_wav.PlayWithVolume(volume);
                break;
            case FieldTypes.Swamp:
                AudioManager.Assets_Sounds_Music_Maps_Swamp_SFX_Enviro_Swamp_LP_wav.PlayWithVolume(volume);
                break;
            case FieldTypes.Wasteland:
                if (index == 7)
                { // Boss
                    AudioManager.Assets_Sounds_Music_Maps_Wasteland_SFX_Enviro_Wasteland_LP_wav.PlayWithVolume(volume);
                }
                else
                {
                    AudioManager.Assets_Sounds_Music_Maps_Wasteland_SFX_Enviro_Wasteland_LP_wav.PlayWithVolume(volume);
                }
                break;
        }
    }

    public static void StartFlyMusic()
    {
        // Boss levels play no flight music.
        if (CurrentLevelIndex == 7)
        {
            return;
        }
        // Stops any earlier flight track before a new one starts, so two never overlap; a
        // DwarvenMines level starts no new flight track.
        if (CurrentFlyMusic != null) CurrentFlyMusic.Stop();
        switch (CurrentFieldType)
        {
            case FieldTypes.Kingdom:
                CurrentFlyMusic = AudioManager.Assets_Sounds_Music_Maps_Kingdom_BrisaBex_Kingdom_Arrangement1_Flight_wav.PlayAt(CurrentMusicIndex);
                // Sync(CurrentMusic) ties the flight arrangement to the running main track, so
                // StartMusic must have run first.
                CurrentFlyMusic.Sync(CurrentMusic);
                break;
            case FieldTypes.Forest:
                CurrentFlyMusic = AudioManager.Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_Flight_wav.PlayAt(CurrentMusicIndex);
                CurrentFlyMusic.Sync(CurrentMusic);
                break;
            case FieldTypes.Village:
                CurrentFlyMusic = AudioManager.Assets_Sounds_Music_Maps_Village_BrisaBex_EnchantedVillage_Arrangement1_Flight_wav.PlayAt(CurrentMusicIndex);
                CurrentFlyMusic.Sync(CurrentMusic);
                break;
            case FieldTypes.Swamp:
                CurrentFlyMusic = AudioManager.Assets_Sounds_Music_Maps_Swamp_BrisaBex_Swamp_Arrangement1_Flight_wav.PlayAt(CurrentMusicIndex);
                CurrentFlyMusic.Sync(CurrentMusic);
                break;
            case FieldTypes.Wasteland:
                CurrentFlyMusic = AudioManager.Assets_Sounds_Music_Maps_Wasteland_BrisaBex_Wasteland_Arrangement1_Flight_wav.PlayAt(CurrentMusicIndex);
                CurrentFlyMusic.Sync(CurrentMusic);
                break;
        }
    }

    public static void StopFlyMusic()
    {
        if (CurrentFlyMusic != null)
        {
            // Fades out over 1.0 and clears the reference, so a second call does not stop it
            // again.
            CurrentFlyMusic.Stop(1.0f);
        }
        CurrentFlyMusic = null;
    }

    public static AudioSourceComp StartRace()
    {
        // Assigning through the setter pauses the main track and stops any earlier overlay; the
        // new source is returned so the caller can control it.
        return CurrentOverLayMusic = AudioManager.Assets_Sounds_Music_Maps_Common_BrisaBex_RaceMusic_wav.Play();
    }

	public static AudioSourceComp StartBossTheme()
    {
        return CurrentOverLayMusic = AudioManager.Assets_Sounds_Music_Bosses_BrisaBex_BossFight_wav.Play();
    }
    
    private static AudioSourceComp CurrentOverLayMusic
    {
        set
        {
            // Null ends the overlay: the main track resumes and the overlay fades out over 0.5.
            if (value == null)
            {
                if (CurrentMusic) CurrentMusic.Resume();
                if (s_CurrentOverLayMusic)
                {
                    s_CurrentOverLayMusic.Stop(0.5f);
                    s_CurrentOverLayMusic = null;
                }
            }
            else
            {
                if (s_CurrentOverLayMusic)
                {
                    // The field is cleared before Stop, so the old overlay's OnStop handler sees
                    // it is no longer current and does not resume the main track while a new
                    // overlay replaces it.
                    var currentOverLayMusic = s_CurrentOverLayMusic;
                    s_CurrentOverLayMusic = null;
                    currentOverLayMusic.Stop();
                }
                s_CurrentOverLayMusic = value;
                // When this overlay stops by itself while still current, the handler clears it and
                // resumes the main track; clearing the field first keeps the nested setter from
                // stopping it again.
                s_CurrentOverLayMusic.OnStop += obj =>
                {
                    if (s_CurrentOverLayMusic != value) return;
                    s_CurrentOverLayMusic = null;
                    CurrentOverLayMusic = null;
                };
                // The main track is paused, not stopped, so a later Resume continues it.
                if (CurrentMusic) CurrentMusic.Pause(0.5f);
            }
        }
    }

	public static AudioSourceComp StartSmorgon()
    {
		return CurrentOverLayMusic =  AudioManager.Assets_Sounds_Music_Bosses_SmorgonMagma_BrisaBex_SmorgonMagma_wav.Play();
    }

    public static void StopOverlay()
    {
        // Same as an overlay ending by itself: the main track resumes and the overlay fades out.
        CurrentOverLayMusic = null;
    }

    public static AudioSourceComp StartMagPieTheme()
    {
        return CurrentOverLayMusic = AudioManager.Assets_Sounds_Music_Maps_Bugaboo_BrisaBex_BugabooRun_wav.Play();

    }

    public static AudioSourceComp StartBugabooTheme()
    {
        return CurrentOverLayMusic = AudioManager.Assets_Resources_BundleResources_Internal_Audio_BrisaBex_Kingdom_Bugaboo_Run_wav.Play();
    }
}
