/*
 * Creates a hidden health bar visual as a child, and on each update shows it with the
 * current-to-maximum health ratio clamped to 0..1.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public HealthBarVisual HealthBarVisualPrefab;
    public HealthBarVisual CurrentHealtBarVisual;
    public double MaxValue;

    public void InitHealthBar(double max)
    {
        MaxValue = max;
        CurrentHealtBarVisual = Instantiate(HealthBarVisualPrefab, Vector3.zero, Quaternion.identity);
        CurrentHealtBarVisual.transform.SetParent(transform);
        CurrentHealtBarVisual.transform.localPosition = Vector3.zero;
        CurrentHealtBarVisual.transform.localScale = Vector3.one;
        CurrentHealtBarVisual.gameObject.SetActive(false);
    }

    public void UpdateHealthBar(double current)
    {
        // For example, 30 of 120 health gives 0.25, and negative health after a killing blow
        // clamps to 0.
        float clampedValue = (float)(current / MaxValue);

        CurrentHealtBarVisual.gameObject.SetActive(true);
        CurrentHealtBarVisual.SetHealthBarSprite(Mathf.Clamp01(clampedValue));
    }
}
