/*
 * Runs the music and sound-effect managers through the calls that gameplay makes, then checks the
 * audio source components found in the scene. Every test finds the live source for an item with
 * Playing. The assertions keep that component and watch it keep playing, mute or stop over later
 * frames. Time passes only through PlayerLoop.RunFrames, so fades and switches are checked after a
 * set number of frames. Mute state outlives a test, which is why Dispose lifts both mutes before
 * the base cleanup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SoundTests : GameTest
    {
        /// <summary>
        /// Runs after every test, so a test that ends with music or effects muted leaves no mute
        /// behind for the next test.
        /// </summary>
        public override void Dispose()
        {
            AudioManager.UnMuteMusic();
            AudioManager.UnMuteSoundEffects();
            base.Dispose();
        }

        /// <summary>
        /// Returns the first source in the scene that holds this item and is playing, or null when
        /// none does. A stopped source of the same item is skipped, so null means the item is not
        /// playing.
        /// </summary>
        static AudioSourceComp Playing(AudioItem item)
        {
            return Object.FindObjectsOfType<AudioSourceComp>().FirstOrDefault(c => c.item == item && c.isPlaying);
        }

        [Fact]
        public void MusicManagerPlaysTheLevelTrackAndSwitchesToFlightAndOverlayTracks()
        {
            AudioItem forest = AudioManager.Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_wav;
            AudioItem flight = AudioManager.Assets_Sounds_Music_Maps_Forest_BrisaBex_GoblinForest_Arrangement1_Flight_wav;
            AudioItem boss = AudioManager.Assets_Sounds_Music_Bosses_BrisaBex_BossFight_wav;

            // The forest theme is preloaded before it starts, and starting it must also start the
            // forest ambience loop checked below.
            MusicManager.Preload(FieldTypes.Forest);
            MusicManager.StartMusic(FieldTypes.Forest, 2);
            AudioSourceComp music = Playing(forest);
            Assert.NotNull(music);
            Assert.True(music.loop);
            Assert.True(AudioManager.Assets_Sounds_Music_Maps_Forest_SFX_Enviro_Forest_LP_wav.IsPlaying());

            PlayerLoop.RunFrames(30);
            MusicManager.StartFlyMusic();
            AudioSourceComp fly = Playing(flight);
            Assert.NotNull(fly);
            // The flight track must start at the level track's current playback position, not from
            // its beginning.
            Assert.Equal(music.time, fly.time);

            MusicManager.StartBossTheme();
            Assert.True(boss.IsPlaying());
            // Once the boss overlay has had 40 frames, the level source must no longer be playing.
            PlayerLoop.RunFrames(40);
            Assert.False(music.isPlaying);

            // Stopping the overlay must resume the same level source at once, while the boss theme
            // only stops after further frames have run.
            MusicManager.StopOverlay();
            Assert.True(music.isPlaying);
            PlayerLoop.RunFrames(40);
            Assert.False(boss.IsPlaying());

            MusicManager.StopFlyMusic();
            // After flight ends and 70 frames have run, only the level track may be left playing.
            PlayerLoop.RunFrames(70);
            Assert.False(flight.IsPlaying());
            Assert.True(forest.IsPlaying());
        }

        [Fact]
        public void TheSettingsSoundToggleSilencesMusicAndEffectsUntilItIsOnAgain()
        {
            // The object stays inactive until both toggles are assigned, and only then is it
            // activated. The test expects SoundToggle to start on.
            var settings = new GameObject("GeneralSettings");
            settings.SetActive(false);
            var general = settings.AddComponent<GeneralSettingsGUI>();
            general.SoundToggle = new GameObject("SoundToggle").AddComponent<Toggle>();
            general.InvertControl = new GameObject("InvertControl").AddComponent<Toggle>();
            settings.SetActive(true);
            Assert.True(general.SoundToggle.isOn);

            MusicManager.Preload(FieldTypes.Kingdom);
            MusicManager.StartMusic(FieldTypes.Kingdom, 7);
            AudioSourceComp music = Playing(AudioManager.Assets_Sounds_Music_Bosses_SmorgonMagma_BrisaBex_SmorgonMagma_wav);
            Assert.False(music.mute);

            // Switching the toggle off must reach the saved data and mute three things: the
            // running source, a race track started afterwards, and an effect played afterwards.
            general.SoundToggle.isOn = false;
            Assert.False(BrisabexData.Instance.MusicOn);
            Assert.True(music.mute);
            MusicManager.StartRace();
            Assert.True(Playing(AudioManager.Assets_Sounds_Music_Maps_Common_BrisaBex_RaceMusic_wav).mute);
            Assert.True(AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play().mute);

            // Switching the toggle back on must unmute the source that was already running and
            // also effects played from now on.
            general.SoundToggle.isOn = true;
            Assert.False(music.mute);
            Assert.False(AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play().mute);
        }

        [Fact]
        public void FireSpitSoundPlaysAtTheDragonWhenItFires()
        {
            // Gives the dragon an inactive fire ball that carries a fireball animation clip, and
            // does this before StartFire runs.
            var fireBall = new GameObject("FireBall");
            fireBall.SetActive(false);
            fireBall.AddComponent<Animation>().AddClip(new AnimationClip(), "fireball");
            var dragon = new GameObject("MiniDragon").AddComponent<MiniDragonWasteland>();
            dragon.transform.position = new Vector3(4f, 2f, 0f);
            dragon.FireBall = fireBall;
            AudioItem fireSpit = AudioManager.Assets_Sounds_SoundSFX_Enemies_EvilDragon_SFX_EvilDragon_FireSpit_wav;

            dragon.StartFire();
            AudioSourceComp sound = Playing(fireSpit);
            Assert.NotNull(sound);
            Assert.False(sound.mute);
            // The sound must follow the dragon's transform and stand at its position, (4, 2, 0).
            Assert.Equal(dragon.transform, sound.Target);
            Assert.Equal(new Vector3(4f, 2f, 0f), sound.transform.position);
        }
    }

    /// <summary>
    /// The knight's hooves sound by the ground he runs on: the run clip's step events play the
    /// ground's clips.
    /// </summary>
    public class StepSoundTests : InLevel.LevelTest
    {
        [Fact]
        public void OnWoodTheKnightsStepsPlayTheWaterClips()
        {
            // The step methods are called directly, in the way the run clip's events would call
            // them. The controller is forced grounded and the ground set to Wood. Both water step
            // clips must then play, and the scene must have logged no errors.
            InLevel.LevelScene scene = LoadKingdomLevel();
            scene.Controller.isGrounded = true;
            scene.Player.CurrentGroundType = GroundEffectType.Wood;

            PlayerAnimation.Instance.FrontHorseStep();
            PlayerAnimation.Instance.BackHorseStep();
            Assert.True(AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Front_01_wav.IsPlaying());
            Assert.True(AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Back_01_wav.IsPlaying());
            scene.AssertNoErrors();
        }
    }
}
