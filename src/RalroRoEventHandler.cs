/*
 * Holds a serializable event record and a static dispatcher that turns it into a direct method
 * call. Invoke reads the receiver's runtime type name and the ReceiverMethod string. It then casts
 * the receiver and calls the matching method, taking arguments by position from Parameters.
 * Type-specific methods are checked first, and for most types the call then falls through to
 * InvokeTileMapPoolBehaviourBase for methods shared through that base class. A type name or method
 * name with no case does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One wiring from a sender to a receiver method. In this code, dispatch reads only Receiver,
/// ReceiverMethod and Parameters, while SenderMethod and Sender appear only in ToString.
/// </summary>
[System.Serializable]
public class RalroRoEvent
{
    public string SenderMethod;
    public RalroRoBehaviour Sender;
    public RalroRoBehaviour Receiver;
    public string ReceiverMethod;
    /// <summary>
    /// Arguments by position. Each receiver method expects its own count and order, such as three
    /// floats for BulletTime.
    /// </summary>
    public List<RalroRoEventParam> Parameters;

    /// <summary>
    /// Builds a one-line description for logs. Null Parameters give an empty list, and a null
    /// Sender or Receiver prints as a single space. Two parameters print as (T1 = v1), (T2 = v2),
    /// with the separator added only before the second and later entries.
    /// </summary>
    public override string ToString()
    {
        string parameters = string.Empty;
        if (Parameters != null)
            for (int i = 0, count = Parameters.Count; i < count; i++)
            {
                if (i > 0)
                    parameters += ", ";
                parameters += "(" + Parameters[i].ParamType + " = " + Parameters[i].GetCurrentParam + ")";
            }

        return "SenderMethod: " + SenderMethod + " | Sender: " + (Sender == null ? " " : Sender.name) + " | Receiver: " + (Receiver == null ? " " : Receiver.name) + " | ReceiverMethod: " + ReceiverMethod + " | Parameters: " + parameters;
    }
}

public class RalroRoEventHandler
{
    /// <summary>
    /// A null event or null Receiver throws at the GetType call inside the implementation, so
    /// callers must pass a fully wired event.
    /// </summary>
    public static void Invoke(RalroRoEvent e)
    {
        InvokeImplementation(e);
    }

    private static void InvokeImplementation(RalroRoEvent e)
    {
        // Matching uses the exact runtime type name as a string, so a subclass reaches a case only
        // when its own name is listed. A renamed class or a new subclass gets no events until a
        // case is added. GetType().ToString() includes any namespace, so these names match only
        // types in the global namespace.
        switch (e.Receiver.GetType().ToString())
        {
            // Events aimed at the plain base type are ignored.
            case "RalroRoBehaviour":
                break;
            // ParticleSystemMover methods are handled only here. Unlike most types, unmatched
            // names do not go on to the shared handler.
            case "ParticleSystemMover":
                switch (e.ReceiverMethod)
                {
                    case "RalroRoReset": ((ParticleSystemMover)e.Receiver).RalroRoReset(); break;
                    case "OnEnableParticles": ((ParticleSystemMover)e.Receiver).OnEnableParticles(); break;
                    case "OnDisableParticles": ((ParticleSystemMover)e.Receiver).OnDisableParticles(); break;
                    case "OnClearParticles": ((ParticleSystemMover)e.Receiver).OnClearParticles(); break;
                    case "RalroRoOnBecameVisible": ((ParticleSystemMover)e.Receiver).RalroRoOnBecameVisible(); break;
                    case "OnFree": ((ParticleSystemMover)e.Receiver).OnFree(); break;
                }
                break;
            // Four type names share one cast to EnemyAnimation, so the other three must derive
            // from it or the cast throws InvalidCastException.
            case "EnemyAnimation":
            case "MovingEnemyAnimation":
            case "MovingJumpingEnemyAnimation":
            case "ThrowingEnemyAnimation":
                switch (e.ReceiverMethod)
                {
                    case "EnemyOnBecameVisible": ((EnemyAnimation)e.Receiver).EnemyOnBecameVisible(); break;
                    case "EnemyOnBecameInvisible": ((EnemyAnimation)e.Receiver).EnemyOnBecameInvisible(); break;
                }
                break;
            // Only OnWaterFree is dispatched for this type, and no shared handler follows.
            case "WaterFollowMovementController":
                switch (e.ReceiverMethod)
                {
                    case "OnWaterFree": ((WaterFollowMovementController)e.Receiver).OnWaterFree(); break;
                }
                break;
            // Rope2DObject handles OnBecameVisible and OnFree itself and does not fall through to
            // the shared handler.
            case "Rope2DObject":
                switch (e.ReceiverMethod)
                {
                    case "OnHideObject": ((Rope2DObject)e.Receiver).OnHideObject(); break;
                    case "OnShowObject": ((Rope2DObject)e.Receiver).OnShowObject(); break;
                    case "OnBecameVisible": ((Rope2DObject)e.Receiver).OnBecameVisible(); break;
                    case "OnFree": ((Rope2DObject)e.Receiver).OnFree(); break;
                }
                break;
            // Play and Stop read an int from the first parameter, so an event with an empty or
            // null Parameters list throws instead of doing nothing.
            case "AudioManagerPlayer":
                switch (e.ReceiverMethod)
                {
                    case "Play": ((AudioManagerPlayer)e.Receiver).Play(e.Parameters[0].IntParameter); break;
                    case "Stop": ((AudioManagerPlayer)e.Receiver).Stop(e.Parameters[0].IntParameter); break;
                }
                break;
            // From here on, each type-specific switch is followed by the shared handler. A method
            // name not matched above, such as Hit, still reaches the TileMapPoolBehaviourBase
            // methods, so these types must derive from that class for the cast to succeed.
            case "SmorgonMagma":
                switch (e.ReceiverMethod)
                {
                    case "LaughSmorgonBoss": ((SmorgonMagma)e.Receiver).LaughSmorgonBoss(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "SmorgonMagmaBackground":
                switch (e.ReceiverMethod)
                {
                    case "Laugh": ((SmorgonMagmaBackground)e.Receiver).Laugh(); break;
                    case "SpeedUp": ((SmorgonMagmaBackground)e.Receiver).SpeedUp(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "DragonBossFront":
                switch (e.ReceiverMethod)
                {
                    // CanAttack takes its flag from the first parameter's BoolParameter.
                    case "CanAttack": ((DragonBossFront)e.Receiver).CanAttack(e.Parameters[0].BoolParameter); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "FinishLine":
                switch (e.ReceiverMethod)
                {
                    case "BreakLine": ((FinishLine)e.Receiver).BreakLine(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "OpponentKnight":
                switch (e.ReceiverMethod)
                {
                    case "RunFast": ((OpponentKnight)e.Receiver).RunFast(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            // Seven type names, including MovingJumpingEnemy itself, are cast to
            // MovingJumpingEnemy for Land, Jump and Fall, so each must derive from it.
            case "FlourSack":
            case "GoblinWildboar":
            case "MermanRider":
            case "Pig":
            case "PumpkinJumping":
            case "CastleRock":
            case "MovingJumpingEnemy":
                switch (e.ReceiverMethod)
                {
                    case "Land": ((MovingJumpingEnemy)e.Receiver).Land(); break;
                    case "Jump": ((MovingJumpingEnemy)e.Receiver).Jump(); break;
                    case "Fall": ((MovingJumpingEnemy)e.Receiver).Fall(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "StartDragon":
                switch (e.ReceiverMethod)
                {
                    case "Roar": ((StartDragon)e.Receiver).Roar(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "Bugaboo":
                switch (e.ReceiverMethod)
                {
                    case "BugabooFound": ((Bugaboo)e.Receiver).BugabooFound(); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            case "FireThrowSwitch":
                switch (e.ReceiverMethod)
                {
                    // FireBallHit takes a string from the first parameter.
                    case "FireBallHit": ((FireThrowSwitch)e.Receiver).FireBallHit(e.Parameters[0].StringParameter); break;
                }
                InvokeTileMapPoolBehaviourBase(e);
                break;
            // Types with no methods of their own go straight to the shared handler. A type missing
            // from this list gets no events at all, even if it derives from
            // TileMapPoolBehaviourBase.
            case "Ground2D":
            case "Ground2DCutOut":
            case "Ground2DLayered":
            case "Ground2DTile":
            case "GroundBase":
            case "ExternalColliders":
            case "AnimationTMPBehaviour":
            case "ParticleSystemTMPBehaviour":
            case "Spawning":
            case "TileMapPoolBehaviourBase":
            case "Water":
            case "WaterBase":
            case "WaterLoop":
            case "WaterSplash":
            case "Ember":
            case "Mud":
            case "OnGroundTile2D":
            case "FadeCloud":
            case "MiddleGroundCloud":
            case "PegasusCloud":
            case "BaseBoss":
            case "Brunhilde":
            case "BrunhildeBackground":
            case "BrunhildeBasePumpkin":
            case "BrunhildeFlyingPumpkin":
            case "BrunhildeStaticPumpkin":
            case "Hugo":
            case "HugoBackground":
            case "SmorgonMagmaFront":
            case "SwampBoss":
            case "SwampBossBackground":
            case "Debris":
            case "DragonFireBall":
            case "CastleTowerFalling":
            case "DragonSignal":
            case "EnemySignal":
            case "Explosion":
            case "FireworksExplosion":
            case "FireworksRocket":
            case "HugoSignal":
            case "MageFireworks":
            case "MiniDragonBackground":
            case "OverlaySoundPlayer":
            case "PegasusStart":
            case "Signal":
            case "WaterDrops":
            case "BaseEnemy":
            case "Bush":
            case "CauldronRunning":
            case "CauldronStatic":
            case "DragonFly":
            case "Enemy_Hawk_Target":
            case "Citizen":
            case "EvilFish":
            case "Fire":
            case "FireBallInstantiate":
            case "FlyingEnemy":
            case "ForestBriar":
            case "ForestSpike":
            case "GoblinRider":
            case "GoblinTrooper":
            case "Guard":
            case "Hand":
            case "JumpOnEnemy":
            case "Mage":
            case "MagicBroom":
            case "Medusa":
            case "Merman":
            case "MeteorFlying":
            case "MeteorGround":
            case "MiniDragon":
            case "MiniDragonFireball":
            case "MiniDragonFrontal":
            case "MovingEnemy":
            case "Obstacle":
            case "Ogre":
            case "PigInDirt":
            case "Raven":
            case "RollingWoodEnd":
            case "EnemySpider":
            case "StaticMover":
            case "StaticPumpkin":
            case "UnlandableEnemy":
            case "Volcano":
            case "VolcanoGas":
            case "Witch":
            case "Wormhole":
            case "Coin":
            case "Collectible":
            case "GoldGroup":
            case "Pickup":
            case "Pickupable":
            case "PickupableItem":
            case "BarrelBomb":
            case "DragonBoneBridge":
            case "FallingStone":
            case "HangingTrap":
            case "PlatformBoat":
            case "PlatformDragonRock":
            case "PlatformLamp":
            case "PlatformObject":
            case "PlatformObjectDestroyable":
            case "PlatformObjectLarva":
            case "PlatformObjectMace":
            case "PlatformTurtle":
            case "PlatformWithBarrel":
            case "WaterLillyEvil":
            case "Door":
            case "HitSwitch":
            case "IronTrap":
            case "JumpSwitch":
            case "MetalWall":
            case "SwitchMachine":
            case "SwitchObject":
            case "SwitchObjectBoss":
            case "SwitchableObject":
            case "Torch":
            case "Trap":
            case "WindMillWind":
            case "WindWall":
            case "BossWaterSplash":
            case "BridgeGround2D":
            case "Ground2DAnchor":
            case "Ground2DEdgeMask":
            case "Ground2DMask":
            case "GroundPlatform2D":
            case "PoisonGas":
            case "Tar":
            case "Magpie":
            case "Totem":
                InvokeTileMapPoolBehaviourBase(e);
                break;
        }
    }

    /// <summary>
    /// Handles methods common to TileMapPoolBehaviourBase and its subclasses, reading arguments by
    /// position from Parameters. An unknown method name does nothing, while too few parameters
    /// throw before the method runs.
    /// </summary>
    private static void InvokeTileMapPoolBehaviourBase(RalroRoEvent e)
    {
        switch (e.ReceiverMethod)
        {
            case "OnBecameVisible": ((TileMapPoolBehaviourBase)e.Receiver).OnBecameVisible(); break;
            case "OnBecameInvisible": ((TileMapPoolBehaviourBase)e.Receiver).OnBecameInvisible(); break;
            // BulletTime needs three float parameters, at indices 0, 1 and 2 in that order.
            case "BulletTime": ((TileMapPoolBehaviourBase)e.Receiver).BulletTime(e.Parameters[0].FloatParameter, e.Parameters[1].FloatParameter, e.Parameters[2].FloatParameter); break;
            case "Hit": ((TileMapPoolBehaviourBase)e.Receiver).Hit(); break;
            // Die passes three bool parameters in list order, so a list with only two entries
            // throws before Die runs.
            case "Die": ((TileMapPoolBehaviourBase)e.Receiver).Die(e.Parameters[0].BoolParameter, e.Parameters[1].BoolParameter, e.Parameters[2].BoolParameter); break;
            case "HideObject": ((TileMapPoolBehaviourBase)e.Receiver).HideObject(); break;
            case "ShowObject": ((TileMapPoolBehaviourBase)e.Receiver).ShowObject(); break;
            case "EventElementsInstantiated": ((TileMapPoolBehaviourBase)e.Receiver).EventElementsInstantiated(); break;
            // ReAddMovementModifier and SkipMovementModifier both take an int from the first
            // parameter.
            case "ReAddMovementModifier": ((TileMapPoolBehaviourBase)e.Receiver).ReAddMovementModifier(e.Parameters[0].IntParameter); break;
            case "SkipMovementModifier": ((TileMapPoolBehaviourBase)e.Receiver).SkipMovementModifier(e.Parameters[0].IntParameter); break;
            // Repositioning takes either a Vector3 or a Transform from the first parameter,
            // depending on which method name is used.
            case "RepositionMovementModifier": ((TileMapPoolBehaviourBase)e.Receiver).RepositionMovementModifier(e.Parameters[0].Vector3Parameter); break;
            case "RepositionMovementModifierByTransform": ((TileMapPoolBehaviourBase)e.Receiver).RepositionMovementModifierByTransform(e.Parameters[0].TransformParameter); break;
            case "DisableMovementController": ((TileMapPoolBehaviourBase)e.Receiver).DisableMovementController(); break;
            case "EnableMovementController": ((TileMapPoolBehaviourBase)e.Receiver).EnableMovementController(); break;
            case "DisableCollider": ((TileMapPoolBehaviourBase)e.Receiver).DisableCollider(); break;
            case "EnableCollider": ((TileMapPoolBehaviourBase)e.Receiver).EnableCollider(); break;
            case "Trigger": ((TileMapPoolBehaviourBase)e.Receiver).Trigger(); break;
            case "DisableJump": ((TileMapPoolBehaviourBase)e.Receiver).DisableJump(); break;
            // ShowWarningFlag takes a float from the first parameter; HideWarningFlag takes none.
            case "ShowWarningFlag": ((TileMapPoolBehaviourBase)e.Receiver).ShowWarningFlag(e.Parameters[0].FloatParameter); break;
            case "HideWarningFlag": ((TileMapPoolBehaviourBase)e.Receiver).HideWarningFlag(); break;
            // The camera-mode, player-centering and player-collision calls each take one bool from
            // the first parameter.
            case "CameraZoomMode": ((TileMapPoolBehaviourBase)e.Receiver).CameraZoomMode(e.Parameters[0].BoolParameter); break;
            case "CenterPlayer": ((TileMapPoolBehaviourBase)e.Receiver).CenterPlayer(e.Parameters[0].BoolParameter); break;
            case "ActivateNextPhase": ((TileMapPoolBehaviourBase)e.Receiver).ActivateNextPhase(); break;
            case "CameraShake": ((TileMapPoolBehaviourBase)e.Receiver).CameraShake(); break;
            case "PlayerHitBoxCollision": ((TileMapPoolBehaviourBase)e.Receiver).PlayerHitBoxCollision(e.Parameters[0].BoolParameter); break;
            case "PlayerHeadCollision": ((TileMapPoolBehaviourBase)e.Receiver).PlayerHeadCollision(e.Parameters[0].BoolParameter); break;
            case "PlayerLegCollision": ((TileMapPoolBehaviourBase)e.Receiver).PlayerLegCollision(e.Parameters[0].BoolParameter); break;
        }
    }
}
