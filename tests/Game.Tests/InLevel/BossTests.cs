using UnityEngine;
using Xunit;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// Boss fights: the boss's intro with its title, its attack, the hits in its open window that
    /// take its lives with the health bar following, and its death that ends the fight.
    /// </summary>
    public class BossTests : LevelTest
    {
        [Fact]
        public void HugosIntroThenTheArmedWoodTrapsTakeHisLivesAndHisDeathEndsTheFight()
        {
            LevelScene scene = LoadKingdomLevel();
            // Hugo waits behind the knight for the run to start.
            Hugo hugo = scene.Place<Hugo>("Bosses/Hugo", ElemType.Boss, -20);
            scene.StartRun();

            // The intro: three lives, a full bar and his title.
            Assert.Equal(3, BaseBoss.Lives);
            Assert.Equal(1f, BossHealthBar.Instance.RedLine.fillAmount);
            Assert.Equal(new LanguageKey("boss_hugo_title").Value, BossTitle.Instance.Title.text);
            scene.Until(() => !hugo.IsInvoking("StartMovement") && hugo.GetComponent<Rigidbody2D>().velocity.x > 0, 600, "Hugo does not chase the knight");

            // A trap that is not armed passes through him.
            Trap trap = scene.Place<Trap>("Enemies/Trap_Wood_Inverse", ElemType.Trap, -10);
            trap.SwitchState();
            Assert.False(trap.State);
            hugo.SendMessage("OnTriggerEnter2D", trap.GetComponent<Collider2D>());
            Assert.Equal(3, BaseBoss.Lives);

            // Armed traps take a life each, and the bar follows.
            for (int lives = 2; lives >= 0; lives--)
            {
                Trap armed = scene.Place<Trap>("Enemies/Trap_Wood_Inverse", ElemType.Trap, -10);
                Assert.True(armed.State);
                hugo.SendMessage("OnTriggerEnter2D", armed.GetComponent<Collider2D>());
                Assert.Equal(lives, BaseBoss.Lives);
                Assert.Equal(lives / 3f, BossHealthBar.Instance.RedLine.fillAmount, 3);
            }

            // Dead: his death clip, the boss kill counted, and the map goes on to the fight's end.
            Assert.True(hugo.Animation.IsPlaying("hugo_death"));
            Assert.Equal(1, GameControl.CurrentEnemiesKilled);
            Assert.Equal(2, GameControl.CurrentMap.Activator.OverrideNextPhase(0, 0));
            scene.AssertNoErrors();
        }

        [Fact]
        public void HugosMaceKillsTheKnightWhenHisAttackAnimationStrikes()
        {
            LevelScene scene = LoadKingdomLevel(armor: 1);
            Hugo hugo = scene.Place<Hugo>("Bosses/Hugo", ElemType.Boss, -20);
            scene.StartRun();

            // The attack clip's event arms the mace; a mace not armed does nothing.
            hugo.Mace.SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            Assert.True(Player.isAlive);
            object groundHit = (int)Hugo.AttackType.AttackGroundHit;
            hugo.SendMessage("AttackEvent", groundHit);
            Assert.True(hugo.Mace.Active, "the mace is not armed\n" + string.Join("\n", scene.Errors));
            Assert.True(hugo.Animation.IsPlaying("hugo_hit1"));
            hugo.Mace.SendMessage("OnTriggerEnter2D", scene.KnightCollider);
            Assert.False(Player.isAlive);
            Assert.False(hugo.Mace.Active);
            scene.AssertNoErrors();
        }

        [Fact]
        public void SmorgonRisesWhenTheKnightComesTakesHitsOutsideHisPainAndRidesOffAtTheLast()
        {
            LevelScene scene = LoadKingdomLevel();
            // He stands clear of the ground, which his trigger would take for a hit.
            SmorgonMagma smorgon = scene.Place<SmorgonMagma>("Bosses/Smorgon", ElemType.Boss, 30, e => e.WorldPosition += new Vector3(0f, 3f, 0f));
            scene.StartRun();

            // The knight comes near: the intro, four lives, then the chase.
            Player.SetPosition(smorgon.transform.position - new Vector3(5, 0, 0));
            scene.Until(() => BaseBoss.Lives == 4, 60, "Smorgon does not rise");
            Assert.Equal(new LanguageKey("boss_smorgon_title").Value, BossTitle.Instance.Title.text);
            scene.Until(() => smorgon.SmorgonAnimation.IsPlaying("run"), 300, "Smorgon does not run");

            // A hit takes a life; more hits while he is in pain do not.
            var rock = new GameObject("Rock").AddComponent<BoxCollider2D>();
            smorgon.SendMessage("OnTriggerEnter2D", rock);
            smorgon.SendMessage("OnTriggerEnter2D", rock);
            Assert.Equal(3, BaseBoss.Lives);
            Assert.Equal(0.75f, BossHealthBar.Instance.RedLine.fillAmount, 3);

            // Each time the knight has passed him he runs again, and the next hit takes a life.
            for (int lives = 2; lives >= 1; lives--)
            {
                Player.SetPosition(smorgon.transform.position + new Vector3(40, 0, 0));
                scene.Until(() => smorgon.SmorgonAnimation.IsPlaying("run"), 60, "Smorgon does not run again");
                smorgon.SendMessage("OnTriggerEnter2D", rock);
                Assert.Equal(lives, BaseBoss.Lives);
            }

            // On his last life he leaves ahead of the knight and the fight is over.
            Player.SetPosition(smorgon.transform.position + new Vector3(40, 0, 0));
            PlayerLoop.RunFrames(10);
            Assert.True(smorgon.GetComponent<Rigidbody2D>().velocity.x > 0, "Smorgon does not ride off");
            smorgon.transform.position = scene.Player.transform.position + new Vector3(90, 0, 0);
            scene.Until(() => !smorgon.gameObject.activeSelf, 60, "Smorgon stays");
            scene.AssertNoErrors();
        }
    }
}
