using UnityEngine;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// The knight in the Kingdom's second level: he runs, jumps and lands, charges, rides Pegasus and
    /// goes ghost; a hazard kills him, he loses a life and comes back, and without lives the defeat
    /// screen shows.
    /// </summary>
    public class KnightTests : LevelTest
    {
        internal static LevelScene Run(int armor = 0)
        {
            LevelScene scene = LoadKingdomLevel(armor);
            scene.StartRun();
            return scene;
        }

        [Fact]
        public void TheKnightRunsJumpsAndChargesOnHisStamina()
        {
            LevelScene scene = Run();
            PlayerLoop.RunFrames(10);
            Assert.True(scene.Player.PlayerRigidbody.velocity.x > 0, "the knight does not run");
            float runSpeed = scene.Player.PlayerRigidbody.velocity.x;

            // He stands on the ground; the jump button sends him up, and he lands where he left it.
            Assert.True(scene.Controller.isGrounded);
            float ground = scene.Player.transform.position.y;
            ControllGUI.Instance.OnJumpButtonDown();
            PlayerLoop.RunFrames(2);
            Assert.True(scene.Player.PlayerRigidbody.velocity.y > 0, "the knight does not jump");
            scene.Until(() => !scene.Controller.isGrounded, 10, "the knight does not leave the ground");
            ControllGUI.Instance.OnJumpButtonUp();
            scene.Until(() => scene.Controller.isGrounded, 60, "the knight does not land");
            Assert.Equal(ground, scene.Player.transform.position.y, 1);

            // Holding attack on the ground charges: faster, with the stamina bar draining.
            ControllGUI.Instance.OnAttackButtonDown();
            PlayerLoop.RunFrames(30);
            Assert.True(scene.Player.attackController.Attacking);
            Assert.True(scene.Player.PlayerRigidbody.velocity.x > runSpeed, "the charge is not faster");
            StaminaIndicator stamina = scene.Player.StaminaIndicator;
            Assert.True(stamina.gameObject.activeSelf);
            float drained = stamina.Percentage;
            Assert.True(drained < 1f);

            // Released, the charge slows down to the run and ends; the bar fills again, then hides.
            ControllGUI.Instance.OnAttackButtonUp();
            scene.Until(() => !scene.Player.attackController.Attacking, 600, "the charge does not end");
            PlayerLoop.RunFrames(30);
            Assert.True(stamina.Percentage > drained, "the stamina does not refill: " + stamina.Percentage + " attacking " + scene.Player.attackController.Attacking + " grounded " + scene.Controller.isGrounded + " alive " + Player.isAlive);
            scene.Until(() => !stamina.gameObject.activeSelf, 1200, "the stamina bar does not hide");
            scene.AssertNoErrors();
        }

        [Fact]
        public void PlacedOnTheMapHeStandsOnTheGroundBelowThroughHisOwnBody()
        {
            LevelScene scene = LoadKingdomLevel();
            // The ray from above leaves his own layer out of its mask, so it passes through his
            // body to the ground.
            Player.SetPosition(scene.Player.transform.position + new Vector3(0f, 2f, 0f), true);
            Assert.Equal(-0.5f, scene.Player.transform.position.y, 3);
            scene.AssertNoErrors();
        }

        [Fact]
        public void HeCollectsTheCoinInHisWayAndNotTheOneAboveHim()
        {
            LevelScene scene = Run();
            float x = scene.Player.transform.position.x + 6;
            Coin inHisWay = scene.Place<Coin>("Terrain_Elements/Coin", ElemType.Coin, 6, e => e.WorldPosition = new Vector3(x, 1.5f, 0f));
            Coin above = scene.Place<Coin>("Terrain_Elements/Coin", ElemType.Coin, 6, e => e.WorldPosition = new Vector3(x, 5f, 0f));
            scene.Until(() => !inHisWay.gameObject.activeSelf, 120, "the coin in his way is not collected");
            scene.Until(() => scene.Player.transform.position.x > x + 2, 60, "the knight does not run on");
            Assert.True(above.gameObject.activeSelf, "the coin above him is collected");
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheKnightRidesPegasusAndGoesGhost()
        {
            LevelScene scene = Run();
            GameObject wings = PlayerAnimation.Instance.WingAnimation.gameObject;

            Player.SwitchPegasus();
            Assert.True(Player.IsPegasus);
            Assert.True(wings.activeSelf);

            // Back on the ground the wings fold and go once their clip is over.
            Player.SwitchPegasus();
            Assert.False(Player.IsPegasus);
            scene.Until(() => !wings.activeSelf, 120, "the wings stay");

            // The ghost pickup's skill: the knight goes through things on the ghost layer.
            Equipment.OnSkillActivation(new SkillProperty { Activation = SkillProperty.ActivationEnum.OnActivation, Action = "TurnsToGhost" });
            Assert.Equal(17, scene.Player.gameObject.layer);
            Assert.Same(scene.Player.Ghostmaterial, scene.Player.PlayerMesh.sharedMaterial);
            Equipment.OnSkillDeactivation(new SkillProperty { Activation = SkillProperty.ActivationEnum.OnActivation, Action = "TurnsToGhost" });
            Assert.Equal(8, scene.Player.gameObject.layer);
            scene.AssertNoErrors();
        }

        [Fact]
        public void AHazardKillsTheKnightHeLosesALifeAndComesBack()
        {
            LevelScene scene = Run(armor: 1);
            Assert.Equal(2, Equipment.LifeSlots);
            int lives = Player.CurrentLives;
            Obstacle boulder = scene.Spawned<Obstacle>();

            // The boulder's trigger touches the knight.
            boulder.SendMessage("OnTriggerEnter2D");
            Assert.False(Player.isAlive);
            // The level's log names what killed him.
            Assert.Equal(boulder.name, TileMapLogger.Instance.CurrentGamePlay.Deaths[TileMapLogger.Instance.CurrentGamePlay.Deaths.Count - 1].Name);
            Assert.Equal(lives - 1, Player.CurrentLives);
            Assert.Equal(1, GameControl.CurrentLevelStat.LifeLoss);

            // After the death sequence he is put back on the map and runs again.
            scene.Until(() => Player.isAlive, 600, "the knight does not come back");
            Assert.True(scene.StartAgain(), "the run does not go on");
            Assert.False(DefeatGUI.Visible);
            scene.AssertNoErrors();
        }

        [Fact]
        public void ADeadKnightMovesNoFurther()
        {
            LevelScene scene = Run(armor: 1);
            PlayerLoop.RunFrames(30);
            scene.Spawned<Obstacle>().SendMessage("OnTriggerEnter2D");
            Vector3 where = scene.Player.transform.position;

            // His body, made kinematic by his death, stays where he died until he comes back.
            PlayerLoop.RunFrames(120);
            Assert.False(Player.isAlive);
            Assert.Equal(where, scene.Player.transform.position);
        }

        [Fact]
        public void TheCameraShakesWhereItFollowsHim()
        {
            LevelScene scene = Run();
            PlayerLoop.RunFrames(30);
            Transform camera = Camera.main.transform;
            MainCamera.Shake(1f, 0.2f, 0.5f, 0.1f);

            // The camera's holder shakes; the view is where the camera follows the knight to (the
            // middle of its corners), moved by the holder's offset.
            bool shaken = false;
            for (int i = 0; i < 30; i++)
            {
                PlayerLoop.RunFrames(1);
                float follows = (MainCamera.CameraLeftCorner.x + MainCamera.CameraRightCorner.x) / 2f;
                Assert.Equal(follows + camera.parent.position.x, camera.position.x, 3);
                shaken |= Mathf.Abs(camera.parent.position.y) > 0.05f;
            }
            Assert.True(shaken, "the camera's holder does not shake");
            scene.AssertNoErrors();
        }

        [Fact]
        public void WithNoLivesLeftTheDefeatScreenShowsItsContinueAndItsRestart()
        {
            // The first armor gives one life.
            LevelScene scene = Run();
            Assert.Equal(1, Player.CurrentLives);
            scene.Spawned<Obstacle>().SendMessage("OnTriggerEnter2D");

            scene.Until(() => DefeatGUI.Visible, 600, "the defeat screen does not show");
            Assert.False(Player.isAlive);
            // Pausing is refused over it.
            IngameGUI.Instance.OnPauseButton();
            Assert.False(PauseGUI.Initialized && PauseGUI.Instance.Visible);

            // Continue: the lives are refilled and the knight comes back.
            DefeatGUI.Instance.ContinueButton.onClick.Invoke();
            scene.Until(() => Player.isAlive, 600, "continue does not bring the knight back");
            Assert.False(DefeatGUI.Visible);
            Assert.Equal(Equipment.LifeSlots, Player.CurrentLives);
            Assert.Equal(1, GameControl.CurrentLevelStat.ContinueUsed);

            // Dead again: restart plays the level again.
            Assert.True(scene.StartAgain(), "the run does not go on\n" + string.Join("\n", scene.Errors));
            Player.CurrentLives = 1;
            scene.Spawned<Obstacle>().SendMessage("OnTriggerEnter2D");
            scene.Until(() => DefeatGUI.Visible, 600, "the defeat screen does not show again");
            scene.AssertNoErrors();
            DefeatGUI.Instance.RestartButton.onClick.Invoke();
            scene.Until(() => !DefeatGUI.Visible, 120, "the defeat screen stays");
            // The level is loaded again (through the loading screen, which is not part of this scene).
            scene.Until(() => GameManager.NextScene == "Level1", 120, "the level is not loaded again");
        }
    }
}
