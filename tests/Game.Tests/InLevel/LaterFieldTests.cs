using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// The Village's, the Swamp's and the Wasteland's levels 0 to 6 (a field's levels differ only in
    /// their index) played from the shipped data as the README plays them: the knight attacks and jumps where the walk-through
    /// does, meets each of the field's elements, and finishes. Where a hazard is named, he first
    /// runs into it once, dies and starts again (he wears armour with three lives).
    /// </summary>
    public class LaterFieldTests : LevelTest
    {
        /// <summary>Where the knight attacks (LeftControl) or jumps (Space), and for how many frames.</summary>
        static (float x, KeyCode key, int frames)[] Play(FieldTypes field)
        {
            const KeyCode A = KeyCode.LeftControl, J = KeyCode.Space;
            switch (field)
            {
                case FieldTypes.Village:
                    return new[] { (30.6f, A, 20), (58.5f, A, 10), (78f, A, 10), (165.7f, A, 10), (188.5f, A, 10), (245.6f, A, 10), (277.8f, J, 30), (293f, J, 30), (324.5f, J, 30) };
                case FieldTypes.Swamp:
                    return new[] { (32.2f, A, 20), (59.5f, J, 30), (87.5f, J, 30), (117.5f, J, 30), (138.9f, J, 30), (169.4f, J, 30), (178.3f, A, 20), (220.6f, A, 20), (264.8f, J, 30), (329.4f, J, 30), (344.2f, J, 30) };
                default:
                    return new[] { (35.8f, A, 10), (58.8f, J, 30), (85.8f, J, 30), (155.8f, A, 10), (182.1f, J, 30) };
            }
        }

        /// <summary>
        /// Runs the play from where the knight is to upTo, leaving out the jump at the hazard if one
        /// is given.
        /// </summary>
        static void Run(LevelScene scene, FieldTypes field, float upTo = float.MaxValue, float skipJumpAt = -1)
        {
            foreach (var step in Play(field).Where(s => s.x > Player.Instance.transform.position.x && s.x < upTo && s.x != skipJumpAt))
            {
                scene.Until(() => Player.Instance.transform.position.x >= step.x || !Player.isAlive, 3600, "the knight did not reach " + step.x);
                if (!Player.isAlive)
                    return;
                Input.SetKey(step.key, true);
                PlayerLoop.RunFrames(step.frames);
                Input.SetKey(step.key, false);
            }
        }

        /// <summary>He runs into the hazard at x without jumping and dies there.</summary>
        static void DiesAt(LevelScene scene, FieldTypes field, float x)
        {
            Run(scene, field, x + 1, x);
            scene.Until(() => !Player.isAlive, 600, "the hazard at " + x + " did not kill the knight");
            Assert.InRange(Player.Instance.transform.position.x, x, x + 6);
        }

        [Theory]
        [InlineData(FieldTypes.Village)]
        [InlineData(FieldTypes.Swamp)]
        [InlineData(FieldTypes.Wasteland)]
        public void EachLevelLoadsItsFieldsMapWhichIsPlayedToItsEnd(FieldTypes field)
        {
            for (int level = 0; level < 7; level++)
            {
                TileMap map = global::Levels.Instance.Sections[(int)field].Levels[level].Prefab.LoadAsset<GameObject>().GetComponent<TileMap>();
                Assert.Equal((int)field, map.FieldIndex);
                Assert.Equal(level, map.LevelIndex);
            }

            UserData.SelectedField = field;
            UserData.SelectedLevel = 3;
            Shop.PurchasedItem armor = Shop.PurchasedItem.New(Shop.Store.Armors[2]);
            BrisabexData.Instance.PurchasedItems.Add(armor);
            Inventory.CurrentArmor = armor;
            LevelScene scene = LevelScene.Load();
            scene.StartRun();

            if (field == FieldTypes.Village)
            {
                // The windmill, hit, turns and sends a wind wall that blows the raven away before it
                // reaches the knight.
                Run(scene, field, 80);
                WindMillWind mill = scene.Spawned<WindMillWind>();
                scene.Until(() => mill.Wind.isPlaying, 60, "the windmill does not turn");
                WindWall wind = scene.Spawned<WindWall>();
                Raven raven = scene.Spawned<Raven>();
                scene.Until(() => !raven.isAlive && Player.isAlive, 600, "the wind did not blow the raven away");
                Assert.True(raven.transform.position.x - Player.Instance.transform.position.x > 10);
            }
            else if (field == FieldTypes.Swamp)
            {
                // The merman is beaten; the fish leaps from its pond; the pond's water, then the
                // poison gas, kill him.
                Merman merman = scene.Spawned<Merman>();
                Run(scene, field, 40);
                scene.Until(() => !merman.isAlive, 60, "the merman was not beaten");
                Assert.Equal(1, GameControl.CurrentEnemiesKilled);
                EvilFish fish = scene.Spawned<EvilFish>();
                DiesAt(scene, field, 59.5f);
                Assert.True(fish.transform.position.y > 0);
                Assert.NotNull(scene.Player.GetComponent<WaterFollowMovementController>());
                Assert.True(scene.Respawned(), "no respawn after the water");
                DiesAt(scene, field, 87.5f);
                Assert.True(scene.Respawned(), "no respawn after the gas");
            }
            else
            {
                // Fire, then tar, kill him; the falling meteor explodes and leaves embers.
                DiesAt(scene, field, 85.8f);
                Assert.True(scene.Respawned(), "no respawn after the fire");
                DiesAt(scene, field, 182.1f);
                Assert.True(scene.Respawned(), "no respawn after the tar");
                Run(scene, field, 150);
                scene.Until(() => UnityEngine.Object.FindObjectsOfType<OnGroundTile2D>().Any(g => g.name == "Wasteland_Ember"), 600, "the meteor left no embers");
            }
            Run(scene, field);
            scene.Until(() => GameControl.CurrentLevelState.Completed(MapRewardSettingEnum.Star1), 1200, "the level did not end");
            Assert.True(GameControl.CurrentLevelStat.MapSpecific[0], "the field's collectible was not found");
            // The kills before a death are lost with it: the Village counts eight (the raven's, the
            // flour sack's, the citizen's and the thrown pumpkin's with them), the Swamp (the merman
            // rider's with them) and the Wasteland two each.
            Assert.Equal(field == FieldTypes.Village ? 8 : 2, GameControl.CurrentEnemiesKilled);
            scene.AssertNoErrors();
        }
    }
}
