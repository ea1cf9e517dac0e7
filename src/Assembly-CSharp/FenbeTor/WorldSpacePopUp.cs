/*
 * Writes one pop-up's texts and button state from a WorldSpacePopUpInfo and passes its clicks to
 * the owning controller. The controller assigns Id and Controller through Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    public class WorldSpacePopUp : MonoBehaviour {
        public WorldSpacePopUpController Controller;
        public int Id;
        public Text PriceText;
        public Text DescriptionText;
        public Text DescriptionText2;
        public Button VisualButton;

        public void Init(int id, WorldSpacePopUpController controller)
        {
            Id = id;
            Controller = controller;
        }

        public void SetPopUp(WorldSpacePopUpInfo info)
        {
            PriceText.text = info.Price;
            DescriptionText.text = info.Description;
            // The button is clickable only when the info says the price can be afforded.
            VisualButton.interactable = info.CanAfford;

            // The second description label is optional on a pop-up, so it is written only when
            // assigned.
            if (DescriptionText2 != null)
            {
                DescriptionText2.text = info.Description2;
            }
        }

        public void OnButtonClick()
        {
            Controller.PopUpClicked(Id);
        }

		public void OnExitButtonClick()
		{
			Controller.Hide();
		}
	}
}
