/*
 * Serves as the single access point for world-space popups. It spawns short-lived unit and gold
 * labels from prefabs and shows one-item or three-item popups for an IPopUpProvider. Opening
 * popups for a new provider hides whatever was showing, and clicks are forwarded to the current
 * provider. As a listener registered with RayCastSystem, it also hides everything when a ray hits
 * nothing.
 */
using UnityEngine;
using GalriLor;

namespace FenbeTor
{
    public class WorldSpacePopUpManager : MonoBehaviour, IRaycastHit
    {
        public static WorldSpacePopUpManager Instance;
        [Header("Popups")]
        public UnitPopUp UnitPopUpPrefab;
        public UnitPopUp GoldPopUpPrefab;
        public WorldSpacePopUpController PopUpControllerWithOneItem;
        public WorldSpacePopUpController PopUpControllerWithThreeItem;

        public IPopUpProvider CurrentProvider;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            ResetAndHideAllPopUpControllers();

            RayCastSystem.Instance.RegisterAnyNoHitRay(this);
        }

        public void CreateUnitPopup(int sign, string text, Vector2 position)
        {
            UnitPopUp popUp = Instantiate(UnitPopUpPrefab);
            // Unit labels always show their sign, while gold labels let the caller choose.
            popUp.InitPopUp(sign, text, position, true);
        }

        public void CreateGoldPopup(int sign, string text, Vector2 position, bool showSign)
        {
            UnitPopUp popUp = Instantiate(GoldPopUpPrefab);
            popUp.InitPopUp(sign, text, position, showSign);
        }

        public void ActivatePopUp(IPopUpProvider provider, WorldSpacePopUpInfo info, bool updatePopUp = false)
        {
            // Existing popups stay up only when the same provider asks again with updatePopUp
            // true. Otherwise both controllers are hidden first, so only one provider's popup is
            // visible at a time.
            if (CurrentProvider != provider || !updatePopUp)
            {
                ResetAndHideAllPopUpControllers();
            }

            CurrentProvider = provider;
            PopUpControllerWithOneItem.ShowWorldSpacePopUp(info, CurrentProvider.ProviderPosition);
        }

        public void ActivatePopUp(IPopUpProvider provider, WorldSpacePopUpInfo[] infos, bool updatePopUp = false)
        {
            if (CurrentProvider != provider || !updatePopUp)
            {
                ResetAndHideAllPopUpControllers();
            }

            CurrentProvider = provider;
            PopUpControllerWithThreeItem.ShowWorldSpacePopUps(infos, CurrentProvider.ProviderPosition);

        }

        private void ResetAndHideAllPopUpControllers()
        {
            PopUpControllerWithOneItem.Hide();
            PopUpControllerWithThreeItem.Hide();
        }

        public void OnPopUpClicked(int popUpId)
        {
            // Hiding happens before the click is passed on, so when SelfDeactive is set the
            // provider is called after its popup is already gone.
            if (CurrentProvider.SelfDeactive)
            {
                ResetAndHideAllPopUpControllers();
            }

            CurrentProvider.OnPopUpClicked(popUpId);
        }

        public void OnHit()
        {

        }

        public void OnNoHit()
        {
            ResetAndHideAllPopUpControllers();
        }
    }
}
