/*
 * Shows the prestige coin amount from a completed prestige and, when OK is pressed, credits that
 * stored amount through CoreGameController.CollectPrestigeCoin before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    /// <summary>
    /// PrestigeResultPopup.cs
    /// <para>Description : A popup just shows the screen after nuke, cathces pst coin.</para>
    /// </summary>
    public class PrestigeResultPopup : MonoBehaviour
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
            mPrestigeAmount = prestigeAmount;
            var abbreviatedString = metaManager.current.abbreviate(mPrestigeAmount);
            PrestigeAmountText.text = abbreviatedString;

            gameObject.SetActive(true);
        }

        public void OnOkClicked()
        {
            // Crediting happens only here; the amount is held in mPrestigeAmount from Open until
            // OK is pressed.
            CoreGameController.Instance.CollectPrestigeCoin(mPrestigeAmount);
            gameObject.SetActive(false);
        }
        #endregion
    }
}
