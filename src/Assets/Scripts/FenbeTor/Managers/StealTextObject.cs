/*
 * Shows a stolen amount as an abbreviated number with a minus sign, then destroys its own object
 * two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    public class StealTextObject : MonoBehaviour
    {
        public Text StealText;

        public void SetStealText(double amount)
        {
            StealText.text = "-" + metaManager.current.abbreviate(amount);
            Destroy(gameObject, 2f);
        }
    }
}
