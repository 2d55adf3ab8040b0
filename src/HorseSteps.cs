/*
 * Plays hoof-step sounds for a mounted enemy, choosing the clip set by the surface it last
 * touched. At awake, if sound is enabled on the run entry of the required MovingEnemyAnimation, it
 * subscribes to that animation's Controller2D leg-hit event. That event keeps CurrentGroundType
 * updated from the tile-map object under the legs. FrontHorseStep and BackHorseStep play a clip
 * variant for that ground type plus an armor clip at this transform. The front call picks the
 * variant index, and the next back call reuses it.
 */
using System;
using RalroRo;
using UnityEngine;

[RequireComponent(typeof(MovingEnemyAnimation))]
public class HorseSteps : RalroRoBehaviour
{
    public GroundEffectType CurrentGroundType;

    private float lastStep;
    private int LastHorseStepIndex;
    private Controller2D attachedController2D;

    public override void RalroRoAwake()
    {
        // Ground tracking is wired only when step sound is enabled and a controller exists.
        // Otherwise CurrentGroundType keeps its serialized value, and the step methods still play
        // using it.
        base.RalroRoAwake();
        if (GetComponent<MovingEnemyAnimation>().RunEntry.SoundEntry.Enabled)
        {
            if ((attachedController2D = GetComponent<MovingEnemyAnimation>().attachedController2D))
            {
                // Removing before adding keeps exactly one subscription, even if awake runs again
                // on the same object.
                attachedController2D.OnLegHitBox -= OnLegHitBox;
                attachedController2D.OnLegHitBox += OnLegHitBox;
            }
        }
    }

    /// <summary>
    /// A collision with an object that has no TileMapPoolBehaviourBase in its parents leaves the
    /// previous ground type in place.
    /// </summary>
    void OnLegHitBox(Collision2D col)
    {
        TileMapPoolBehaviourBase tmpb = col.gameObject.GetComponentInParent<TileMapPoolBehaviourBase>();
        if (tmpb)
        {
            CurrentGroundType = tmpb.GroundType;
        }
    }

    public void FrontHorseStep()
    {
        // Steps are silent while airborne. With no controller the check is skipped and the step
        // plays.
        if (attachedController2D && !attachedController2D.isGrounded)
            return;
        // The integer overload of Range excludes the maximum, so the variant is 0 to 3. It is
        // stored so BackHorseStep plays the matching variant.
        LastHorseStepIndex = UnityEngine.Random.Range(0, 4);
        AudioSourceComp audioSrc;
        // Any ground type without its own case falls to the mud clips.
        switch (CurrentGroundType)
        {
            case GroundEffectType.Grass:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Grass_SFX_HorseSteps_Grass_Front_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);

                break;
            case GroundEffectType.Wood:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Front_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            case GroundEffectType.Stone:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Stone_SFX_HorseSteps_Stone_Front_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            case GroundEffectType.Swamp:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Front_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            default:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Mud_SFX_HorseSteps_Mud_Front_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
        }

        // Every case assigns audioSrc, so the source is set here on all paths. The front step gets
        // panLevel 1 and pitch 0.8.
        audioSrc.panLevel = 1f;
        audioSrc.pitch = 0.8f;
    }

    public void BackHorseStep()
    {
        // The back step reuses the last front variant instead of choosing one, so before any front
        // step it plays variant 0.
        if (attachedController2D && !attachedController2D.isGrounded)
            return;

        AudioSourceComp audioSrc;
        switch (CurrentGroundType)
        {
            case GroundEffectType.Grass:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Grass_SFX_HorseSteps_Grass_Back_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            case GroundEffectType.Wood:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Back_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            case GroundEffectType.Stone:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Stone_SFX_HorseSteps_Stone_Back_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            case GroundEffectType.Swamp:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Water_SFX_HorseSteps_Water_Back_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
            default:
                audioSrc = AudioManager.Assets_Sounds_SoundSFX_HorseSteps_Mud_SFX_HorseSteps_Mud_Back_01_wav.PlayAt(LastHorseStepIndex, cachedTransform);
                AudioManager.Assets_Sounds_SoundSFX_Boss_Smorgon_SFX_Armor_Smorgan_01_wav.Play(cachedTransform);
                break;
        }

        audioSrc.panLevel = 1f;
    }
}
