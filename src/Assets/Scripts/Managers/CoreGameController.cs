/*
 * Singleton that holds the player's gold, prestige and hard currency plus the current wave, and
 * drives the session's flow. The property setters write each change to SaveLoadManager and refresh
 * the UI and the upgrade buy states. LoadSaveData writes the backing fields directly, so loading
 * never saves back or fires those setter side effects. A finished wave is saved, and SendWave runs
 * two seconds later behind a re-entry flag. A prestige resets the saves, keeps its result in
 * static fields, runs three timed steps and reloads the scene, and the next Start shows the result
 * popup.
 */
using GalriLor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenbeTor
{
    public class CoreGameController : MonoBehaviour
    {
        #region Fields

        public static CoreGameController Instance = null;

        public SessionState CurrentSessionState;
        public UpgradeUI UpgradeWindow;

        public GameWorld CurrentGameWorld;
        /// <summary>
        /// From this wave on, the game world lands, both when a session starts and on each new
        /// wave.
        /// </summary>
        public int DragonLandingWave;

        List<ICurrencyProvider> CurrencyProviders = new List<ICurrencyProvider>();

        [SerializeField]
        private double mCurrentCoin;
        /// <summary>
        /// One-shot flag consumed by the next CurrentCoin assignment; only the collect paths set
        /// it, so purchases and theft update the UI without the collect animation.
        /// </summary>
        private bool mMakeGoldCollectAnim = false;
        [SerializeField]
        private double mCurrentPrestigeCoin;
        [SerializeField]
        private double mCurrentHardCoin;
        [SerializeField]
        private int mCurrentWave;

        private SaveLoadManager mSaveLoadMan;
        private OfflineManager mOfflineMan;

        #endregion


        #region Properties

        public double CurrentCoin
        {
            get { return mCurrentCoin; }
            set
            {
                mCurrentCoin = value;
                mSaveLoadMan.SetGold(mCurrentCoin);

                // Reads the flag, then clears it, so it animates at most one update.
                InGameUI.Instance.UpdateGoldAmount(CurrentCoin, mMakeGoldCollectAnim);
                mMakeGoldCollectAnim = false;

                UpgradeWindow.UpdateCanBuyState(UpgradeCategoryType.ByGold);
            }
        }
        public double CurrentPrestigeCoin
        {
            get { return mCurrentPrestigeCoin; }
            set
            {
                mCurrentPrestigeCoin = value;
                mSaveLoadMan.SetPrestige(mCurrentPrestigeCoin);

                // Unlike the gold setter, this one leaves the prestige UI to the callers.
                UpgradeWindow.UpdateCanBuyState(UpgradeCategoryType.ByPrestige);
            }
        }

        public double CurrentHardCoin
        {
            get { return mCurrentHardCoin; }
            set
            {
                mCurrentHardCoin = value;
                mSaveLoadMan.SetHard(mCurrentHardCoin);

                UpgradeWindow.UpdateCanBuyState(UpgradeCategoryType.ByHard);
            }
        }
        public int CurrentWave
        {
            get { return mCurrentWave; }
            set
            {
                mCurrentWave = value;
                mSaveLoadMan.SetWave(mCurrentWave);

                InGameUI.Instance.SetWaveText(mCurrentWave);
            }
        }
        /// <summary>
        /// Always 1 or 2: it is set to 1 on load and toggled by the boost methods.
        /// </summary>
        public double DoubleDamageBoost { get; private set; }
        public double DoubleGoldBoost { get; private set; }

        #endregion


        #region Private Fields

        /// <summary>
        /// Static so the values survive the scene reload in EndPrestige and reach the next
        /// instance's Start.
        /// </summary>
        private static bool mPrestigeFlag = false;
        private static double mEarnedPrestigeCoin = 0;

        /// <summary>
        /// Read from the save once and never refreshed by SetDoubleBoostSeconds.
        /// </summary>
        private int mSavedDoubleDamageSeconds, mSavedDoubleGoldSeconds;

        #endregion


        #region Unity Flow

        void Awake()
        {
            Instance = this;

            // Both managers must sit on this same GameObject.
            mSaveLoadMan = GetComponent<SaveLoadManager>();
            mOfflineMan = GetComponent<OfflineManager>();

            // 30 fps to save battery
            Application.targetFrameRate = 30;
        }

        void Start()
        {
            adController.current.Init();

            LoadSaveData();
            CreateSession();

            if (mPrestigeFlag)
            {
                // Runs after LoadSaveData, so the popup appears over the freshly reset save state.
                InGameUI.Instance.OpenPrestigeResultPopup(mEarnedPrestigeCoin);
                mPrestigeFlag = false;
                mEarnedPrestigeCoin = 0;
            }
        }

        #endregion


        #region Public Methods

        public void RegisterCurrencyProviders(ICurrencyProvider provider)
        {
            if (CurrencyProviders == null)
                CurrencyProviders = new List<ICurrencyProvider>();

            CurrencyProviders.Add(provider);
        }

        #endregion


        #region Private Methods

        void LoadSaveData()
        {
            var save = mSaveLoadMan.TryLoad();

            // Assigns the backing fields so nothing is saved back; the UI calls below stand in for
            // the setter refreshes, though upgrade buy states are not refreshed here.
            mCurrentCoin = save.Gold;
            mCurrentWave = save.Wave;
            mCurrentPrestigeCoin = save.Prestige;
            mCurrentHardCoin = save.Hard;
            mSavedDoubleDamageSeconds = save.DoubleDamageTime;
            mSavedDoubleGoldSeconds = save.DoubleGoldTime;
            DoubleDamageBoost = 1;
            DoubleGoldBoost = 1;

            InGameUI.Instance.UpdateGoldAmount(mCurrentCoin, false);
            InGameUI.Instance.UpdatePrestigeAmount(mCurrentPrestigeCoin);
            InGameUI.Instance.SetWaveText(mCurrentWave);
            EntityManager.Instance.InitTier(TowerType.Arrow, save.ArrowTowerTier); 
            // The Cannon tier is read from the splash field and the Ice tier from the freeze
            // field.
            EntityManager.Instance.InitTier(TowerType.Cannon, save.SplashTowerTier); 
            EntityManager.Instance.InitTier(TowerType.Ice, save.FreezeTowerTier);


            foreach (TowerSaveData tower in save.Towers)
            {
                // The point is disabled before the tower is recreated so it can't be built on
                // twice.
                MapManager.Instance.DisableTowerPoint(tower.Id);
                EntityManager.Instance.CreateTower(tower.Id, tower.Level, tower.Position, tower.Type);
            }
        }
        
        public void ShowOfflineGoldGain(double offlineGold)
        {
            InGameUI.Instance.OpenOfflineGoldEarnedPopup(offlineGold);
        }

        void CreateSession()
        {
            WaveManager.Instance.BuildWave(CurrentWave);

            if (CurrentWave >= DragonLandingWave)
            {
                CurrentGameWorld.Land();
            }
        }

        public void BuildTower(TowerPoint tp, TowerType tType)
        {
            // A new tower is created in the scene and recorded in the save at the same default
            // level.
            EntityManager.Instance.CreateTower(tp.Id, SaveLoadManager.DefaultSessionLevel, tp.transform.position, tType);
            mSaveLoadMan.SetNewTower(tp.Id, tType, tp.transform.position, SaveLoadManager.DefaultSessionLevel);

            AnalyticsManager.Current.onTowerBuild(tType, tp.Id);
        }

        public void SaveTowerLevel(int id, int sessionLevel)
        {
            mSaveLoadMan.SetTowerLevel(id, sessionLevel);
        }

        public void WarmNextWave()
        {

        }

        /// <summary>
        /// True from WaveSucceded until SendWave finishes, so further success calls during the 2 s
        /// gap are ignored.
        /// </summary>
        public bool nextWaveOnProcess = false;
        public void WaveSucceded()
        {
            if (nextWaveOnProcess) return;

            nextWaveOnProcess = true;
            // Both saves are forced before the transition, so a quit during it keeps the finished
            // wave.
            mSaveLoadMan.ForceSave();
            mOfflineMan.ForceSave();
            InGameUI.Instance.StartWaveTransiton();
            Invoke("SendWave", 2f);


            AnalyticsManager.Current.onWaveEnd(this.CurrentWave);
        }

        public void SendWave()
        {
            // The increment goes through the setter, so at wave 250 the value 251 is saved and
            // shown and then the clamp sets it back to 250, repeating the last wave.
            CurrentWave++;

            if (CurrentWave > 250)
            {
                CurrentWave = 250;
            }

            WaveManager.Instance.BuildWave(CurrentWave);

            // Cleared only after the new wave is built, which keeps the guard up for the whole
            // transition.
            nextWaveOnProcess = false;

            if (CurrentWave >= DragonLandingWave)
            {
                CurrentGameWorld.Land();
            }
        }

        public void CollectGold(double profit)
        {
            mMakeGoldCollectAnim = true;
            // The compound assignment reads the getter and calls the setter once, giving one save
            // and one UI update.
            CurrentCoin += profit;
            mOfflineMan.IncreaseGoldGain(profit);

            OnCollectCoin();
        }

        public void CollectOfflineGold(double gold)
        {
            mMakeGoldCollectAnim = true;
            // Offline gold skips the offline manager's gain tracking and the currency providers.
            CurrentCoin += gold;
        }

        void OnCollectCoin()
        {
            for (int i = 0; i < CurrencyProviders.Count; i++)
                CurrencyProviders[i].OnCoinAmountChanged();
        }

        public void GoldStolen()
        {
            double amount = metaManager.current.calculateStealAmount(CurrentCoin);
            
            // If this goes negative, the setter first saves the negative value and then saves 0;
            // the popup still shows the full computed amount.
            CurrentCoin -= amount;

            if (CurrentCoin < 0)
            {
                CurrentCoin = 0;
            }

            InGameUI.Instance.ShowGoldStole(amount);
        }

        public bool OnInGamePurchaseWithCoin(double amount)
        {
            if (CheckBalance(amount))
            {
                DebitCoin(amount);
                return true;
            }

            return false;
        }

        public bool CheckBalance(double amount)
        {
            // An exact balance passes: with 100 coins, a cost of 100 succeeds.
            return (amount <= CurrentCoin);
        }

        void DebitCoin(double amount)
        {
            CurrentCoin -= amount;
        }

        public void CollectPrestigeCoin(double amount)
        {
            CurrentPrestigeCoin += amount;
            InGameUI.Instance.UpdatePrestigeAmount(CurrentPrestigeCoin);
        }

        public bool OnPurchaseWithPrestigeCoin(double amount)
        {
            // Prestige uses a tolerance helper, unlike the plain comparison that gold uses.
            if (Extensions.IsAlmostEqualOrSmaller(amount,CurrentPrestigeCoin))
            {
                CurrentPrestigeCoin -= amount;
                InGameUI.Instance.UpdatePrestigeAmount(CurrentPrestigeCoin);
                return true;
            }

            return false;
        }

        public void UpgradeTowerTier(TowerType tType)
        {
            EntityManager.Instance.UpgradeTowerTierLevel(tType);
            // The tier is read back after the upgrade, so the save stores whatever EntityManager
            // settled on.
            int tier = EntityManager.Instance.GetTier(tType);
            mSaveLoadMan.SetTowerTier(tType, tier);
        }

        public void MakePrestige(double prestigeAmount)
        {
            // Both saves are reset before the timed steps, so a reload or quit from here on starts
            // from the reset state.
            mSaveLoadMan.MakePrestige();
            mOfflineMan.MakePrestige();

            mEarnedPrestigeCoin = prestigeAmount;
            mPrestigeFlag = true;

            AnalyticsManager.Current.onPrestigeWave(this.CurrentWave);

            CurrentGameWorld.StartPrestigeAction();

            Invoke("MidPrestige", 0.7f);
            // The times are offsets from now: if the two animation times add up to 3 s, the kill
            // runs at 3 s and the reload at 5 s, while MidPrestige runs at 0.7 s.
            Invoke("PrestigeKill", CurrentGameWorld.DragonAnimInvokeTime + CurrentGameWorld.SpawnerAnimInvokeTime);
            Invoke("EndPrestige", CurrentGameWorld.DragonAnimInvokeTime + CurrentGameWorld.SpawnerAnimInvokeTime + 2);
        }

        void MidPrestige()
        {
            WaveManager.Instance.Run();
        }

        void PrestigeKill()
        {
            WaveManager.Instance.PrestigeKillAll();
        }

        void EndPrestige()
        {
            int idx = SceneManager.GetActiveScene().buildIndex;
            // Reloads the current scene, which creates a new controller whose Start reads the
            // static prestige fields.
            SceneManager.LoadScene(idx);
        }
        #endregion

        #region Boost Methods

        public void ActivateDoubleBoost(DoubleBoostType boostType)
        {
            if (boostType == DoubleBoostType.Damage)
            {
                DoubleDamageBoost = 2;
                // Towers are refreshed so their stats pick up the changed multiplier right away.
                EntityManager.Instance.UpdateTowerMetas();
            }
            else if (boostType == DoubleBoostType.Gold)
            {
                DoubleGoldBoost = 2;
            }
        }

        public void DeactivateDoubleBoost(DoubleBoostType boostType)
        {
            if (boostType == DoubleBoostType.Damage)
            {
                DoubleDamageBoost = 1;
                EntityManager.Instance.UpdateTowerMetas();
            }
            else if (boostType == DoubleBoostType.Gold)
            {
                DoubleGoldBoost = 1;
            }
        }

        public void SetDoubleBoostSeconds(DoubleBoostType boostType, int seconds)
        {
            // Only the save is written; GetSavedDoubleBoostSeconds keeps returning the value
            // loaded at start.
            mSaveLoadMan.SetDoubleBoostTime(boostType, seconds);
        }

        public int GetSavedDoubleBoostSeconds(DoubleBoostType boostType)
        {
            // Any boost type other than damage or gold returns 0.
            int ret = 0;

            if (boostType == DoubleBoostType.Damage)
            {
                ret = mSavedDoubleDamageSeconds;
            }
            else if (boostType == DoubleBoostType.Gold)
            {
                ret = mSavedDoubleGoldSeconds;
            }

            return ret;
        }
        #endregion
    }
}
