/*
 * One upgrade card with its title, level, effect, cost texts and a buy button. InitAsTowerItem
 * sets the type, title, card sprite and buy callback, and UpdateCanBuy enables the button from the
 * current currency. A click passes the item itself to the callback, so one handler can serve many
 * cards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GalriLor;

namespace FenbeTor
{
    /// <summary>
    /// UpgradeItem.cs
    /// <para>Description : Single upgrade item UI component.</para>
    /// </summary>
    public class UpgradeItem : MonoBehaviour
    {
        #region Public Fields

        [Header("CardSprites")]

        public Sprite ArrowTowerSprite;
        public Sprite FreezeTowerSprite;
        public Sprite SplashTowerSprite;

        [Header("PrefabRefs")]
        public Image UpgradeCardImage;
        public Text TitleText;
        public Text CurrentLevelText;
        public Text EffectText;
        public Text CostDescText;
        public Text CostText;

        public Button BuyButton;
        #endregion

        #region Public Properties

        public UpgradeType UpType { get; private set; }

        public TowerType TowType { get; private set; }

        /// <summary>
        /// A fresh Guid is made in each Awake, so every card instance gets its own Id even when
        /// type and title match.
        /// </summary>
        public Guid Id { get; private set; }

        public string Title
        {
            get { return TitleText.text; }
            private set { TitleText.text = value; }
        }

        public string Effect
        {
            get { return EffectText.text; }
            set { EffectText.text = value; }
        }

        public string CurrentLevel
        {
            get { return CurrentLevelText.text; }
            set { CurrentLevelText.text = value; }
        }

        public string CostDesc
        {
            get { return CostDescText.text; }
            set { CostDescText.text = value; }
        }

        public string CostString
        {
            get { return CostText.text; }
            set { CostText.text = value; }
        }

        /// <summary>
        /// This is the number UpdateCanBuy compares; CostString is only the shown text, and the two
        /// are set separately.
        /// </summary>
        public double CostAmount { get; set; }

        #endregion

        #region Private Fields

        private Action<UpgradeItem> OnBuyItem;

        #endregion

        #region Unity LifeCycle

        private void Awake()
        {
            Id = Guid.NewGuid();
            BuyButton.onClick.AddListener(OnBuyButtonClicked);
        }

        private void OnDestroy()
        {
            BuyButton.onClick.RemoveAllListeners();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// A tower type outside the three handled cases leaves the card sprite unchanged.
        /// </summary>
        public void InitAsTowerItem(TowerType towerType, string title, Action<UpgradeItem> BuyItemCallback)
        {
            UpType = UpgradeType.Tower;
            TowType = towerType;
            Title = title;
            OnBuyItem = BuyItemCallback;

            switch (TowType)
            {
                case TowerType.Arrow:
                    UpgradeCardImage.sprite = ArrowTowerSprite;
                    break;
                case TowerType.Ice:
                    UpgradeCardImage.sprite = FreezeTowerSprite;
                    break;
                case TowerType.Cannon:
                    UpgradeCardImage.sprite = SplashTowerSprite;
                    break;
                default:
                    break;
            }
        }

        public void UpdateCanBuy(double currentCurrencyAmount)
        {
            // Starts disabled and is enabled only when the cost fits, so every call fully decides
            // the button state.
            BuyButton.interactable = false;
            
            // Cost counts as affordable when below the currency or within 0.01 of it: cost 100
            // with 99.995 passes, with 99.98 it fails.
            if (CostAmount.IsAlmostEqualOrSmaller(currentCurrencyAmount))
            {
                BuyButton.interactable = true;
            }
        }
        #endregion

        #region Private Methods

        private void OnBuyButtonClicked()
        {
            // Clicks before InitAsTowerItem has set a callback do nothing.
            if (OnBuyItem != null)
            {
                OnBuyItem(this);
            }
        }
        #endregion
    }
}
