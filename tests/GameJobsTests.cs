using System;
using System.Collections.Generic;
using System.Linq;
using FenbeTor;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // One test for each job of the game scene, played through the host.
    public class GameJobsTests : Play
    {
        [Fact]
        public void SessionStartGivesANewPlayerTheDefaultSave()
        {
            Start();

            Assert.Equal("60 ", TextOf("GoldText"));
            Assert.Equal("0", TextOf("PrestigeText"));
            Assert.Equal("1", TextOf("WaveText"));
            Assert.Equal(1, EntityManager.Instance.GetTier(TowerType.Arrow));
            Assert.Equal("10", TextOf("Objective1Goal"));
        }

        [Fact]
        public void WavesSendEnemiesOfEachPartInItsFormationAlongTheWaypoints()
        {
            Seed(60, wave: 3);
            Start();
            Run("wait 3.1");

            List<Enemy> enemies = All<Enemy>();
            Assert.Equal(2, enemies.Count);
            Assert.All(enemies, e => Assert.Equal(-1f, e.transform.position.x, 2));
            Assert.Equal("Enemy1Icon", Named("Objective1Icon").GetComponent<Image>().sprite.name);
            Assert.Equal("Enemy2Icon", Named("Objective2Icon").GetComponent<Image>().sprite.name);
            Assert.Equal("0/", TextOf("Objective2Killed"));

            Run("wait 12");
            Assert.True(All<Enemy>().Min(e => e.transform.position.y) < 2.5f);
            Assert.True(All<Enemy>().Max(e => e.transform.position.x) > -0.9f);

            WaitUntil(() => All<Enemy>().Any(e => e.EnemyType == 2), 40);
            List<Enemy> pair = All<Enemy>().Where(e => e.EnemyType == 2).ToList();
            Assert.Equal(new[] { -1f, 1f }, pair.Select(e => (float)Math.Round(e.transform.position.x)).OrderBy(x => x));
        }

        [Fact]
        public void TappingATowerPointOffersTowersAndBuildsTheChosenOne()
        {
            Start();
            Run("tap 0 0");
            Assert.Equal("50", TextOf("ArrowChoicePrice"));
            Assert.True(Named("ArrowChoice").GetComponent<Button>().interactable);
            Assert.False(Named("IceChoice").GetComponent<Button>().interactable);

            Named("IceChoice").GetComponent<WorldSpacePopUp>().OnButtonClick();
            Assert.Empty(All<TowerUnit>());
            Assert.Equal(60, CoreGameController.Instance.CurrentCoin);

            Run("tap 0 0", "click ArrowChoice");
            Assert.Equal("10 ", TextOf("GoldText"));
            Assert.Equal(Vector2.zero, (Vector2)All<TowerUnit>().Single().transform.position);
            Assert.Null(Named("TowerPoint0"));

            Run("tap 0 2.5");
            Assert.NotNull(Named("ArrowChoice"));
            Run("tap 2.5 -4.5");
            Assert.Null(Named("ArrowChoice"));

            Run("quit");
            Assert.Contains("\"Towers\":[{\"Id\":0,\"Type\":0", PlayerPrefs.GetString("Save_v3", ""));
        }

        [Fact]
        public void TowersFireTheirProjectilesAtEnemiesInRange()
        {
            Seed(1000);
            Start();
            Run("tap -1.8 1.5", "click IceChoice", "tap 0 -2.5", "click SplashChoice");

            HashSet<string> damages = new HashSet<string>();
            bool slowed = false;
            bool barShrunk = false;
            Func<string, bool> seen = damage =>
            {
                damages.UnionWith(All<TextMesh>().Select(t => t.text));
                slowed |= All<Enemy>().Any(e => e.SlowDownTime > 0f);
                barShrunk |= All<HealthBarVisual>().Any(h => h.HealtBarSprite.localScale.x < 1f);
                return damages.Contains(damage);
            };
            WaitUntil(() => seen("-25 ") && seen("-6 ") && slowed && barShrunk, 60);

            Run("tap 0 0", "click ArrowChoice");
            WaitUntil(() => seen("-10 "), 30);
        }

        [Fact]
        public void AKilledEnemyDropsACoinCollectedByTouchOrByItself()
        {
            Start();
            Run("tap 0 0", "click ArrowChoice");
            WaitUntil(() => All<CollectableGold>().Any(g => g.GetComponent<Collider2D>().enabled), 30);
            Assert.Equal("1/", TextOf("Objective1Killed"));
            Run("wait 1");
            Assert.Equal(0.1f, Named("ProgressBar").GetComponent<Scrollbar>().size, 2);

            Vector3 coin = All<CollectableGold>().Single().transform.position;
            Run(FormattableString.Invariant($"tap {coin.x} {coin.y}"), "wait 0.5");
            Assert.Equal(15.06, CoreGameController.Instance.CurrentCoin, 2);
            Assert.Contains("+5.06 ", All<TextMesh>().Select(t => t.text));

            WaitUntil(() => All<CollectableGold>().Any(g => g.GetComponent<Collider2D>().enabled), 30);
            Run("wait 5.5");
            Assert.Equal(20.12, CoreGameController.Instance.CurrentCoin, 2);
        }

        [Fact]
        public void MeetingEveryObjectiveEndsTheWaveAndBuildsTheNext()
        {
            Start();
            Run("tap 0 0", "click ArrowChoice");
            WaitUntil(() => CoreGameController.Instance.CurrentWave == 2, 60);

            Assert.Equal("2", TextOf("WaveText"));
            Assert.Equal("0/", TextOf("Objective1Killed"));
            Assert.Contains("\"Towers\":[{", PlayerPrefs.GetString("Save_v3", ""));
        }

        [Fact]
        public void AnEnemyAtTheEndOfItsPathStealsGold()
        {
            Start();
            WaitUntil(() => Named("StealText(Clone)") != null, 60);

            Assert.Equal("-3 ", TextOf("StealText(Clone)"));
            Assert.Equal(57, CoreGameController.Instance.CurrentCoin, 2);
        }

        [Fact]
        public void ASwipeAcrossEnemiesHurtsThemOncePerInterval()
        {
            Start();
            Run("wait 4", "swipe -1 5.5 -1 3.5");
            Assert.Equal(new[] { 33.0, 33.0 }, All<Enemy>().Select(e => e.Health));

            Run("click DamageBoost", "click DamageBoostPopupConfirm", "swipe -1 5.5 -1 3.5");
            Assert.Equal(new[] { 11.0, 11.0 }, All<Enemy>().Select(e => e.Health));
        }

        [Fact]
        public void BuyingATowerLevelRaisesItsLevelAndDamage()
        {
            Seed(100, towers: Tower(0, TowerType.Arrow));
            Start();
            Run("tap 0 0");
            Assert.Equal(new[] { "57 ", "1", "10 " }, new[] { TextOf("TowerUpgradePrice"), TextOf("TowerUpgradeDescription"), TextOf("TowerUpgradeDamage") });

            Run("click TowerUpgrade");
            Assert.Equal(new[] { "66 ", "2", "14 " }, new[] { TextOf("TowerUpgradePrice"), TextOf("TowerUpgradeDescription"), TextOf("TowerUpgradeDamage") });
            Assert.Equal(43, CoreGameController.Instance.CurrentCoin, 2);

            Named("TowerUpgrade").GetComponent<WorldSpacePopUp>().OnButtonClick();
            Assert.Equal(2, All<TowerUnit>().Single().SessionLevel);
            Run("quit");
            Assert.Contains("\"Level\":2", PlayerPrefs.GetString("Save_v3", ""));
        }

        [Fact]
        public void PrestigeResetsTheGameAndPaysPrestigeCoins()
        {
            Seed(60, wave: 20, prestige: 1);
            Start();
            Run("click Prestige", "click PrestigeCancel");
            Assert.Null(Named("PrestigeOffer"));

            Run("click Prestige");
            Assert.Equal("2 ", TextOf("PrestigeOfferAmount"));
            Run("click PrestigeOK", "wait 1");
            Assert.True(WaveManager.Instance.Prestige);

            WaitUntil(() => Named("PrestigeResult") != null, 5);
            Assert.Equal("1", TextOf("WaveText"));
            Run("click PrestigeResultOK");
            Assert.Equal(3, CoreGameController.Instance.CurrentPrestigeCoin);
        }

        [Fact]
        public void APrestigeCoinBuysATowerTier()
        {
            Seed(60, prestige: 1, towers: Tower(0, TowerType.Arrow));
            Start();
            Run("click UpgradeByPrestige");
            Animator window = All<UpgradeUI>().Single().PrestigeAnimator;
            Assert.True(window.GetBool("open"));
            Assert.Equal(new[] { "Arrow Tower", "Ice Tower", "Cannon Tower" }, All<UpgradeItem>().Select(u => u.Title));

            Run("click BuyButton 1");
            TowerUnit tower = All<TowerUnit>().Single();
            Assert.Equal(2, EntityManager.Instance.GetTier(TowerType.Arrow));
            Assert.Equal("ArrowTower2", tower.CurrentTowerVisual.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(20, tower.Damage);
            Assert.All(All<UpgradeItem>(), u => Assert.False(u.BuyButton.interactable));

            Run("click UpgradeClose", "wait 0.5");
            Assert.Empty(All<UpgradeItem>());
            Assert.False(window.GetBool("open"));
            Run("quit");
            Assert.Contains("\"ArrowTowerTier\":2", PlayerPrefs.GetString("Save_v3", ""));
        }

        [Fact]
        public void ADoubleBoostDoublesDamageFor300Seconds()
        {
            Start();
            Run("click DamageBoost", "click DamageBoostPopupCancel");
            Assert.Null(Named("DamageBoostPopup"));

            Run("click DamageBoost", "click DamageBoostPopupConfirm");
            Assert.Equal(2, CoreGameController.Instance.DoubleDamageBoost);
            Assert.Equal("05:00", TextOf("DamageBoostText"));

            Time.timeScale = 2f;
            Run("wait 299");
            Assert.Equal(2, CoreGameController.Instance.DoubleDamageBoost);
            WaitUntil(() => TextOf("DamageBoostText") == "2X", 20);
            Assert.Equal(1, CoreGameController.Instance.DoubleDamageBoost);
        }

        [Fact]
        public void BackAfterAnHourAwayThePlayerCollectsOfflineGold()
        {
            Start();
            ComeBackAfter(TimeSpan.FromHours(2), "30");
            Assert.Equal("360 ", TextOf("OfflineGoldAmount"));
            Run("click OfflineOK");
            Assert.Equal(420, CoreGameController.Instance.CurrentCoin, 2);

            ComeBackAfter(TimeSpan.FromHours(2), "30");
            Run("click OfflineDoubleUp");
            Assert.Equal(1140, CoreGameController.Instance.CurrentCoin, 2);
            Assert.Null(Named("OfflineGoldPopup"));

            ComeBackAfter(TimeSpan.FromHours(2), "30");
            adController.current.Watched = false;
            Run("click OfflineDoubleUp");
            adController.current.Watched = true;
            Assert.Equal(1500, CoreGameController.Instance.CurrentCoin, 2);
        }

        [Fact]
        public void TheGameContinuesAfterQuittingAndStartingAgain()
        {
            Seed(200, wave: 3, prestige: 2);
            Start();
            Run("tap 0 0", "click ArrowChoice", "click GoldBoost", "click GoldBoostPopupConfirm", "wait 2");
            CoreGameController.Instance.CurrentHardCoin = 4;
            Run("quit");

            Start();
            Assert.Equal(150, CoreGameController.Instance.CurrentCoin, 2);
            Assert.Equal(new[] { "2 ", "3" }, new[] { TextOf("PrestigeText"), TextOf("WaveText") });
            Assert.Equal(Vector2.zero, (Vector2)All<TowerUnit>().Single().transform.position);
            Assert.Null(Named("TowerPoint0"));
            Assert.Equal(2, CoreGameController.Instance.DoubleGoldBoost);
            Assert.StartsWith("04:5", TextOf("GoldBoostText"));
            Assert.Equal(4, CoreGameController.Instance.CurrentHardCoin);
        }

        [Fact]
        public void TheTimeScaleButtonsChangeTheSpeedWithinItsBounds()
        {
            Start();
            Run("click TimeScaleUp", "click TimeScaleUp", "click TimeScaleUp");
            Assert.Equal("Time Scale : 2", TextOf("TimeScaleText"));
            Assert.Equal(2f, Time.timeScale);

            Run("click TimeScaleDown", "click TimeScaleDown", "click TimeScaleDown");
            Assert.Equal("Time Scale : 0.5", TextOf("TimeScaleText"));
            Run("click TimeScaleDown");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void MovingSpritesGetTheirDepthFromTheirHeightEveryFrame()
        {
            Start();
            Run("wait 1");
            Transform enemy = All<Enemy>().Single().transform;
            Assert.Equal(enemy.position.y * 10f + 100f, enemy.position.z, 3);
            Run("wait 1");
            Assert.Equal(enemy.position.y * 10f + 100f, enemy.position.z, 3);
        }

        [Fact]
        public void NextShowsEachTutorialPanelInTurn()
        {
            Start();
            Assert.NotNull(Named("TutorialPanel1"));
            Run("click TutorialNext");
            Assert.Equal(new[] { false, true, false }, new[] { "TutorialPanel1", "TutorialPanel2", "TutorialPanel3" }.Select(n => Named(n) != null));
            Run("click TutorialNext");
            Assert.NotNull(Named("TutorialPanel3"));
            Run("click TutorialNext");
            Assert.All(new[] { "TutorialPanel1", "TutorialPanel2", "TutorialPanel3" }, n => Assert.Null(Named(n)));
        }
    }
}
