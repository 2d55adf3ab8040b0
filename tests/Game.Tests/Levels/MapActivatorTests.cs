using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Levels
{
    /// <summary>
    /// Playing the small Kingdom level: GameControl loads the map, and MapActivator spawns its grounds
    /// and elements around the knight as it moves on, phase by phase, and takes them back when they
    /// are left behind.
    /// </summary>
    public class MapActivatorTests : InLevel.LevelTest
    {
        InLevel.LevelScene scene;
        TileMap map;

        public MapActivatorTests()
        {
            LevelSelector.FieldType = FieldTypes.Kingdom;
            scene = LoadKingdomLevel();
            map = GameControl.CurrentMap;
        }

        /// <summary>
        /// Moves the knight to x (on the ground line) and runs a frame, so the map activates around
        /// it.
        /// </summary>
        void MoveTo(float x)
        {
            Player.SetPosition(new Vector3(x, 1, 0));
            PlayerLoop.RunFrame();
        }

        static int InUse(string name)
        {
            System.Collections.Generic.List<TileMapElementObject> list;
            return TileMapPool.InUseElementDictionary.TryGetValue(name, out list) ? list.Count(e => e.Object.activeSelf) : 0;
        }

        static GameObject Spawned(string uuid)
        {
            return TileMapPool.InUseElementDictionary.Values.SelectMany(l => l).First(e => e.Script.UUID == uuid).Object;
        }

        [Fact]
        public void TheMapLoadsWithItsGroundsAndADeathTriggerInTheGap()
        {
            Assert.NotNull(map);
            Assert.Same(map, TileMap.Instance);
            Assert.Equal(1, map.LevelIndex);
            Assert.Equal(FieldTypes.Kingdom, (FieldTypes)map.FieldIndex);
            Assert.Single(map.CheckPoints);

            // Every ground is spawned at once, at its place, with its collider along its top.
            Assert.Equal(3, TileMapPool.GroundDictionary.Count);
            var second = TileMapPool.GroundDictionary["k1-ground-2"][0].RalroRo.GetComponent<Ground2D>();
            Assert.True(second.gameObject.activeSelf);
            Assert.Equal(new Vector3(66, 0, 0), second.transform.position);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(64, 0) }, second.GetComponent<EdgeCollider2D>().points);
            Assert.Equal(4, second.GetComponent<MeshFilter>().sharedMesh.vertexCount);

            // The gap from x 60 to 66 has a death trigger below it.
            var triggers = map.GetComponentsInChildren<DeathTrigger>();
            var gap = triggers.Single(t => t.transform.position.x == 60);
            var edge = gap.GetComponent<EdgeCollider2D>();
            Assert.True(edge.isTrigger);
            Assert.Equal(66, gap.transform.position.x + edge.points[1].x);
        }

        [Fact]
        public void ElementsSpawnPhaseByPhaseAsTheKnightMovesOnAndGoWhenLeftBehind()
        {
            MoveTo(5);
            PlayerLoop.RunFrame();
            // The first phase (up to the checkpoint) is in range at the start.
            Assert.Equal(3, InUse("Coin"));
            Assert.Equal(1, InUse("Enemy_Boulder"));
            Assert.Equal(0, InUse("Totem"));
            Assert.Equal(1, map.Activator.currentPhaseIndex);

            // The checkpoint's phase comes in range 50 units ahead, scaled by the camera's depth
            // (sqrt(30 / 45)): about 41.
            MoveTo(50);
            Assert.Equal(1, InUse("Totem"));
            Assert.Equal(3, InUse("Coin"));
            MoveTo(65);
            Assert.Equal(5, InUse("Coin"));
            Assert.Equal(0, InUse("Mage_Fireworks"));
            MoveTo(140);
            Assert.Equal(1, InUse("Mage_Fireworks"));

            // A coin seen and then left behind goes back to the pool.
            int coins = InUse("Coin");
            var coin = Spawned("k1-coin-1");
            coin.transform.Find("Visibility").SendMessage("OnBecameVisible");
            coin.transform.Find("Visibility").SendMessage("OnBecameInvisible");
            PlayerLoop.RunFrame();
            Assert.False(coin.activeSelf);
            Assert.Equal(coins - 1, InUse("Coin"));

            // The first ground goes once its end is 25 units behind the knight.
            var firstGround = TileMapPool.GroundDictionary["k1-ground-1"][0].Object;
            Assert.True(firstGround.activeSelf);
            PlayerLoop.RunFrames(70);
            Assert.False(firstGround.activeSelf);
            Assert.True(TileMapPool.GroundDictionary["k1-ground-3"][0].Object.activeSelf);

            // An effect without pool behaviour (a pumpkin's blood) placed twice stays where it was
            // placed first.
            var blood = TileMapPool.InstantiateElement("Bosses/Brunhilde_PumpkinBlood", new Vector3(150, 0, 0)).Object;
            var blood2 = TileMapPool.InstantiateElement("Bosses/Brunhilde_PumpkinBlood", new Vector3(160, 0, 0)).Object;
            Assert.Equal(150, blood.transform.position.x);
            Assert.True(blood.activeSelf && blood2.activeSelf);
        }
    
        [Fact]
        public void TheCheckpointIsTakenAndARestartBringsBackItsPhase()
        {
            MoveTo(5);
            PlayerLoop.RunFrame();
            MoveTo(92);
            PlayerLoop.RunFrame();
            var totem = Spawned("k1-checkpoint-1");
            Assert.Equal(new Vector3(90, 0, 0), totem.transform.position);

            totem.SendMessage("OnTriggerEnter2D", scene.Player.GetComponent<Collider2D>());
            Assert.Equal(new Vector2(90, 1), map.Activator.LastCheckPointPos);
            Assert.Equal(CategoryType.Player_Running, map.Activator.LastCheckPointPlayerState);

            // A coin after the checkpoint is picked up (it is taken out of the map), then the
            // knight dies and the map restarts from the checkpoint.
            var coin = Spawned("k1-coin-4");
            coin.SendMessage("OnTriggerEnter2D", scene.Player.GetComponent<Collider2D>());
            Assert.False(coin.activeSelf);
            Assert.Contains("k1-coin-4", GameControl.CurrentLevelState.IgnoredObjectsUUID);

            // GameControl.RestartOnLastCheckPoint does this between placing the knight and handing
            // it the controls back (those need the knight's rig and the in-game controls).
            map.Activator.RestartLastCheckpoint();
            PlayerLoop.RunFrame();
            MoveTo(93);
            PlayerLoop.RunFrame();
            // The checkpoint's phase is back, without the coin already taken (the other at 103 and
            // the three in range after it); the phase before it is not spawned again.
            Assert.Equal(1, InUse("Totem"));
            Assert.Equal(4, InUse("Coin"));
            Assert.Equal(0, InUse("Enemy_Boulder"));
        }

        [Fact]
        public void ReachingTheEndFinishesTheLevelWithItsRewards()
        {
            int coins = UserData.TotalCoins;
            MoveTo(5);
            PlayerLoop.RunFrame();
            MoveTo(178);
            PlayerLoop.RunFrame();
            var end = Spawned("k1-end");

            end.SendMessage("OnTriggerEnter2D", scene.Player.GetComponent<Collider2D>());

            var state = TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1);
            Assert.True(state.IsCompleted);
            Assert.Equal(1, state.StarCount);
            Assert.True(TileMapStates.GetTileMapState(FieldTypes.Kingdom, 2).Available);
            Assert.Equal(coins + 10, UserData.TotalCoins);
            Assert.Equal(1, InUse("FireworksExplosion"));
            // The mage fires its fireworks half a second apart.
            PlayerLoop.RunFrames(32);
            Assert.Equal(2, InUse("FireworksExplosion"));
        }
    
        [Fact]
        public void AMagicBlastStrikesAnEnemyAndHidesIt()
        {
            MoveTo(5);
            PlayerLoop.RunFrame();
            var enemy = Spawned("k1-enemy-1");
            enemy.GetComponent<Obstacle>().MagicBlast();
            // It waits for the enemy to come in view.
            PlayerLoop.RunFrames(30);
            Assert.True(enemy.activeSelf);
            MainCamera.Setposition(enemy.transform.position);
            PlayerLoop.RunFrames(30);

            Assert.False(enemy.activeSelf);
            var blast = Object.FindObjectOfType<MagicBlast>();
            Assert.NotNull(blast);
            Assert.Equal(enemy.transform.position, blast.transform.position);
            PlayerLoop.RunFrames(60);
            Assert.Null(Object.FindObjectOfType<MagicBlast>());
        }
    
        static int LevelStartHandlers()
        {
            var field = typeof(GameControl).GetField("LevelStart", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var handlers = (System.Action)field.GetValue(GameControl.Instance);
            return handlers.GetInvocationList().Length;
        }

        [Fact]
        public void AnElementSeenBeforeTheStartWaitsForItAndStopsWaitingWhenItGoesBackToThePool()
        {
            MoveTo(5);
            PlayerLoop.RunFrame();
            int before = LevelStartHandlers();
            var coin = Spawned("k1-coin-1").transform.Find("Visibility");

            coin.SendMessage("OnBecameVisible");
            Assert.Equal(before + 1, LevelStartHandlers());

            MoveTo(60);
            coin.SendMessage("OnBecameInvisible");
            PlayerLoop.RunFrame();
            Assert.False(coin.parent.gameObject.activeSelf);
            Assert.Equal(before, LevelStartHandlers());
        }
    }
}
