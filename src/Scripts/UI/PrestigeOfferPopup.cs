/*
 * Confirms a prestige: Open shows the offered amount and keeps it, OK passes that same amount to
 * CoreGameController.MakePrestige and hides the popup, and Cancel hides it without prestiging.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    public class PrestigeOfferPopup : MonoBehaviour
    {
        #region Public Fields

        public Text PrestigeAmountText;
        
        #endregion

        #region Private Fields

        private double mPrestigeAmount;
        
        #endregion

        #region Public Methods

        public void Open(double prestigeAmount)
        {
            // Kept so that OK applies exactly the value that was shown.
            mPrestigeAmount = prestigeAmount;
            var abbreviatedString = metaManager.current.abbreviate(mPrestigeAmount);
            PrestigeAmountText.text = abbreviatedString;
            
            gameObject.SetActive(true);
        }

        public void OnOkClicked()
        {
            CoreGameController.Instance.MakePrestige(mPrestigeAmount);
            gameObject.SetActive(false);
        }

        public void OnCancelClicked()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
