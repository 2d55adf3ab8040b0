using System.Linq;
using Xunit;

namespace Game.Tests.Levels
{
    /// <summary>
    /// Level progress as TileMapStates keeps it in the save: completing a level, its stars, the next
    /// level's unlock, the shop's unlock, and the developer cheat that completes every level.
    /// </summary>
    public class LevelProgressTests : GameTest
    {
        public LevelProgressTests()
        {
            StorageManager.ClearAll();
            LevelSelector.FieldType = FieldTypes.Kingdom;
        }

        public override void Dispose()
        {
            StorageManager.ClearAll();
            base.Dispose();
        }

        static Shop.LevelDependence Dependence(FieldTypes field, int level)
        {
            return new Shop.LevelDependence { Field = field, Level = level };
        }

        [Fact]
        public void AFinishedLevelCountsItsStarsAndOpensTheNextLevel()
        {
            var first = TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1);
            var next = TileMapStates.GetTileMapState(FieldTypes.Kingdom, 2);
            Assert.False(TileMapStates.IsLevelCompleted(Dependence(FieldTypes.Kingdom, 1)));
            Assert.False(next.Available);
            Assert.False(Shop.Store.Unlocked);
            Assert.Equal(0, TileMapStates.TotalStars);

            // Finishing with 60% of the enemies killed meets the first two stars' conditions
            // (none, then half of the enemies) but not the third (every enemy).
            first.AddStat(new TileMapStat { EnemyPercentages = 0.6f });
            first.Save();

            Assert.True(TileMapStates.IsLevelCompleted(Dependence(FieldTypes.Kingdom, 1)));
            Assert.Equal(2, first.StarCount);
            Assert.True(next.Available);
            Assert.False(TileMapStates.GetTileMapState(FieldTypes.Kingdom, 3).Available);
            Assert.True(Shop.Store.Unlocked);
            Assert.Equal(2, TileMapStates.TotalStars);
            Assert.Equal(2, TileMapStates.Stars(FieldTypes.Kingdom));
            Assert.Equal(0, TileMapStates.Stars(FieldTypes.Forest));

            // A better play adds the third star; the first two are not counted twice.
            first.AddStat(new TileMapStat { EnemyPercentages = 1f });
            Assert.Equal(3, first.StarCount);
            Assert.Equal(3, TileMapStates.TotalStars);
            Assert.Equal(1, TileMapStates.BestLevel);
            Assert.Equal(FieldTypes.Kingdom, TileMapStates.BestField);

            // The progress is kept in the save's data, by field and level.
            Assert.Same(first, BrisabexData.Instance.states[TileMapStates.GetStateName(FieldTypes.Kingdom, 1)]);
            Assert.Equal(2, BrisabexData.Instance.states["Kingdom1"].PreviousStats.Count);
        }

        [Fact]
        public void TheRewardsOfALevelComeFromTheLevelList()
        {
            var state = TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1);
            Assert.Equal(MapRewardSetting.TotalRewardCount, state.MapRewardSettings.Length);
            Assert.Equal("Levels/Kingdom/Kingdom_1", state.LevelSetting.Prefab.GUID);

            state.AddStat(new TileMapStat { EnemyPercentages = 1f, ChestFound = true, MapSpecific = new[] { true, false, false } });
            GameControl.CurrentLevelState = state;
            // Newly completed: the three stars, the first collectible and the chest.
            var modifiers = state.CurrentRewardModifiers;
            Assert.Equal(5, modifiers.Count);
            Assert.Equal(10 + 20 + 30 + 50 + 100, modifiers.Sum(m => m.AdditionalCoins));
            Assert.Equal(1, modifiers.Sum(m => m.Tokens));
            GameControl.CurrentLevelState = null;
        }

        [Fact]
        public void TheDeveloperCheatCompletesEveryLevelOfEveryField()
        {
            TileMapStates.UnlockAllLevels();

            foreach (var field in BrisabexData.ValidFields)
            {
                for (int level = 0; level < 8; level++)
                {
                    Assert.True(TileMapStates.IsLevelCompleted(Dependence(field, level)));
                    Assert.True(TileMapStates.GetTileMapState(field, level).Available);
                }
            }
            // Each cheat play has no kills, so only the first star of each of the 40 levels.
            Assert.Equal(40, TileMapStates.TotalStars);
            Assert.Equal(8, TileMapStates.Stars(FieldTypes.Swamp));
            Assert.Equal(FieldTypes.Wasteland, TileMapStates.BestField);
            Assert.Equal(7, TileMapStates.BestLevel);
            Assert.True(Shop.Store.Unlocked);
        }
    }
}
