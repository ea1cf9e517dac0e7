/*
 * Shows gold earned while offline and credits it either at face value or doubled after a rewarded
 * ad. Open stores the amount, and the OK handler, the ad callback and analytics all read it later.
 * When no ad is ready at opening, the double-up button starts disabled and a once-per-second poll
 * enables it as soon as one is, then stops itself; Close also stops that poll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    public class OfflineGoldPopup : MonoBehaviour
    {
        #region Public Fields

        public Text GoldAmountText;

        public Button DoubleUpButton;

        #endregion

        #region Private Fields

        private double mGoldAmount;

        #endregion

        #region Public Methods

        public void Open(double goldAmount)
        {
            mGoldAmount = goldAmount;
            var abbreviatedString = metaManager.current.abbreviate(mGoldAmount);
            GoldAmountText.text = abbreviatedString;
            DoubleUpButton.interactable = adController.current.isIncentivizedAvailable();
            
            if(!DoubleUpButton.interactable)
            {
                // Cancelling first keeps a reopened popup from stacking a second repeating poll.
                CancelInvoke("CheckRewardedVideo");
                // First check after 1 second, then once every second.
                InvokeRepeating("CheckRewardedVideo", 1, 1f);
            }

            gameObject.SetActive(true);
        }

        public void Close()
        {
            CancelInvoke("CheckRewardedVideo");
            gameObject.SetActive(false);
        }

        public void OnOKClicked()
        {
            CoreGameController.Instance.CollectOfflineGold(mGoldAmount);
            AnalyticsManager.Current.onOfflineGoldEarned((float)mGoldAmount, false);

            Close();
        }

        public void OnDoubleUpClicked()
        {
            adController.current.showIncentivizedAd((success) => { AdFinishedCallback(success); });
            // Disabled at once so a second tap cannot request another ad while this one is
            // running.
            DoubleUpButton.interactable = false;
        }

        #endregion

        #region Private Methods

        private void AdFinishedCallback(bool success)
        {
            // A finished ad credits twice the stored amount, e.g. 500 becomes 1000; a failed ad
            // still credits the base amount, so trying the ad does not cost the player the gold.
            if (success)
            {
                var amountToSend = mGoldAmount * 2;
                Debug.LogWarning("Double up coin ad finished, give da gold! : " + amountToSend);

                CoreGameController.Instance.CollectOfflineGold(amountToSend);
                AnalyticsManager.Current.onOfflineGoldEarned((float)amountToSend, true);
                AnalyticsManager.Current.onRewaredVideo(0);
            }
            else
            {
                CoreGameController.Instance.CollectOfflineGold(mGoldAmount);
            }

            Close();
        }

        private void CheckRewardedVideo()
        {
            DoubleUpButton.interactable = adController.current.isIncentivizedAvailable();

            if (DoubleUpButton.interactable)
            {
                CancelInvoke("CheckRewardedVideo");
            }
        }
        #endregion
    }
}
