/*
 * Steps Time.timeScale by a delta and shows the result, keeping it within (0, 2].
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    /// <summary>
    /// TimeScaleController.cs
    /// <para>Description : Manipulates the time on scene, used on prototypes.</para>
    /// </summary>
    public class TimeScaleController : MonoBehaviour
    {
        public Text TimeScaleText;
        
        private void Start()
        {
            TimeScaleText.text = "Time Scale : " + Time.timeScale;
        }

        public void SetTimeScale(float value)
        {
            var newValue = Time.timeScale + value;

            // A result at or below zero snaps back to 1, not to a small positive value: 1 − 1 = 0
            // becomes 1, while 1.5 + 1 = 2.5 is capped to 2.
            if(newValue <= 0)
            {
                newValue = 1;
            }
            else if(newValue > 2)
            {
                newValue = 2;
            }

            Time.timeScale = newValue;
            TimeScaleText.text = "Time Scale : " + newValue;
        }
    }
}
