/*
 * Keeps the game's save state as one SaveData object, stored as JSON under a single PlayerPrefs
 * key. TryLoad must run first: it reads the stored JSON or builds defaults. After that, every
 * setter changes that object in memory, updates the running statistics and marks it dirty. Data is
 * written only through TrySave, on pause, quit, ForceSave or prestige, and only when something
 * changed. A prestige rebuilds the defaults but keeps the prestige amount and the statistics.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    /// <summary>
    /// Serializable so that JsonUtility writes it inside the Towers list; Id is the key that
    /// SetNewTower and SetTowerLevel search by.
    /// </summary>
    [System.Serializable]
    public class TowerSaveData
    {
        public int Id;
        public TowerType Type;
        public int Level;
        public Vector3 Position;


    }

    /// <summary>
    /// Lifetime statistics; MakePrestige carries this object over the reset.
    /// </summary>
    [System.Serializable]
    public class StatisticsData
    {
        public double MaxGold;
        public double MaxPrestige;
        public double TotalGold;
        public double TotalPrestige;
        public int MaxWave;
        public long MaxSessionTime; //Max time of a session in minutes
        public long TotalSessionTime; //Total time of player's session in minutes
    }

    [System.Serializable]
    public class SaveData
    {
        public double Gold;
        public double Prestige;
        public double Hard;
        public int Wave;        //Current wave.
        public int ArrowTowerTier;  //Current tier (level) of the arrow tower.
        public int SplashTowerTier;
        public int FreezeTowerTier;
        public int DoubleDamageTime;
        public int DoubleGoldTime;

        public StatisticsData StatData;
        public List<TowerSaveData> Towers;

        /// <summary>
        /// Creates the tower list and the statistics so a new SaveData starts with both.
        /// </summary>
        public SaveData()
        {
            Towers = new List<TowerSaveData>();
            StatData = new StatisticsData();
        }
    }

    //This class manages saving and loading of the game's data.
    public class SaveLoadManager : MonoBehaviour
    {
        public const int DefaultSessionLevel = 1;
        public const int DefaultTierLevel = 1;
        public const int DefaultWave = 1;
        public const int DefaultPrestige = 0;

        /// <summary>
        /// Load reads this same key, so changing it leaves earlier saves unread.
        /// </summary>
        private const string SaveStr = "Save_v3";
        private SaveData mSaveData;

        private bool mIsDirty;
        /// <summary>
        /// Counts SetGold calls to space out max-gold analytics reports.
        /// </summary>
        private int mAnalyticsGoldLockCounter;

        public bool SaveActive = true;

        void OnApplicationQuit()
        {
            // Adds whole minutes since startup, so 125 seconds gives 2. It also marks the data
            // dirty, so the quit save writes.
            SetSessionTime((int)(Time.time / 60));
            TrySave();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                TrySave();
            }
        }

        public SaveData TryLoad()
        {
            SaveActive = true;
            if (SaveActive)
            {
                mSaveData = Load();
            }

            // A null from Load, whether no save exists or the JSON is unreadable, leads to default
            // data. The dirty flag is cleared next, so nothing is written until a setter runs.
            if (mSaveData == null)
            {
                // First time user play. Or there's an error when loading save and we will reset the game.
                CreateDefaultSaveData();
            }

            mIsDirty = false;

            return mSaveData;
        }

        public void ForceSave()
        {
            TrySave();
        }

        public void SetGold(double goldAmount)
        {
            // TotalGold grows only by increases: holding 100 and setting 150 adds 50, and then
            // dropping to 120 adds nothing.
            mSaveData.StatData.TotalGold += System.Math.Max(0d, goldAmount - mSaveData.Gold);
            mSaveData.Gold = goldAmount;

            if (goldAmount > mSaveData.StatData.MaxGold)
            {
                mSaveData.StatData.MaxGold = goldAmount;

                // Every call raises the counter, and a new maximum is reported only when the
                // counter is above 10, which resets it. This keeps rapid gold growth to few
                // analytics events.
                if (mAnalyticsGoldLockCounter > 10)
                {
                    AnalyticsManager.Current.onMaxGold((float)goldAmount);
                    mAnalyticsGoldLockCounter = 0;
                }
            }

            mAnalyticsGoldLockCounter++;
            mIsDirty = true;
        }

        public void SetPrestige(double prestigeAmount)
        {
            mSaveData.StatData.TotalPrestige += System.Math.Max(0d, prestigeAmount - mSaveData.Prestige);
            mSaveData.Prestige = prestigeAmount;

            if (prestigeAmount > mSaveData.StatData.MaxPrestige)
            {
                mSaveData.StatData.MaxPrestige = prestigeAmount;
                // Unlike gold, every new maximum prestige is reported.
                AnalyticsManager.Current.onMaxPrestige((float)prestigeAmount);
            }

            mIsDirty = true;
        }

        public void SetHard(double hardAmount)
        {
            mSaveData.Hard = hardAmount;
            mIsDirty = true;
        }

        public void SetWave(int wave)
        {
            mSaveData.Wave = wave;
            if (wave > mSaveData.StatData.MaxWave)
            {
                mSaveData.StatData.MaxWave = wave;
                AnalyticsManager.Current.onMaxWave(wave);
            }

            mIsDirty = true;
        }

        public void SetSessionTime(int sessionTimeMin)
        {
            // Adds to the total instead of replacing it.
            mSaveData.StatData.TotalSessionTime += sessionTimeMin;
            mIsDirty = true;
        }

        public void SetTowerTier(TowerType tType, int tier)
        {
            // Cannon sets the splash tier and Ice the freeze tier; other types change nothing but
            // still mark the data dirty.
            switch (tType)
            {
                case TowerType.Arrow:
                    mSaveData.ArrowTowerTier = tier;
                    break;
                case TowerType.Ice:
                    mSaveData.FreezeTowerTier = tier;
                    break;
                case TowerType.Cannon:
                    mSaveData.SplashTowerTier = tier;
                    break;
                default:
                    break;
            }

            mIsDirty = true;
        }

        public void SetNewTower(int towerId, TowerType towerType, Vector3 position, int level)
        {
            // Updates the entry with this Id or adds one, so repeated calls for one Id keep a
            // single entry.
            TowerSaveData data = mSaveData.Towers.Find(x => x.Id == towerId);
            if (data == null)
            {
                data = new TowerSaveData();
                data.Id = towerId;
                mSaveData.Towers.Add(data);
            }

            data.Type = towerType;
            data.Level = level;
            data.Position = position;

            mIsDirty = true;
        }

        public void SetTowerLevel(int towerId, int level)
        {
            TowerSaveData data = mSaveData.Towers.Find(x => x.Id == towerId);

            // An unknown Id only logs a warning and leaves the dirty flag as it was.
            if(data != null)
            {
                data.Level = level;
                mIsDirty = true;
            }
            else
            {
                Debug.LogWarning("Tower not found: " + towerId);
            }
        }

        public void SetDoubleBoostTime(DoubleBoostType boostType, int seconds)
        {
            // Other boost types are ignored and leave the dirty flag unchanged.
            if(boostType == DoubleBoostType.Damage)
            {
                mSaveData.DoubleDamageTime = seconds;
                mIsDirty = true;
            }
            else if(boostType == DoubleBoostType.Gold)
            {
                mSaveData.DoubleGoldTime = seconds;
                mIsDirty = true;
            }
        }

        public void MakePrestige()
        {
            double prestige = CoreGameController.Instance.CurrentPrestigeCoin;
            // The statistics are kept before CreateDefaultSaveData replaces mSaveData. SetPrestige
            // runs while the new StatisticsData is in place, so its total and maximum updates go
            // to that object, which the next line replaces with the kept statistics. SetPrestige
            // also marks the data dirty, so TrySave writes the reset at once.
            StatisticsData statData = mSaveData.StatData;
            CreateDefaultSaveData();
            SetPrestige(prestige);
            mSaveData.StatData = statData;
            TrySave();
        }

        private void CreateDefaultSaveData()
        {
            mSaveData = new SaveData();

            // Starting gold comes from the same meta value that the offline fallback uses.
            mSaveData.Gold = metaManager.current.getFloatMeta("global:startGold");
            mSaveData.Prestige = DefaultPrestige;
            mSaveData.Wave = DefaultWave;

            mSaveData.ArrowTowerTier = DefaultTierLevel;
            mSaveData.SplashTowerTier = DefaultTierLevel;
            mSaveData.FreezeTowerTier = DefaultTierLevel;
            mSaveData.DoubleDamageTime = 0;
            mSaveData.DoubleGoldTime = 0;

            mSaveData.Towers = new List<TowerSaveData>();
        }

        private void TrySave()
        {
            // Skips writing when saving is off, nothing changed, or no data is loaded.
            if (SaveActive && mIsDirty && mSaveData != null)
            {
                Save();
                mIsDirty = false;
            }
        }

        private void Save()
        {
            string jsonStr = JsonUtility.ToJson(mSaveData);
            PlayerPrefs.SetString(SaveStr, jsonStr);
            PlayerPrefs.Save();
        }

        private SaveData Load()
        {
            string jsonStr = PlayerPrefs.GetString(SaveStr, string.Empty);
            SaveData result = null;
            if (!jsonStr.Equals(string.Empty))
            {

                // A parse failure is logged and gives null, so TryLoad falls back to defaults.
                try
                {
                    result = JsonUtility.FromJson<SaveData>(jsonStr);
                }
                catch
                {
                    Debug.Log("ERROR: Can't de-serialize json str, " + jsonStr);
                }

            }

            return result;
        }

    }
}
