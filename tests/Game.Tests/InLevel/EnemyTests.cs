using UnityEngine;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// An enemy hurts the knight on contact and dies when he lands on it or hits it with his glove;
    /// a trap, tar and poison gas kill him; a switch opens the next phase. Without a physics engine
    /// the knight's controller finds no ground under a foot contact, so his landing on an enemy is
    /// sent as his controller sends it on, to the enemy's player-collider side.
    /// </summary>
    public class EnemyTests : LevelTest
    {
        static GoblinTrooper PlaceGoblin(LevelScene scene, float ahead = 4)
        {
            return scene.Place<GoblinTrooper>("Enemies/Enemy_Goblin", ElemType.Enemy, ahead);
        }

        [Fact]
        public void AnEnemyKillsTheKnightOnContact()
        {
            LevelScene scene = KnightTests.Run(armor: 1);
            GoblinTrooper goblin = PlaceGoblin(scene);
            Assert.True(goblin.isAlive);
            // It walks toward the knight once in view.
            Assert.True(goblin.MovementController.enabled);

            // The goblin runs into the knight's body.
            scene.Touch(goblin.GetComponent<Collider2D>(), Vector2.right);
            Assert.False(Player.isAlive);
            Assert.True(goblin.isAlive);
            Assert.True(goblin.AnimationController.AttackEntry.cachedAnimation.IsPlaying("attack"));
            scene.AssertNoErrors();
        }

        [Fact]
        public void AnEnemyDiesWhenTheKnightLandsOnItAndWhenHisGloveHitsIt()
        {
            LevelScene scene = KnightTests.Run();
            int coins = GameControl.CurrentLevelStat.Coins;
            int kills = GameControl.CurrentEnemiesKilled;

            // Landing on it: it dies, the knight bounces off and gets its coins.
            GoblinTrooper goblin = PlaceGoblin(scene);
            ((IPlayerCollider)goblin).PlayerLegCollision(true);
            Assert.False(goblin.isAlive);
            Assert.True(Player.isAlive);
            Assert.True(scene.Controller.JumpVelocity > 0);
            Assert.Equal(coins + 2, GameControl.CurrentLevelStat.Coins);
            Assert.Equal(kills + 1, GameControl.CurrentEnemiesKilled);
            Assert.True(Achievements.Contains("first_kill"));
            // Dead, it no longer hurts him.
            scene.Touch(goblin.GetComponent<Collider2D>(), Vector2.right);
            Assert.True(Player.isAlive);

            // The glove's hit, during a charge.
            GoblinTrooper other = PlaceGoblin(scene, 6);
            ControllGUI.Instance.OnAttackButtonDown();
            PlayerLoop.RunFrames(2);
            scene.Glove.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
            ControllGUI.Instance.OnAttackButtonUp();
            Assert.False(other.isAlive);
            Assert.Equal(kills + 2, GameControl.CurrentEnemiesKilled);
            Assert.True(other.AnimationController.DestroyEntry.cachedAnimation.IsPlaying("die"));
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheSecondLevelsMagpieStealsTheCoinsAheadAndHisChargeTakesThemBack()
        {
            // The camera follows the knight (and so shows what comes) at the game's time scale.
            LevelScene scene = KnightTests.Run();
            System.Func<float> x = () => Player.Instance.transform.position.x;
            foreach (float at in new[] { 36.5f, 59.3f })
            {
                scene.Until(() => x() > at, 1200, "the knight did not reach " + at);
                Hold(KeyCode.Space, 30);
            }
            Magpie magpie = scene.Spawned<Magpie>();
            // It flies ahead of the knight and takes the coins at 100 and 103 before him.
            scene.Until(() => x() > 95f, 600, "the knight did not reach the coins at 100");
            int coins = GameControl.CurrentLevelStat.Coins;
            scene.Until(() => x() > 106f, 600, "the knight did not pass the coins at 103");
            Assert.Equal(coins, GameControl.CurrentLevelStat.Coins);
            // Then it comes back within his reach: his charge beats it, and what it took drops.
            scene.Until(() => x() > 134.5f, 600, "the knight did not reach the magpie");
            coins = GameControl.CurrentLevelStat.Coins;
            int kills = GameControl.CurrentEnemiesKilled;
            Input.SetKey(KeyCode.LeftControl, true);
            PlayerLoop.RunFrames(45);
            Input.SetKey(KeyCode.LeftControl, false);
            Assert.False(magpie.isAlive, "the charge did not beat the magpie");
            Assert.Equal(kills + 1, GameControl.CurrentEnemiesKilled);
            Assert.True(magpie.Coin > 0 && GameControl.CurrentLevelStat.Coins >= coins + magpie.Coin, "the magpie's coins did not drop");
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheKingdomsFourthLevelsSwitchLightsItsTorchAndTheStoneAndTheRockFallOntoThePath()
        {
            LevelScene scene = Play(FieldTypes.Kingdom, 3);
            System.Func<float> x = () => Player.Instance.transform.position.x;
            scene.Until(() => x() > 47f, 1200, "the knight did not reach the goblins");
            Hold(KeyCode.LeftControl, 45);

            // The torch the switch is linked to is dark until a charge hits the switch.
            Torch torch = scene.Spawned<Torch>();
            Assert.False(torch.lightObject.enabled);
            scene.Until(() => x() > 91f, 600, "the knight did not reach the switch");
            Hold(KeyCode.LeftControl, 20);
            Assert.True(torch.lightObject.enabled, "the switch did not light the torch");
            Assert.True(torch.ParticleSystems[0].activeSelf);

            // The stone and the rock fall onto the path ahead; he jumps each.
            FallingStone stone = scene.Spawned<FallingStone>();
            CastleRock rock = scene.Spawned<CastleRock>();
            scene.Until(() => x() > 124.2f, 600, "the knight did not reach the stone");
            Assert.InRange(stone.transform.position.y, -0.1f, 0.1f);
            Hold(KeyCode.Space, 30);
            scene.Until(() => x() > 154.4f, 600, "the knight did not reach the rock");
            Assert.InRange(rock.transform.position.y, -0.1f, 0.1f);
            Hold(KeyCode.Space, 30);
            // Over the machine's bridge, he jumps the hanging barrel and lands on the hanging plank.
            scene.Until(() => x() > 220.4f, 900, "the knight did not reach the hanging barrel");
            Hold(KeyCode.Space, 30);
            scene.Until(() => x() > 242.2f, 600, "the knight did not reach the hanging plank");
            Hold(KeyCode.Space, 30);
            scene.Until(() => GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Star1), 1200, "the level did not end");
            Assert.Equal(0, GameControl.CurrentLevelStat.LifeLoss);
            scene.AssertNoErrors();
        }

        [Fact]
        public void ATrapTarAndPoisonGasKill()
        {
            LevelScene scene = KnightTests.Run(armor: 2);
            Assert.Equal(3, Player.CurrentLives);

            Trap trap = scene.Place<Trap>("Enemies/Trap_Spikes", ElemType.Trap, 3);
            trap.SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            Assert.False(Player.isAlive);
            Assert.True(scene.Respawned(), "no respawn after the trap");

            var tar = new GameObject("Tar").AddComponent<Tar>();
            tar.SendMessage("OnCollisionEnter2D", new Collision2D(scene.KnightCollider, Vector2.zero, new ContactPoint2D(scene.Player.transform.position, Vector2.up)));
            Assert.False(Player.isAlive);
            Assert.True(scene.Respawned(), "no respawn after the tar");

            var gas = new GameObject("PoisonGas").AddComponent<PoisonGas>();
            gas.SendMessage("OnTriggerEnter2D");
            Assert.False(Player.isAlive);
            Assert.Equal(0, Player.CurrentLives);
            scene.AssertNoErrors();
        }

        [Fact]
        public void ARopeIsCutAndWhatHangsFromItFalls()
        {
            LevelScene scene = KnightTests.Run();
            int coins = GameControl.CurrentLevelStat.Coins;
            // A platform hanging from a rope fixed 5 units above it.
            PlatformObject platform = scene.Place<PlatformObject>("Enemies/Platform_Hanging", ElemType.Trap, 4,
                e => e.Ropes = new System.Collections.Generic.List<SerializedRope> { new SerializedRope { Root = new Vector3(0, 5, 0) } });
            Rope2DObject hanging = platform.GetComponent<Rope2DObject>();
            Assert.NotNull(hanging.Rope);
            Rope2DPiece[] pieces = Object.FindObjectsOfType<Rope2DPiece>();
            Assert.Equal(hanging.Rope.Width, pieces.Length);
            Assert.True(hanging.HingeJoint.enabled);

            // The glove goes through a piece of the rope: it is cut, the platform is let go and
            // breaks, with its coins.
            pieces[pieces.Length / 2].SendMessage("OnTriggerEnter2D");
            Assert.False(hanging.HingeJoint.enabled);
            Assert.False(hanging.DistanceJoint.enabled);
            Assert.Equal(TileMapPoolBehaviourBase.PenetrableLayer, platform.gameObject.layer);
            Assert.Equal(coins + 3, GameControl.CurrentLevelStat.Coins);

            // Hiding and showing the platform hides and shows its rope with it.
            platform.HideObject();
            Assert.False(hanging.Rope.gameObject.activeSelf);
            platform.ShowObject();
            Assert.True(hanging.Rope.gameObject.activeSelf);
            scene.AssertNoErrors();
        }

        [Fact]
        public void ATurtleThatASwitchMovesStaysInPlaceInViewUntilTheSwitchSetsItMoving()
        {
            LevelScene scene = KnightTests.Run();
            // Linked to a switch (its event's receiver), under the ground ahead; the switch sends it
            // 3 units up.
            PlatformTurtle turtle = scene.Place<PlatformTurtle>("Enemies/Platform_Turtle", ElemType.Terrain, 20, e =>
            {
                e.IsLinked = true;
                e.WorldPosition += new Vector3(0, -5, 0);
                e.SpecialMovement = SpecialMovementEnum.Reposition;
                e.RepositionTarget = new Vector3(0, 3, 0);
                e.RepositionDuration = 0.5f;
            });
            float y = turtle.transform.position.y;
            PlayerLoop.RunFrames(60);
            Assert.Equal(y, turtle.transform.position.y);

            RalroRoEventHandler.Invoke(new RalroRoEvent { Receiver = turtle, ReceiverMethod = "EnableMovementController" });
            PlayerLoop.RunFrames(60);
            Assert.Equal(y + 3, turtle.transform.position.y, 2);
            scene.AssertNoErrors();
        }

        [Fact]
        public void ASwitchHitOrHitByAFireballOpensTheNextPhase()
        {
            LevelScene scene = KnightTests.Run();
            int nextPhases = 0;
            GameControl.CurrentMap.Activator.OnNextPhase += i => nextPhases++;

            var switchObject = new GameObject("Switch", typeof(SkinnedMeshRenderer), typeof(BoxCollider2D)).AddComponent<SwitchObject>();
            switchObject.MeshRenderer = switchObject.GetComponent<SkinnedMeshRenderer>();
            switchObject.GreenTarget = new Mesh();
            switchObject.transform.position = scene.Player.transform.position + new Vector3(2, 0, 0);
            switchObject.RalroRoReset(new TileMapElement { Name = "Switch", ActivatesNextPhase = true });
            scene.Glove.SendMessage("OnTriggerEnter2D", switchObject.GetComponent<Collider2D>());
            Assert.Equal(1, nextPhases);
            Assert.Same(switchObject.GreenTarget, switchObject.MeshRenderer.sharedMesh);

            // The fire-thrown switch takes the fireball's event, once.
            var fireSwitch = new GameObject("FireSwitch", typeof(SkinnedMeshRenderer), typeof(Animation)).AddComponent<FireThrowSwitch>();
            fireSwitch.MeshRenderer = fireSwitch.GetComponent<SkinnedMeshRenderer>();
            fireSwitch.AnimationController = fireSwitch.GetComponent<Animation>();
            fireSwitch.AnimationController.AddClip(global::Host.LevelScene.Clip(1), "burn");
            fireSwitch.RalroRoReset(new TileMapElement { Name = "FireSwitch", ActivatesNextPhase = true });
            RalroRoEventHandler.Invoke(new RalroRoEvent
            {
                Receiver = fireSwitch,
                ReceiverMethod = "FireBallHit",
                Parameters = new System.Collections.Generic.List<RalroRoEventParam> { new RalroRoEventParam { StringParameter = "burn" } }
            });
            Assert.Equal(2, nextPhases);
            Assert.True(fireSwitch.AnimationController.IsPlaying("burn"));
            fireSwitch.FireBallHit("burn");
            Assert.Equal(2, nextPhases);
            scene.AssertNoErrors();
        }
    }
}
