/*
 * Estimates the gold earned while the game was closed or paused and asks the core controller to
 * show it. While the game runs, IncreaseGoldGain adds up gold and a repeating timer turns that
 * total into a per-minute rate every 60 seconds. On pause or quit, the UTC time and that rate go
 * to PlayerPrefs. On the first Start and on resume, the saved time is compared with now, and a gap
 * of more than a minute becomes a reward. Two flags make saving and comparing take turns, so each
 * runs once per pause cycle.
 */
using System;
using UnityEngine;

namespace FenbeTor
{
    // This class manages the offline progress of the game.
    public class OfflineManager : MonoBehaviour
    {
        private const string DateSaveStr = "DateSaveStr";
        private const string LastMinGoldStr = "LastMinGold";
        /// <summary>
        /// It is static, so the launch comparison runs once even if another instance starts later.
        /// </summary>
        private static bool mStarted = false;

        private bool mIsJustCompared;
        private bool mIsJustSaved;
        private double mGoldEarnedInLastMin;
        private double mSavedGoldLastMin;

        private readonly TimeSpan MinTimeDif = TimeSpan.FromSeconds(60);

        void Start()
        {
            if (!mStarted)
            {
                CompareTime();
                mStarted = true;
            }

            // Cancels earlier repeating calls on this component so that restarts don't stack
            // timers; the first roll-over comes 5 seconds in, then every 60 seconds.
            CancelInvoke();
            InvokeRepeating("StoreLastMinGold", 5,60);
        }

        private void OnApplicationQuit()
        {
            TrySaveTime();
            mIsJustCompared = false;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                TrySaveTime();
                mIsJustCompared = false;
            }
            else
            {
                // A resume compares only after Start has run, because Start does the launch
                // comparison.
                if (mStarted)
                    CompareTime();
            }
        }

        // Call this method whenever you want save time, e.g when the player bought some item.
        public void ForceSave()
        {
            SaveTime();
        }

        // Call this method whenever you want to make prestige. 
        // Note that this method doesn't reset the prestige of the game and should be called when player start a new session. 
        public void MakePrestige()
        {
            // Stores the current time and a zero rate, so the next comparison measures from now
            // with no recorded rate.
            mSavedGoldLastMin = 0;
            mGoldEarnedInLastMin = 0;

            PlayerPrefs.SetString(DateSaveStr, DateTime.UtcNow.ToBinary().ToString());
            PlayerPrefs.SetString(LastMinGoldStr, mSavedGoldLastMin.ToString("R"));
            PlayerPrefs.Save();
        }

        public void IncreaseGoldGain(double increaseAmount)
        {
            mGoldEarnedInLastMin += increaseAmount;
        }

        private void StoreLastMinGold()
        {
            // Example: if 120 gold came in over the last minute, the saved rate becomes 120 and
            // the count restarts at 0.
            mSavedGoldLastMin = mGoldEarnedInLastMin;
            mGoldEarnedInLastMin = 0;
        }

        /// <summary>
        /// Reads the rate from PlayerPrefs, not from memory. A missing or unreadable value, or a
        /// result of zero or less, falls back to the startGold meta value.
        /// </summary>
        private double CalculateOfflineGoldEarning(TimeSpan offlineTime)
        {
            double result = 0;
            string valueStr = PlayerPrefs.GetString(LastMinGoldStr, string.Empty);

            if (!string.IsNullOrEmpty(valueStr))
            {
                try
                {
                    var goldGainLastMin = Convert.ToDouble(valueStr);
                    // Example: 5 days offline is 7200 minutes and is clamped to 2880; 3 hours
                    // stays at 180.
                    var differentInMinutes = offlineTime.TotalMinutes;

                    // Max offline is 2(Days)X24(Hours)X60(Minutes) = 48 hours
                    differentInMinutes = differentInMinutes > 2880 ? 2880 : differentInMinutes;

                    result = metaManager.current.calculateOfflineGold(goldGainLastMin, differentInMinutes);
                }
                catch
                {
                    Debug.LogError("Can't convert to double: " + valueStr);
                }
            }

            if (result <= 0)
            {
                result = metaManager.current.getFloatMeta("global:startGold");
            }

            return result;
        }

        /// <summary>
        /// With nothing stored, the saved time defaults to now, so a first launch has no gap and no
        /// reward.
        /// </summary>
        private void CompareTime()
        {
            if (mIsJustCompared) { return; }

            mIsJustCompared = true;
            mIsJustSaved = false;

            DateTime dateSave = LoadSavedTime();

            TimeSpan timeApart = DateTime.UtcNow.Subtract(dateSave);
            int compare = timeApart.CompareTo(this.MinTimeDif);
            if (compare > 0)
            {
                //We offline for a minute
                double earingGold = CalculateOfflineGoldEarning(timeApart);
                if (earingGold > 0)
                {
                    // Asking core controller to show offline gold earning.
                    CoreGameController.Instance.ShowOfflineGoldGain(earingGold);
                }
            }
        }

        private DateTime LoadSavedTime()
        {
            DateTime result = DateTime.UtcNow;
            string dateStr = PlayerPrefs.GetString(DateSaveStr, string.Empty);
            if (!string.IsNullOrEmpty(dateStr))
            {
                try
                {
                    // Reverses the ToBinary encoding from SaveTime; on a parse error the time
                    // stays at now.
                    result = DateTime.FromBinary(Convert.ToInt64(dateStr));
                }
                catch
                {
                    Debug.LogError("Invalid time format: " + dateStr);
                }
            }
            return result;
        }

        private void TrySaveTime()
        {
            if (!mIsJustSaved)
            {
                mIsJustSaved = true;
                SaveTime();
            }
        }

        private void SaveTime()
        {
            PlayerPrefs.SetString(DateSaveStr, DateTime.UtcNow.ToBinary().ToString());

            // If no minute has rolled over yet, uses the gold counted so far; a zero rate leaves
            // the earlier stored rate in place.
            mSavedGoldLastMin = mSavedGoldLastMin > 0 ? mSavedGoldLastMin : mGoldEarnedInLastMin;
            if (mSavedGoldLastMin > 0)
            {
                PlayerPrefs.SetString(LastMinGoldStr, mSavedGoldLastMin.ToString("R"));
            }

            PlayerPrefs.Save();
        }
    }
}
