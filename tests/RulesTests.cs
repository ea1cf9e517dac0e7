/*
 * Test the rules that the game is built on, one part at a time: wave generation, waves with their
 * samples and formations, cost and number formatting, save and load, offline gold, the core
 * controller's purchases and visuals, and the map grid. Most classes start the game scene in their
 * constructor, because the parts they test are reached through scene singletons such as
 * waveGenerator.current. xUnit builds a new instance for each test, so each test gets a freshly
 * started scene. The wave, sample and formation tests build their objects directly and need no
 * scene.
 */
using System;
using System.Linq;
using FenbeTor;
using Host;
using PriveTo;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The rules that the jobs rest on, part by part.
    public class WaveGeneratorTests : Play
    {
        public WaveGeneratorTests()
        {
            Start();
        }

        /// <summary>
        /// Reads the enemy type index of each part of a generated wave, in order.
        /// </summary>
        static int[] Types(int wave)
        {
            return waveGenerator.current.generateWave(wave).Select(p => p.enemy.index).ToArray();
        }

        [Fact]
        public void AWaveHoldsEachEnemyTypeThatItHasReached()
        {
            // Wave 2 holds only type 1, type 2 is added at wave 3, and wave 12 holds five types.
            Assert.Equal(new[] { 1 }, Types(2));
            Assert.Equal(new[] { 1, 2 }, Types(3));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Types(12));
        }

        [Fact]
        public void APartTakesItsNumbersAndHealthFromMeta()
        {
            // Index 1 is the second part of wave 3, which holds enemy type 2.
            waveEnemy enemy = waveGenerator.current.generateWave(3)[1].enemy;
            Assert.Equal((2, 6, 2, 2, 3f, 3.5f), (enemy.index, enemy.conditionCount, enemy.formation_count, enemy.spawn_count, enemy.timeGap, enemy.speed));
            Assert.Equal(79, enemy.health);
            Assert.Equal(19.75f, waveGenerator.current.generateWave(3)[1].swipeDamage, 3);
        }
    }

    public class WaveSampleFormationTests
    {
        [Fact]
        public void ConditionsOfOneTypeAddUpAndAllMustBeMet()
        {
            Wave wave = new Wave(1);
            // The two type-1 conditions of 2 and 3 merge into one of 5, while type 2 keeps its own
            // condition of 1.
            wave.AddCondition(1, 2);
            wave.AddCondition(1, 3);
            wave.AddCondition(2, 1);
            Assert.Equal(new[] { 5, 1 }, wave.Conditions.Select(c => c.EnemyAmount));

            wave.Conditions[0].KilledEnemyCount = 5;
            // The first condition is met, but the wave stays incomplete until the type-2 condition
            // is also met.
            Assert.False(wave.IsWaveCompleted());
            wave.Conditions[1].KilledEnemyCount = 1;
            Assert.True(wave.IsWaveCompleted());
            // The killed count adds up across conditions: 5 + 1 = 6.
            Assert.Equal(6, wave.GetKilledEnemyCount());
        }

        [Fact]
        public void TheNextSampleWrapsToTheFirstAndStartsOver()
        {
            Wave wave = new Wave(1);
            Sample first = new Sample(0, 1, 1f, 2, 1, 1, 3f, 10);
            Sample second = new Sample(1, 2, 1f, 3, 1, 1, 3f, 10);
            wave.AddSample(first);
            wave.AddSample(second);
            wave.EndBuildingWave();
            // The fourth constructor arguments, 2 and 3, add up to the total of 5 once building
            // ends.
            Assert.Equal(5, wave.TotalEnemyCount);

            first.EnemySent(1);
            Assert.False(first.IsSampleCompleted());
            // After two sends the first sample holds its count of 2 and is complete.
            first.EnemySent(1);
            Assert.True(first.IsSampleCompleted());
            Assert.Same(second, wave.GetNextSample(first));
            // Moving on from a sample resets its sent count, so it can be played again after the
            // wrap.
            Assert.Equal(0, first.SentEnemyCount);
            Assert.Same(first, wave.GetNextSample(second));
            // The two time steps are the 3f and 1f passed to the constructor.
            Assert.Equal((3f, 1f), (first.GetTimeStep(true), first.GetTimeStep(false)));
        }

        [Fact]
        public void FormationsFillInTurnAndWrap()
        {
            Sample sample = new Sample(0, 2, 1f, 8, 2, 2, 3f, 10);
            sample.EnemySent(1);
            Assert.Same(sample.Formations[0], sample.CurrentFormation);
            Assert.True(sample.CurrentFormation.AnyEnemySent);

            // After two sends the first formation is full and the turn passes to the second, which
            // has sent nothing yet.
            sample.EnemySent(1);
            Assert.Same(sample.Formations[1], sample.CurrentFormation);
            Assert.False(sample.CurrentFormation.AnyEnemySent);
            sample.EnemySent(1);
            sample.EnemySent(1);
            // After four sends both formations have had their turn, and the turn wraps back to the
            // first.
            Assert.Same(sample.Formations[0], sample.CurrentFormation);
        }
    }

    public class MetaManagerTests : Play
    {
        public MetaManagerTests()
        {
            Start();
        }

        [Fact]
        public void CostGrowsByItsCoefficientAndDamageByUpgradeSteps()
        {
            // Costs for levels 0 to 2 are 50, 57 and 66. Damage is 10 at level 1 and 18 at level
            // 3.
            Assert.Equal(new[] { 50.0, 57.0, 66.0 }, new[] { 0, 1, 2 }.Select(l => metaManager.current.calculateCost("tower:arrow", l)));
            Assert.Equal(new[] { 10.0, 18.0 }, new[] { 1, 3 }.Select(l => metaManager.current.calculateDamage("tower:arrow", l)));
            Assert.Equal(44 * 0.115, metaManager.current.calculateGoldProfitFromEnemy("enemy:1", 1), 6);
        }

        [Fact]
        public void AbbreviateGroupsThousandsUnderLettersThenDoubledLetters()
        {
            string[] expected = { "0", "999 ", "1.5 K", "2.5 M", "1 AA", "1.00e+100" };
            // Values below 1000 keep a trailing space, 1e15 moves on to the doubled letters, and
            // 1e100 falls back to exponent notation.
            Assert.Equal(expected, new[] { 0, 999, 1500, 2.5e6, 1e15, 1e100 }.Select(v => metaManager.current.abbreviate(v)));
        }
    }

    public class SaveLoadManagerTests : Play
    {
        readonly SaveLoadManager mManager;

        public SaveLoadManagerTests()
        {
            Start();
            // The manager is read from the controller's own object, so the test changes the save
            // the game itself uses.
            mManager = CoreGameController.Instance.GetComponent<SaveLoadManager>();
        }

        [Fact]
        public void ASaveLoadsBackWhole()
        {
            mManager.SetGold(123.5);
            mManager.SetPrestige(4);
            mManager.SetWave(7);
            mManager.SetTowerTier(TowerType.Ice, 3);
            mManager.SetTowerTier(TowerType.Cannon, 2);
            mManager.SetNewTower(4, TowerType.Cannon, new Vector3(1.8f, 1.5f, 0f), 1);
            mManager.SetTowerLevel(4, 6);
            mManager.SetDoubleBoostTime(DoubleBoostType.Gold, 42);
            mManager.ForceSave();

            SaveData save = mManager.TryLoad();
            // Only Ice and Cannon tiers were set, so ArrowTowerTier stays 1. Cannon is stored as
            // SplashTowerTier and Ice as FreezeTowerTier.
            Assert.Equal((123.5, 4.0, 7, 1, 2, 3, 42), (save.Gold, save.Prestige, save.Wave, save.ArrowTowerTier, save.SplashTowerTier, save.FreezeTowerTier, save.DoubleGoldTime));
            TowerSaveData tower = save.Towers.Single();
            Assert.Equal((4, TowerType.Cannon, 6, 1.8f, 1.5f), (tower.Id, tower.Type, tower.Level, tower.Position.x, tower.Position.y));
        }

        [Fact]
        public void ABrokenSaveGivesTheDefaultGame()
        {
            // Cut-off JSON, so the load cannot read it.
            PlayerPrefs.SetString("Save_v3", "{\"Gold\":");
            SaveData save = mManager.TryLoad();
            // The default game: 60 gold, wave 1, every tier at 1 and no towers.
            Assert.Equal((60.0, 0.0, 1, 1, 1, 1), (save.Gold, save.Prestige, save.Wave, save.ArrowTowerTier, save.SplashTowerTier, save.FreezeTowerTier));
            Assert.Empty(save.Towers);
        }

        [Fact]
        public void PrestigeStartsOverAndKeepsThePrestigeCoins()
        {
            CoreGameController.Instance.CollectPrestigeCoin(5);
            mManager.SetWave(9);
            mManager.SetGold(100);
            // TotalGold counts only rises. From the start gold of 60, the rise to 100 adds 40,
            // repeating 100 adds nothing and the drop to 30 adds nothing, so the total is 40.
            mManager.SetGold(100);
            mManager.SetGold(30);
            mManager.MakePrestige();
            SaveData save = mManager.TryLoad();
            // After the prestige, wave and gold are back to the start values, the 5 prestige coins
            // are kept, and the stats still hold the reached wave 9.
            Assert.Equal((5.0, 1, 60.0), (save.Prestige, save.Wave, save.Gold));
            Assert.Equal((9, 40.0, 5.0), (save.StatData.MaxWave, save.StatData.TotalGold, save.StatData.TotalPrestige));
        }
    }

    public class OfflineManagerTests : Play
    {
        public OfflineManagerTests()
        {
            Start();
        }

        [Fact]
        public void OfflineGoldStopsAt48Hours()
        {
            ComeBackAfter(TimeSpan.FromHours(100), "1");
            // The expected amount is the one for the capped 48 hours, not for the 100 hours away.
            Assert.Equal("288 ", TextOf("OfflineGoldAmount"));
        }

        [Fact]
        public void WhereNothingWasEarnedTheStartGoldIsOffered()
        {
            ComeBackAfter(TimeSpan.FromHours(2), null);
            // No LastMinGold was stored, so the popup offers the start gold of 60.
            Assert.Equal("60 ", TextOf("OfflineGoldAmount"));
        }

        [Fact]
        public void LessThanAMinuteAwayEarnsNothing()
        {
            ComeBackAfter(TimeSpan.FromSeconds(30), "30");
            // After 30 s away the popup does not appear at all.
            Assert.Null(Named("OfflineGoldPopup"));
        }
    }

    public class CoreGameControllerTests : Play
    {
        [Fact]
        public void TheDragonLandsAtItsWaveAndWavesStopAt250()
        {
            Seed(60, wave: 4);
            Start();
            // The seeded save starts at wave 4, and no dragon exists until SendWave moves on to
            // the next wave.
            Assert.Null(Named("Dragon"));
            CoreGameController.Instance.SendWave();
            Assert.NotNull(Named("Dragon"));

            CoreGameController.Instance.CurrentWave = 250;
            CoreGameController.Instance.SendWave();
            // At wave 250, SendWave leaves the wave number unchanged.
            Assert.Equal(250, CoreGameController.Instance.CurrentWave);
        }

        [Fact]
        public void PurchasesNeedTheBalanceAndPrestigeAllowsRoundingErrors()
        {
            Start();
            Assert.False(CoreGameController.Instance.OnInGamePurchaseWithCoin(61));
            // A cost of 61 against a balance of 60 is refused and leaves the balance as it was.
            Assert.Equal(60, CoreGameController.Instance.CurrentCoin);

            CoreGameController.Instance.CurrentPrestigeCoin = 0.995;
            Assert.True(CoreGameController.Instance.OnPurchaseWithPrestigeCoin(1));
            // 0.995 is enough for a cost of 1. The second purchase fails, so the first one took
            // the coins.
            Assert.False(CoreGameController.Instance.OnPurchaseWithPrestigeCoin(1));
        }

        [Fact]
        public void EachTierHasItsTowerVisualAndTheTopTierServesAboveIt()
        {
            Start();
            // Tier 7 is above the top Cannon visual, so CannonTower3 is returned.
            Assert.Equal(new[] { "ArrowTower1", "ArrowTower3", "CannonTower3", "IceTower3" }, new[]
            {
                TowerVisualManager.Instance.GetTowerVisualViaTier(TowerType.Arrow, 1).name,
                TowerVisualManager.Instance.GetTowerVisualViaTier(TowerType.Arrow, 3).name,
                TowerVisualManager.Instance.GetTowerVisualViaTier(TowerType.Cannon, 7).name,
                TowerVisualManager.Instance.GetTowerVisualViaTier(TowerType.Ice, 3).name,
            });
        }
    }

    public class GridTests : Play
    {
        readonly GridSystem mGrid;

        public GridTests()
        {
            // Uses the map editor scene, which is expected to hold exactly one active GridSystem.
            Start(Session.MapEditorScene);
            mGrid = All<GridSystem>().Single();
        }

        [Fact]
        public void APointGivesTheCellUnderIt()
        {
            Cell[] cells = { mGrid.GetCellObject(new Vector2(-2.9f, -1.9f)), mGrid.GetCellObject(new Vector2(2.9f, 1.9f)), mGrid.GetCellObject(new Vector2(0.5f, -0.5f)) };
            // All three points fit one-unit cells counted from (-3, -2): 0.5 + 3 gives column 3
            // and -0.5 + 2 gives row 1.
            Assert.Equal(new[] { (0, 0), (5, 3), (3, 1) }, cells.Select(c => (c.Column, c.Row)));
            Assert.Equal(new Vector2(3f, 2f), mGrid.EndPoint);
        }

        [Fact]
        public void APointOutsideTheGridSelectsNothing()
        {
            mGrid.SelectTargetCell(new Vector2(3.5f, 0f));
            mGrid.SelectRow(new Vector2(0f, -2.5f));
            mGrid.SelectColoumn(new Vector2(-3f, 0f));
            // A point just to the right, one below, and one on the left edge at x = -3 all select
            // nothing.
            Assert.Empty(mGrid.SelectedCells);
        }
    }
}
