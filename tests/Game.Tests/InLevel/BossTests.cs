using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// The boss levels (each field's level 7) as the shipped maps hold them, from a save with the
    /// field's levels 0 to 6 done: the boss's intro with its title and slow motion, what hurts it,
    /// its end with the result screen, and the knight beaten.
    /// </summary>
    public class BossTests : LevelTest
    {
        static LevelScene Start(FieldTypes field)
        {
            for (int level = 0; level < 7; level++)
                TileMapStates.GetTileMapState(field, level).AddStat(new TileMapStat());
            // Their cutscenes seen, as they played after those levels.
            foreach (CutScene cutscene in Cutscenes.Instance.Scenes)
                BrisabexData.Instance.SeenCutScenes.Add(cutscene.Name.Key);
            return Play(field, 7);
        }

        /// <summary>A long jump taken a little before x, as one over a trap or a gap's middle is taken.</summary>
        static void JumpAt(LevelScene scene, float x)
        {
            scene.Until(() => scene.Player.transform.position.x > x - 3.5f, 3600, "the knight does not reach " + x);
            Hold(KeyCode.Space, 30);
        }

        static void Intro(LevelScene scene, string title)
        {
            scene.Until(() => BossTitle.Initialized && BossTitle.Instance.Title.text == new LanguageKey(title).Value, 1200, "the boss's title does not show");
            Assert.True(Time.timeScale < 1f, "no slow motion with the intro");
        }

        [Fact]
        public void SmorgonRidesIntoTheTrapsTheKnightJumpsAndLeavesAtHisLastLifeThenTheResultScreenGoesToTheShop()
        {
            LevelScene scene = Start(FieldTypes.Kingdom);
            // His background self, sped up at the boss signal, rides away out of the level.
            SmorgonMagmaBackground background = scene.Spawned<SmorgonMagmaBackground>();
            Intro(scene, "boss_smorgon_title");
            Assert.Equal(4, BaseBoss.Lives);
            scene.Until(() => !background.gameObject.activeSelf, 600, "Smorgon's background self stays");

            // Ahead of the knight he rides into each trap first: a life each.
            foreach (int trap in new[] { 120, 220, 320 })
            {
                int lives = BaseBoss.Lives;
                JumpAt(scene, trap);
                scene.Until(() => BaseBoss.Lives == lives - 1 || !Player.isAlive, 600, "Smorgon is not hurt");
                Assert.True(Player.isAlive);
            }
            // His front self rides at the knight: the charge beats it, and his last life with it.
            scene.Until(() => scene.Player.transform.position.x > 395f, 1200, "the knight does not reach Smorgon's front self");
            Hold(KeyCode.LeftControl, 30);
            Assert.True(Player.isAlive);
            Assert.Equal(0, BaseBoss.Lives);
            SmorgonMagma smorgon = UnityEngine.Object.FindObjectOfType<SmorgonMagma>();
            scene.Until(() => !smorgon.gameObject.activeSelf, 1200, "Smorgon does not ride off at his last life");

            // The mage ends the level: the boss result screen, the level done.
            scene.Until(() => BossResultGUI.Initialized && BossResultGUI.Instance.gameObject.activeSelf, 1800, "no boss result screen");
            Assert.False(ResultGUI.Initialized && ResultGUI.Instance.gameObject.activeSelf);
            Assert.True(TileMapStates.GetTileMapState(FieldTypes.Kingdom, 7).IsCompleted);
            scene.Until(() => { BossResultGUI.Instance.OnShopButton(); return GameManager.NextScene == "MarketMenu"; }, 600, "the shop button does not go to the shop");
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheKnightWhoRunsIntoSmorgonsTrapIsBeaten()
        {
            LevelScene scene = Start(FieldTypes.Kingdom);
            scene.Until(() => DefeatGUI.Visible, 3600, "the defeat screen does not show");
            Assert.Equal(3, BaseBoss.Lives);
            scene.AssertNoErrors();
        }

        [Fact]
        public void HugoChasesTheKnightAndLosesALifeInTheWoodTrapHeJumps()
        {
            LevelScene scene = Start(FieldTypes.Forest);
            Intro(scene, "boss_hugo_title");
            Hugo hugo = UnityEngine.Object.FindObjectOfType<Hugo>();
            scene.Until(() => hugo.GetComponent<Rigidbody2D>().velocity.x > 0, 600, "Hugo does not chase the knight");

            // His attack cycle, then his running phase with the armed wood trap behind the knight.
            JumpAt(scene, 350);
            scene.Until(() => BaseBoss.Lives == 2, 300, "Hugo does not lose a life in the trap");
            Assert.True(Player.isAlive);
            Assert.True(hugo.transform.position.x < scene.Player.transform.position.x);
            Assert.Equal(2 / 3f, BossHealthBar.Instance.RedLine.fillAmount, 3);
            scene.AssertNoErrors();
        }

        [Fact]
        public void BrunhildeThrowsHerPumpkinsThenComesDownWhereTheKnightsChargeHurtsHerAndHerMageEndsTheLevel()
        {
            LevelScene scene = Start(FieldTypes.Village);
            Intro(scene, "boss_brunhilde_title");
            Brunhilde brunhilde = UnityEngine.Object.FindObjectOfType<Brunhilde>();
            scene.Until(() => UnityEngine.Object.FindObjectOfType<BrunhildeStaticPumpkin>() != null, 900, "no pumpkin is thrown");

            // Open to a hit, her flag pulses: the knight's charge reaches her, a life each time.
            for (int lives = 2; lives >= 0; lives--)
            {
                scene.Until(() => brunhilde.WarningFlag.color.a == 0f, 120, "her flag does not fade");
                scene.Until(() => brunhilde.WarningFlag.color.a > 0f, 1800, "she does not come down");
                Hold(KeyCode.LeftControl, 60);
                scene.Until(() => BaseBoss.Lives == lives, 120, "the charge does not hurt her");
            }

            // The mage she leaves ends the level, though the knight rides on past it.
            scene.Until(() => BossResultGUI.Initialized && BossResultGUI.Instance.gameObject.activeSelf, 1200, "no boss result screen");
            scene.AssertNoErrors();
        }

        [Fact]
        public void BrunhildeThrowsNoMoreOnceHerPumpkinHasBeatenTheKnight()
        {
            LevelScene scene = Start(FieldTypes.Village);
            Intro(scene, "boss_brunhilde_title");
            scene.Until(() => UnityEngine.Object.FindObjectOfType<BrunhildeStaticPumpkin>() != null, 900, "no pumpkin is thrown");
            UnityEngine.Object.FindObjectOfType<BrunhildeStaticPumpkin>().KillThePlayer();

            // She flies away: her wave's next throws, a second apart, do not come.
            var thrown = new HashSet<BrunhildeBasePumpkin>(UnityEngine.Object.FindObjectsOfType<BrunhildeBasePumpkin>());
            for (int frame = 0; frame < 150; frame++)
            {
                PlayerLoop.RunFrame();
                BrunhildeBasePumpkin[] pumpkins = UnityEngine.Object.FindObjectsOfType<BrunhildeBasePumpkin>();
                Assert.True(thrown.IsSupersetOf(pumpkins), "she throws on after the knight is beaten");
                thrown = new HashSet<BrunhildeBasePumpkin>(pumpkins);
            }
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheDragonSpitsHisFireballAndComesDownWhereTheKnightsChargeReachesHisHead()
        {
            LevelScene scene = Start(FieldTypes.Wasteland);
            // The bone bridge falls once it is seen; the knight jumps its gap.
            JumpAt(scene, 100);
            Intro(scene, "boss_dragon_title");
            DragonBossFront dragon = UnityEngine.Object.FindObjectOfType<DragonBossFront>();
            scene.Until(() => UnityEngine.Object.FindObjectOfType<DragonFireBall>() != null, 900, "the Dragon does not spit his fireball");
            scene.Until(() => dragon.WarningFlag.color.a > 0f && dragon.transform.position.y < 3.5f, 600, "the Dragon does not come down");
            Hold(KeyCode.LeftControl, 30);
            scene.Until(() => BaseBoss.Lives == 2, 120, "the charge does not reach his head");
            Assert.True(Player.isAlive);
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheKnightsLanceOnTheSwitchArmsTheTrapTheRivalCrashesIntoAndTheRaceIsWon()
        {
            LevelScene scene = Start(FieldTypes.Swamp);
            Intro(scene, "boss_race_title");
            OpponentKnight rival = UnityEngine.Object.FindObjectOfType<OpponentKnight>();
            JumpAt(scene, 153);
            JumpAt(scene, 263);

            // The lance on the switch arms the trap ahead of the rival.
            scene.Until(() => scene.Player.transform.position.x > 318, 600, "the knight does not reach the switch");
            Hold(KeyCode.LeftControl, 1);
            scene.Until(() => GameControl.CurrentLevelStat.FriendlyBeaten, 300, "the rival does not crash");
            JumpAt(scene, 350);
            scene.Until(() => BossResultGUI.Initialized && BossResultGUI.Instance.gameObject.activeSelf, 1800, "no boss result screen");
            Assert.True(rival.transform.position.x < 400, "the rival crossed the finish line");
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheRivalRidingAcrossTheFinishLineFirstWinsTheRace()
        {
            LevelScene scene = Start(FieldTypes.Swamp);
            OpponentKnight rival = null;
            scene.Until(() => (rival = UnityEngine.Object.FindObjectOfType<OpponentKnight>()) != null, 600, "no rival");
            JumpAt(scene, 153);
            JumpAt(scene, 263);
            scene.Until(() => rival.transform.position.x > 400, 1200, "the rival does not reach the finish line");
            Assert.True(scene.Player.transform.position.x < 400);
            Assert.False(GameControl.CurrentLevelStat.FriendlyBeaten);
            scene.AssertNoErrors();
        }
    }
}
