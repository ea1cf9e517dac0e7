/*
 * Runs a timed 2X boost of one DoubleBoostType, driven by rewarded popups and the saved state kept
 * in CoreGameController. Clicking the idle button opens the matching popup, and its confirm event
 * calls Activate. Activate locks the button, tells the controller the boost is on and starts a
 * once-per-second countdown that saves the remaining seconds on every tick. When the count runs
 * out, or no seconds were saved at start, Deactivate restores the idle state, stores zero and
 * switches the boost off.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    public class DoubleBoost : MonoBehaviour
    {
        public Button BoostButton;
        public Text BoostText;
        public DoubleBoostType BoostType;
        /// <summary>
        /// Both popups' confirm events reach every DoubleBoost, so the handlers check BoostType and
        /// only the instance of the matching type reacts.
        /// </summary>
        public RewardedPopup DoubeDamagePopup;
        public RewardedPopup DoubleGoldPopup;

        private const int MaxSeconds = 300;
        private const string DeactivatedTitle = "2X";

        private bool mIsBoostActive;
        private int mSecondsLeft;

        private void Awake()
        {
            BoostButton.onClick.AddListener(() => { OnBoostClick(); });

            DoubeDamagePopup.OnConfirmedEvent += OnDamageBoostConfirmed;
            DoubleGoldPopup.OnConfirmedEvent += OnGoldBoostConfirmed;

            InitDefaults();
        }

        private void OnDestroy()
        {
            BoostButton.onClick.RemoveAllListeners();

            try
            {
                DoubeDamagePopup.OnConfirmedEvent -= OnDamageBoostConfirmed;
                DoubleGoldPopup.OnConfirmedEvent -= OnGoldBoostConfirmed;
            }
            catch
            {
                Debug.LogError("ERROR: Error unsubscribing from events. DoubleBoost");
            }

        }

        private void Start()
        {
            // Invoke finds the method by its name string, so renaming GetBoostStatus would
            // silently stop a saved boost from being restored.
            Invoke("GetBoostStatus", 0.1f);
        }

        private void InitDefaults()
        {
            BoostButton.interactable = true;
            mIsBoostActive = false;
            mSecondsLeft = 0;
            BoostText.text = DeactivatedTitle;
        }

        private void GetBoostStatus()
        {
            // A positive saved value resumes the countdown where it was left, while zero or below
            // ends the boost.
            var savedSeconds = CoreGameController.Instance.GetSavedDoubleBoostSeconds(BoostType);
            if (savedSeconds > 0)
            {
                Activate(savedSeconds);
            }
            else
            {
                Deactivate();
            }
        }

        private void Activate(int seconds)
        {
            mIsBoostActive = true;
            BoostButton.interactable = false;
            mSecondsLeft = seconds;
            CoreGameController.Instance.ActivateDoubleBoost(BoostType);

            StartCoroutine(BoostRoutine());
        }

        void OnDamageBoostConfirmed()
        {
            if (BoostType == DoubleBoostType.Damage)
            {
                Activate(MaxSeconds);
                AnalyticsManager.Current.onRewaredVideo(1);
            }
        }

        void OnGoldBoostConfirmed()
        {
            if (BoostType == DoubleBoostType.Gold)
            {
                Activate(MaxSeconds);
                AnalyticsManager.Current.onRewaredVideo(2);
            }
        }

        private void Deactivate()
        {
            InitDefaults();
            CoreGameController.Instance.SetDoubleBoostSeconds(BoostType, 0);
            CoreGameController.Instance.DeactivateDoubleBoost(BoostType);
        }

        private IEnumerator BoostRoutine()
        {
            while (mSecondsLeft >= 0)
            {
                var timeSpan = TimeSpan.FromSeconds(mSecondsLeft);
                // Example: starting from 300, the first tick shows 05:00 and saves 299. The loop
                // runs while the count is zero or more, so the last tick shows 00:00 before
                // Deactivate.
                BoostText.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
                mSecondsLeft--;
                CoreGameController.Instance.SetDoubleBoostSeconds(BoostType, mSecondsLeft);
                yield return new WaitForSeconds(1f);
            }

            Deactivate();
        }

        private void OnBoostClick()
        {

            // While a boost runs, the click is ignored, and a BoostType other than Damage or Gold
            // opens nothing.
            if (mIsBoostActive == false)
            {
                if (BoostType == DoubleBoostType.Damage)
                {
                   DoubeDamagePopup.Open();
                }
                else if (BoostType == DoubleBoostType.Gold)
                {
                    DoubleGoldPopup.Open();
                }
            }
        }
    }
}
