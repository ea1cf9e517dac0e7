/*
 * Offers a rewarded ad through a confirm button that is enabled only while adController reports an
 * ad available. When none is available on Open, it polls once a second until one is. A confirmed
 * ad raises OnConfirmedEvent only on success, and the popup closes whether or not the ad
 * succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    public class RewardedPopup : MonoBehaviour
    {
        #region Public Fields

        public Button ConfirmButton;

        public Button CancelButton;

        #endregion

        #region Private Fields

        #endregion

        #region Events

        public event System.Action OnConfirmedEvent;

        #endregion

        #region Unity LifeCycle

        private void Awake()
        {
            ConfirmButton.onClick.AddListener(() => { OnConfirmClicked(); });
            CancelButton.onClick.AddListener(() => { OnCancelClicked(); });
        }

        private void OnDestroy()
        {
            ConfirmButton.onClick.RemoveAllListeners();
            CancelButton.onClick.RemoveAllListeners();
        }

        #endregion

        #region Public Fields

        public void Open()
        {
            ConfirmButton.interactable = adController.current.isIncentivizedAvailable();

            if(!ConfirmButton.interactable)
            {
                // Clears any earlier poll first so that opening twice does not start two repeating
                // checks.
                CancelInvoke("CheckRewardedVideo");
                // First check after one second, then every second; the string must match the
                // method name CheckRewardedVideo.
                InvokeRepeating("CheckRewardedVideo", 1, 1f);
            }

            gameObject.SetActive(true);
        }

        public void Close()
        {
            // Stops polling so a closed popup does not keep querying ad availability.
            CancelInvoke("CheckRewardedVideo");
            gameObject.SetActive(false);
        }

        #endregion

        #region Private Fields

        private void OnConfirmClicked()
        {
            adController.current.showIncentivizedAd((success) => { AdFinishedCallback(success); });
            // Disabled right after the request so repeated taps cannot start a second ad before
            // the callback arrives.
            ConfirmButton.interactable = false;
        }

        private void OnCancelClicked()
        {
            Close();
        }

        private void CheckRewardedVideo()
        {
            ConfirmButton.interactable = adController.current.isIncentivizedAvailable();

            if (ConfirmButton.interactable)
            {
                // Polling ends once an ad is ready; the button stays enabled until it is used.
                CancelInvoke("CheckRewardedVideo");
            }
        }

        private void AdFinishedCallback(bool success)
        {
            if(OnConfirmedEvent != null && success)
            {
                OnConfirmedEvent();
            }

            Close();
        }

        #endregion
    }
}
