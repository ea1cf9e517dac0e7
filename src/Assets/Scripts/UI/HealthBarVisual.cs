/*
 * Shows a fill amount by scaling the bar sprite along x.
 */
using UnityEngine;

public class HealthBarVisual : MonoBehaviour
{
    public Transform HealtBarSprite;
   
    public void SetHealthBarSprite(float fillAmount)
    {
        HealtBarSprite.localScale = new Vector3(fillAmount, 1, 1);
    }
}
