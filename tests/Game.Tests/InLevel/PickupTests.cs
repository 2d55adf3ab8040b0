using UnityEngine;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// Pickups in the level: each gives its effect for its time and the HUD shows it; an equipped
    /// item wears as it is used.
    /// </summary>
    public class PickupTests : LevelTest
    {
        /// <summary>A pickup of the item placed ahead of the knight, and his touch of it.</summary>
        static void PickUp(LevelScene scene, int itemId)
        {
            scene.Place<Pickup>("Terrain_Elements/Pickup", ElemType.PickUp, 3, e => e.Pickups = new[] { itemId, 0 })
                .SendMessage("OnTriggerEnter2D", scene.KnightCollider);
        }

        [Fact]
        public void TheMagnetDrawsCoinsForItsTime()
        {
            LevelScene scene = KnightTests.Run();
            Player.SetMovementSpeed(0);
            PickUp(scene, 8);

            Assert.True(scene.Magnet.Area.enabled);
            Assert.Equal(3f, scene.Magnet.Area.radius);
            Assert.True(MagnetUI.Instance.Icon.enabled);
            Assert.True(ControllGUI.Instance.Timer.IsActive);

            // A coin inside the circle flies to the knight.
            Coin coin = scene.Place<Coin>("Terrain_Elements/Coin", ElemType.Coin, 2.5f);
            Vector3 start = coin.transform.position;
            PlayerLoop.RunFrames(10);
            Assert.True(Vector3.Distance(coin.transform.position, scene.Player.transform.position) < Vector3.Distance(start, scene.Player.transform.position));

            // The icon goes after a moment; the magnet when its time is up.
            scene.Until(() => !MagnetUI.Instance.Icon.enabled, 300, "the magnet's icon stays");
            scene.Until(() => !scene.Magnet.Area.enabled, 900, "the magnet stays on");
            Assert.False(ControllGUI.Instance.Timer.IsActive);
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheShieldProtectsTheKnightAndFlickersBeforeItEnds()
        {
            LevelScene scene = KnightTests.Run();
            Player.SetMovementSpeed(0);
            PickUp(scene, 71);

            Assert.True(scene.Shield.cachedParticleSystem.isPlaying, "the shield is off\n" + string.Join("\n", scene.Errors));
            Assert.True(ShieldUI.Instance.Icon.enabled, "no shield icon");
            // The picked item flies up on the HUD.
            Assert.True(PickupSpriteGUI.Instance.gameObject.activeSelf, "the picked item does not fly");

            // A hazard does not kill him.
            scene.Spawned<Obstacle>().SendMessage("OnTriggerEnter2D");
            Assert.True(Player.isAlive, "the shield does not protect");

            // Two seconds before its end the shield flickers, then goes.
            Renderer shieldRenderer = scene.Shield.cachedParticleSystem.GetComponent<Renderer>();
            bool flickered = false;
            scene.Until(() => (flickered |= !shieldRenderer.enabled) && !scene.Shield.cachedParticleSystem.isPlaying, 900, "the shield does not flicker and end");
            Assert.True(shieldRenderer.enabled);
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheCoinPouchGivesCoinsAndSlowMotionAndALifeWork()
        {
            LevelScene scene = KnightTests.Run(armor: 1);
            int coins = GameControl.CurrentLevelStat.Coins;
            PickUp(scene, 72);
            Assert.Equal(coins + 1, GameControl.CurrentLevelStat.Coins);
            Assert.True(OGGControllGUI.InstanceOGG.CoinEffect.isPlaying);

            // Slow motion: time slows down for the pickup's time, with its icon.
            PickUp(scene, 40);
            Assert.True(BulletTimeUI.Instance.Icon.enabled);
            scene.Until(() => Mathf.Abs(Time.timeScale - 0.65f) < 0.001f, 300, "time does not slow down");
            scene.Until(() => Time.timeScale == 1f, 900, "time does not come back");

            // A life: the knight who lost one gets it back, and the hearts show it.
            Player.CurrentLives = 1;
            Equipment.OnSkillActivation(new SkillProperty { Activation = SkillProperty.ActivationEnum.OnActivation, Action = "GivesLife" });
            Assert.Equal(2, Player.CurrentLives);
            Assert.True(HearthsGUI.Instance.Lives[1].IsOn);
            Assert.True(OGGControllGUI.InstanceOGG.LifeEffect.isPlaying);
            scene.AssertNoErrors();
        }

        [Fact]
        public void TheWornArmorAndHelmetLoseDurabilityWhenTheKnightDies()
        {
            LevelScene scene = KnightTests.Run(armor: 1);
            int armor = Inventory.CurrentArmor.durabilityInPercentage;
            scene.Spawned<Obstacle>().SendMessage("OnTriggerEnter2D");
            Assert.True(Inventory.CurrentArmor.durabilityInPercentage < armor, "the armor keeps " + Inventory.CurrentArmor.durabilityInPercentage);
            scene.AssertNoErrors();
        }
    }
}
