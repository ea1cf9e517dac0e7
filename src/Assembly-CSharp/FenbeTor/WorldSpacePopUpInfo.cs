/*
 * Carries the price text, one or two descriptions and an affordability flag, which
 * WorldSpacePopUp.SetPopUp writes into its labels and button. Only the flag can change after
 * construction, through SetCanAfford.
 */
using UnityEngine;

namespace FenbeTor
{
    public class WorldSpacePopUpInfo {
        public string Price
        {
            get; private set;
        }
        public string Description
        {
            get; private set;
        }
        public string Description2
        {
            get; private set;
        }
        public bool CanAfford
        {
            get; private set;
        }

        /// <summary>
        /// Leaves Description2 null, for pop-ups with a single description label.
        /// </summary>
        public WorldSpacePopUpInfo(string price, string description, bool canAfford)
        {
            Price = price;
            Description = description;
            CanAfford = canAfford;
        }

        public WorldSpacePopUpInfo(string price, string description, string description2, bool canAfford)
        {
            Price = price;
            Description = description;
            Description2 = description2;
            CanAfford = canAfford;
        }

        public void SetCanAfford(bool canAfford)
        {
            CanAfford = canAfford;
        }
    }
}
