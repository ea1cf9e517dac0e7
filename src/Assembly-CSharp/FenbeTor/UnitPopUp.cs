/*
 * Shows a short-lived floating label: Start destroys it after two seconds, and InitPopUp places it
 * and writes the same coloured, optionally signed text to both a UI Text and a TextMesh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
	public class UnitPopUp : MonoBehaviour
	{
		public Text PopupText;
        public TextMesh PopUpTextMesh;
		public Color PositiveColor;
		public Color NegativeColor;

		private void Start()
		{
			Destroy(gameObject, 2f);
		}

		public void InitPopUp(int sign, string text, Vector2 position, bool showSign)
		{
			transform.position = position;

			Color color = PositiveColor;
			string showSignString = string.Empty;
			if (showSign)
			{
				// Only a sign of exactly 1 counts as positive; any other value gets the minus
				// prefix and NegativeColor.
				if (sign == 1)
				{
					color = PositiveColor;
					showSignString = "+";
				}
				else
				{
					color = NegativeColor;
					showSignString = "-";
				}
			}
			PopupText.color = color;
			PopupText.text = showSignString + text;

			PopUpTextMesh.color = color;
			PopUpTextMesh.text = showSignString + text;
		}
	}
}
