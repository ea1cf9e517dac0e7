/*
 * A buildable tower spot that opens a three-choice build popup when tapped, showing each tower's
 * cost and whether the current balance covers it. Picking an option charges coins through
 * CoreGameController. Only if that succeeds does it ask MapManager to build that tower here and
 * then hide this spot. The spot registers as a currency provider so an open popup re-checks
 * affordability when coins change. It also exposes the position and sorting data that the popup
 * and sprite managers read.
 */
using GalriLor;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class TowerPoint : MonoBehaviour, IPopUpProvider, ISpriteSorter, IRaycastHit, ICurrencyProvider
    {
        public int Id;
        WorldSpacePopUpInfo infoArrow;
        WorldSpacePopUpInfo infoIce;
        WorldSpacePopUpInfo infoSplash;

        /// <summary>
        /// The order sets the popup ids used in OnPopUpClicked: 0 is Arrow, 1 is Ice, 2 is Splash.
        /// </summary>
        WorldSpacePopUpInfo[] PopUpInfos;

        public bool checkevent;

        public bool IsActive =true;

        void Awake()
        {
            if (Id == 0)
            {
                Debug.LogError("TOWER ERROR: Please give an Id to this poor tower... (DEV)");
            }  
        }

        // Start is called before the first frame update
        void Start()
        {
            double ArrowCost = EntityManager.Instance.ArrowCost;
            // Costs are turned into text with ToString, so the label shows the raw double rather
            // than an abbreviated form.
            infoArrow = new WorldSpacePopUpInfo(ArrowCost.ToString(), "Arrow", CoreGameController.Instance.CheckBalance(ArrowCost));

            double IceCost = EntityManager.Instance.IceCost;
            infoIce = new WorldSpacePopUpInfo(IceCost.ToString(), "Ice", CoreGameController.Instance.CheckBalance(IceCost));

            double SplashCost = EntityManager.Instance.SplashCost;
            infoSplash = new WorldSpacePopUpInfo(SplashCost.ToString(), "Splash", CoreGameController.Instance.CheckBalance(SplashCost));

            PopUpInfos = new WorldSpacePopUpInfo[] { infoArrow, infoIce, infoSplash };

            CoreGameController.Instance.RegisterCurrencyProviders(this);
        }

        public void OnHit()
        {
            ShowTowerSelectionUI();
        }

        public void OnNoHit()
        {

        }

        void ShowTowerSelectionUI()
        {
            // Affordability is refreshed first because the balance may have changed since Start.
            UpdatePopUpInfoCanAffords();
            WorldSpacePopUpManager.Instance.ActivatePopUp(this, PopUpInfos, false);
        }

        void UpdatePopUpInfoCanAffords()
        {
            infoArrow.SetCanAfford(CoreGameController.Instance.CheckBalance(EntityManager.Instance.ArrowCost));
            infoSplash.SetCanAfford(CoreGameController.Instance.CheckBalance(EntityManager.Instance.SplashCost));
            infoIce.SetCanAfford(CoreGameController.Instance.CheckBalance(EntityManager.Instance.IceCost));
        }

        public void UpdatePopUp()
        {
            UpdatePopUpInfoCanAffords();
            WorldSpacePopUpManager.Instance.ActivatePopUp(this, PopUpInfos, true);
        }

        public void OnCoinAmountChanged()
        {
            // Only the spot whose popup is open redraws, so a coin change does not open popups for
            // other spots.
            if(this== WorldSpacePopUpManager.Instance.CurrentProvider)
            {
                UpdatePopUp();
            }
        }

        void TryBuildingTower(TowerType tType)
        {
            MapManager.Instance.OnBuildTower(this, tType);
            // Runs after the build request and hides this spot so it cannot be tapped again.
            DisableTowerPoint();
        }

        public void DisableTowerPoint()
        {
            // Once the object is inactive, repeat calls do nothing.
            if (gameObject.activeSelf)
            {
                IsActive = false;
                gameObject.SetActive(false);
            }
        }

        #region IPopUp Provider
        public bool SelfDeactive => true;

        public Vector3 ProviderPosition => transform.position;

        public void OnDialogResult(bool result)
        {
            
        }

        public void OnPopUpClicked(int popUpId)
        {
            // Because && short-circuits, the purchase is tried only for the matching id. A failed
            // purchase builds nothing and leaves the spot active. Id 2 builds TowerType.Cannon at
            // the Splash cost.
            if (popUpId == 0 && CoreGameController.Instance.OnInGamePurchaseWithCoin(EntityManager.Instance.ArrowCost))
            {
                TryBuildingTower(TowerType.Arrow);

            }
            else if (popUpId == 1 && CoreGameController.Instance.OnInGamePurchaseWithCoin(EntityManager.Instance.IceCost))
            {
                TryBuildingTower(TowerType.Ice);

            }
            else if (popUpId == 2 && CoreGameController.Instance.OnInGamePurchaseWithCoin(EntityManager.Instance.SplashCost))
            {
                TryBuildingTower(TowerType.Cannon);
            }
        }
        #endregion

        #region Sprite Sorter
        public bool DynamicOrder;

        /// <summary>
        /// Sorting is dynamic only when the DynamicOrder field is set in the inspector.
        /// </summary>
        public bool IsDynamic => DynamicOrder;

        public Transform TargetTransform => transform;

        public float ShiftAmount => 0;

        public void RegisterToManager()
        {
            SpriteSotingManager.Instance.RegisterSpriteSorter(this);
        }

        public void RemoveFromManager()
        {
            SpriteSotingManager.Instance.Remove(this);
        }
        #endregion
    }
}
