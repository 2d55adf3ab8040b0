using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// Coins and collectibles count up in the HUD and in the level's stats, and the achievements
    /// that count them (and the knight's falls) fire and show their pop-up.
    /// </summary>
    public class CollectTests : LevelTest
    {
        [Fact]
        public void CoinsAndACollectibleCountUpAndTheGoldAchievementFiresAtTheLevelsEnd()
        {
            LevelScene scene = KnightTests.Run();
            int total = UserData.TotalCoins;
            Text counter = IngameCoinsGUI.Instance.text;

            // The level's first coin, then ten more on the way.
            Coin first = scene.Spawned<Coin>();
            first.SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            Assert.Equal(1, GameControl.CurrentLevelStat.Coins);
            Assert.Equal((total + 1).ToCoinFormattedString(), counter.text);
            for (int i = 0; i < 10; i++)
                scene.Place<Coin>("Terrain_Elements/Coin", ElemType.Coin, 2 + i).SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            Assert.Equal(11, GameControl.CurrentLevelStat.Coins);
            Assert.Equal((total + 11).ToCoinFormattedString(), counter.text);

            // The level's first collectible lights its icon and counts in the level's stats.
            Collectible collectible = scene.Place<Collectible>("Terrain_Elements/Kingdom_Collectible1", ElemType.Collectible, 3);
            collectible.SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            scene.Until(() => CollectiblesGUI.Instance.Icons[(int)CollectibleType.Special1].IsOn, 60, "the collectible's icon does not light");
            Assert.True(GameControl.CurrentLevelStat.MapSpecific[0]);

            // At the end the coins, with the level's rewards, go to the total, which completes the
            // gold achievement.
            Assert.False(Achievements.Contains("collect_gold_50"));
            GameControl.EndLevel();
            Assert.True(GameControl.CurrentLevelStat.Coins >= 11);
            Assert.Equal(total + GameControl.CurrentLevelStat.Coins, UserData.TotalCoins);
            Assert.True(Achievements.Contains("collect_gold_50"));
            Assert.True(AchievementsGUI.Instance.isVisible);
            Assert.Equal(new LanguageKey("achievement_collect_gold_50_name").Value, AchievementsGUI.Instance.Title.text);
            // Its pop-up tells the achievement as done.
            Assert.Equal(new LanguageKey("achievement_collect_gold_50_description").Value, AchievementsGUI.Instance.Description.text);
            scene.AssertNoErrors();
        }

        [Fact]
        public void OnlyAFallCountsAsTheFirstFallAndAnAchievementEarnedWhileItShowsFollowsAsDone()
        {
            LevelScene scene = KnightTests.Run(armor: 1);
            scene.Spawned<Obstacle>().SendMessage("OnTriggerEnter2D");
            Assert.False(Achievements.Contains("first_fall"), "a death at the boulder counts as a fall");
            Assert.True(scene.Respawned(), "the knight does not come back");

            // The edge that the map lays under its gap catches the knight.
            GameObject.Find("DeathTrigger").SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            Assert.True(Achievements.Contains("first_fall"));
            Assert.True(AchievementsGUI.Instance.isVisible);

            // The first kill, earned while the fall's pop-up shows, waits and then shows as done.
            Achievements.Consume(AchievementCategoryType.Kill, 1);
            scene.Until(() => AchievementsGUI.Instance.Title.text == new LanguageKey("achievement_first_kill_name").Value, 600, "the queued pop-up does not show");
            Assert.Equal(new LanguageKey("achievement_first_kill_description").Value, AchievementsGUI.Instance.Description.text);
            scene.Until(() => !AchievementsGUI.Instance.isVisible, 600, "the pop-up stays");
            scene.AssertNoErrors();
        }
    }
}
