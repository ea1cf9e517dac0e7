/*
 * Manages an upgrade panel with item lists for gold, prestige and hard currency, of which only the
 * prestige category is reachable from the buttons wired here. The first prestige click builds one
 * card per tower type, and later clicks reuse those cards. Open shows only the current category's
 * cards and sets the animator's open bool; Close clears it and hides every card a quarter second
 * later. Buying a card spends prestige coin through CoreGameController, raises that tower's tier,
 * refreshes the card and rechecks which cards are affordable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    /// <summary>
    /// UpgradeUI.cs
    /// <para>Description : A ui component, manages the upgrade ui elements.</para>
    /// </summary>
    public class UpgradeUI : MonoBehaviour
    {
        #region Public Fields

        public Animator PrestigeAnimator;

        /// <summary>
        /// Must carry an UpgradeItem component, because AddNewTowerCard reads it with GetComponent.
        /// </summary>
        public GameObject UpgradeItemPrefab;
       
        public Transform ContentTransform;

        /// <summary>
        /// Category buttons; of these, only UpgradeByPrestige gets a listener in
        /// RegisterButtonEvents.
        /// </summary>
        public Button UpgradeByGold;
        public Button UpgradeByPrestige;
        public Button UpgradeByHard;

        public Button EmptyButton1;
        public Button EmptyButton2;
        public Button PrestigeButton;

        public Button CloseButton;

        #endregion

        #region Private Fields

        private const string OpenParameter = "open";

        /// <summary>
        /// Keys passed to metaManager.calculateDamage, one for each tower type.
        /// </summary>
        private const string ArrowTowerMeta = "tower:arrow";
        private const string FreezeTowerMeta = "tower:ice";
        private const string SplashTowerMeta = "tower:cannon";

        private const string ArrowTitle = "Arrow Tower";
        private const string FreezeTitle = "Ice Tower";
        private const string SplashTitle = "Cannon Tower";

        private const string TowerUpgradeDescription = "Upgrade Tier";

        /// <summary>
        /// Cards created for each category; only the prestige list is filled here, but all three
        /// lists are toggled by ActiveteCorrectContent and DeactivateAllContent.
        /// </summary>
        private List<UpgradeItem> mUpgradeByGoldItems;
        private List<UpgradeItem> mUpgradeByPrestigeItems;
        private List<UpgradeItem> mUpgradeByHardItems;

        /// <summary>
        /// Gates UpdateCanBuyState so affordability is refreshed only while the panel is open.
        /// </summary>
        private bool mIsOpen;

        /// <summary>
        /// Starts as None, which matches no list, so no cards show until a category button sets it.
        /// </summary>
        private UpgradeCategoryType mCurrenctUpgradeCategory;

        #endregion

        #region Unity LifeCycle

        private void Awake()
        {
            mUpgradeByGoldItems = new List<UpgradeItem>();
            mUpgradeByPrestigeItems = new List<UpgradeItem>();
            mUpgradeByHardItems = new List<UpgradeItem>();
            mCurrenctUpgradeCategory = UpgradeCategoryType.None;

            RegisterButtonEvents();
        }

        private void OnDestroy()
        {
            DeRegisterButtonEvents();
        }

        #endregion

        #region Public Methods

        public void Open()
        {
            // Cancels a deactivation still pending from a recent Close, which would otherwise hide
            // the cards activated just below.
            CancelInvoke("DeactivateAllContent");
            ActiveteCorrectContent();
            
            CloseButton.gameObject.SetActive(true);
            mIsOpen = true;
            PrestigeAnimator.SetBool(OpenParameter, mIsOpen);
        }

        public void Close()
        {
            // Cards stay active for 0.25 seconds after closing, and then all are hidden.
            Invoke("DeactivateAllContent", 0.25f);

            CloseButton.gameObject.SetActive(false);
            mIsOpen = false;
            PrestigeAnimator.SetBool(OpenParameter, mIsOpen);
        }

        public void UpdateCanBuyState(UpgradeCategoryType categoryType)
        {
            // Skips the refresh while the panel is closed or showing a category other than
            // categoryType.
            if(mIsOpen && mCurrenctUpgradeCategory == categoryType)
            {
                List<UpgradeItem> currentContent = null;
                double currencyAmount = 0;

                // For a None category this returns a null list, hence the check below.
                GetCurrentContentAndCurreny(out currentContent, out currencyAmount);

                if(currentContent != null)
                {
                    for (int i = 0; i < currentContent.Count; i++)
                    {
                        currentContent[i].UpdateCanBuy(currencyAmount);
                    }
                }
            }
        }
        #endregion

        #region Button Events

        private void RegisterButtonEvents()
        {
            UpgradeByPrestige.onClick.AddListener(OnUpgradeByPrestigeClick);
            PrestigeButton.onClick.AddListener(OnPrestigeClick);
            CloseButton.onClick.AddListener(OnCloseButtonClick);
        }

        private void DeRegisterButtonEvents()
        {
            //Fazlasi ile DeRegister olmasini gerek yok Component destroy olunca bos referanslar da silinir
            UpgradeByPrestige.onClick.RemoveAllListeners();
            PrestigeButton.onClick.RemoveAllListeners();
        }

        private void OnUpgradeByPrestigeClick()
        {
            mCurrenctUpgradeCategory = UpgradeCategoryType.ByPrestige;

            // Cards are built only once; later opens reuse them, and purchases refresh them.
            if (mUpgradeByPrestigeItems.Count == 0)
            {
                FillPrestigeItems();
            }

            Open();
        }

        private void OnPrestigeClick()
        {
            InGameUI.Instance.OpenPrestigeOfferPopup();
        }

        private void OnCloseButtonClick()
        {
            Close();
        }

        #endregion

        #region Private Fields

        #region Pretige Buy Feature

        private void OnBuyPrestigeItem(UpgradeItem uItem)
        {
            // Returns whether the prestige coin was spent; when it returns false, nothing else
            // happens.
            var canBuy = CoreGameController.Instance.OnPurchaseWithPrestigeCoin(uItem.CostAmount);

            if (canBuy)
            {
                // The tier is raised before UpdatePrestigeItem so that the card and the analytics
                // call below both read the new tier.
                CoreGameController.Instance.UpgradeTowerTier(uItem.TowType);
                UpdatePrestigeItem(uItem);
                // Rechecks every prestige card, because spending lowered the balance they compare
                // against.
                UpdateCanBuyState(mCurrenctUpgradeCategory);
                AnalyticsManager.Current.onTierUpgrade(uItem.TowType, EntityManager.Instance.GetTier(uItem.TowType));
            }
        }

        private void FillPrestigeItems()
        {
            AddNewTowerCard(TowerType.Arrow);
            AddNewTowerCard(TowerType.Ice);
            AddNewTowerCard(TowerType.Cannon);
        }

        public string getAbbreviatedPercentage(double currentVal, double nextVal)
        {
            // Relative gain in percent, e.g. going from 10 to 15 gives (15 - 10) / 10 * 100 = 50.
            var percentage = ((nextVal - currentVal) / currentVal) * 100d;
            return metaManager.current.abbreviate(percentage);
        }

        private void AddNewTowerCard(TowerType towerType)
        {
            string towerMeta = string.Empty;
            string title = string.Empty;
            
            GetTowerMetaAndTitle(towerType, out towerMeta, out title);

            GameObject instanceObj = Instantiate(UpgradeItemPrefab);
            UpgradeItem upItem = instanceObj.GetComponent<UpgradeItem>();
            // The card receives OnBuyPrestigeItem as its buy callback, so every purchase from it
            // comes back through this class.
            upItem.InitAsTowerItem(towerType, title, OnBuyPrestigeItem);
            upItem.transform.SetParent(ContentTransform);
            // Scale is reset because reparenting keeps the world scale by default.
            upItem.transform.localScale = Vector3.one;
            mUpgradeByPrestigeItems.Add(upItem);

            UpdatePrestigeItem(upItem);
        }

        private void UpdatePrestigeItem(UpgradeItem towerItem)
        {
            string towerMeta = string.Empty;
            string title = string.Empty;

            GetTowerMetaAndTitle(towerItem.TowType, out towerMeta, out title);

            int currentTierLevel = EntityManager.Instance.GetTier(towerItem.TowType);
            // Compares damage at tier 1 with damage at the current tier, so the percentage shown
            // is the total gain over tier 1; e.g. 10 at tier 1 and 15 now gives "+50%".
            var currentEffect = metaManager.current.calculateDamage(towerMeta, 1);
            var newEffect = metaManager.current.calculateDamage(towerMeta, currentTierLevel);
            var percentageString = metaManager.current.getAbbreviatedPercentage(currentEffect, newEffect);

            // Any result other than a single space is shown as "+N%"; a single space is left as it
            // is.
            if (percentageString != " ")
            {
                percentageString = "+" + percentageString + "%";
            }

            towerItem.Effect = percentageString;
            // Labels the next tier, e.g. at current tier 2 this reads "Upgrade Tier 3".
            towerItem.CostDesc = TowerUpgradeDescription + " " + (currentTierLevel + 1);
            // Every tier costs a flat 1 prestige coin.
            towerItem.CostAmount = 1d;
            towerItem.CostString = metaManager.current.abbreviate(towerItem.CostAmount);
            towerItem.CurrentLevel = currentTierLevel.ToString();
            towerItem.UpdateCanBuy(CoreGameController.Instance.CurrentPrestigeCoin);
        }

        #endregion

        #region Meta Tags And Titles

        private void GetTowerMetaAndTitle(TowerType towerType, out string meta, out string title)
        {
            meta = string.Empty;
            title = string.Empty;

            // A tower type not listed here leaves both strings empty.
            switch (towerType)
            {
                case TowerType.Arrow:
                    meta = ArrowTowerMeta;
                    title = ArrowTitle;
                    break;
                case TowerType.Ice:
                    meta = FreezeTowerMeta;
                    title = FreezeTitle;
                    break;
                case TowerType.Cannon:
                    meta = SplashTowerMeta;
                    title = SplashTitle;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Active Deactive Upgrade Items

        private void ActiveteCorrectContent()
        {
            // At most one of these flags is true; with None, all three are false and every card is
            // hidden.
            var enableGold = mCurrenctUpgradeCategory == UpgradeCategoryType.ByGold;
            var enablePrestige = mCurrenctUpgradeCategory == UpgradeCategoryType.ByPrestige;
            var enableHard = mCurrenctUpgradeCategory == UpgradeCategoryType.ByHard;

            mUpgradeByGoldItems.ForEach((x) => { x.gameObject.SetActive(enableGold); });
            mUpgradeByPrestigeItems.ForEach((x) => { x.gameObject.SetActive(enablePrestige); });
            mUpgradeByHardItems.ForEach((x) => { x.gameObject.SetActive(enableHard); });
        }

        private void DeactivateAllContent()
        {
            mUpgradeByGoldItems.ForEach((x) => { x.gameObject.SetActive(false); });
            mUpgradeByPrestigeItems.ForEach((x) => { x.gameObject.SetActive(false); });
            mUpgradeByHardItems.ForEach((x) => { x.gameObject.SetActive(false); });
        }

        #endregion
        
        # region Private Helper Methods

        private void GetCurrentContentAndCurreny(out List<UpgradeItem> currentContent, out double currencyAmount)
        {
            currentContent = null;
            currencyAmount = 0;

            // None or any unlisted category leaves the list null and the amount 0.
            switch (mCurrenctUpgradeCategory)
            {
                case UpgradeCategoryType.ByGold:
                    currentContent = mUpgradeByGoldItems;
                    currencyAmount = CoreGameController.Instance.CurrentCoin;
                    break;

                case UpgradeCategoryType.ByPrestige:
                    currentContent = mUpgradeByPrestigeItems;
                    currencyAmount = CoreGameController.Instance.CurrentPrestigeCoin;
                    break;

                case UpgradeCategoryType.ByHard:
                    currentContent = mUpgradeByHardItems;
                    currencyAmount = CoreGameController.Instance.CurrentHardCoin;
                    break;

                default:
                    break;
            }
        }
        #endregion
        #endregion
    }
}
