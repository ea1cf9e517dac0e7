/*
 * Marks its own transform for depth sorting by the manager, registering itself from Start and
 * removing itself when destroyed. Whether it lands in the manager's dynamic or static list is
 * decided at registration from DynamicOrder, and ShiftAmount is added to the computed depth.
 */
using UnityEngine;

namespace GalriLor
{
    public class SpriteSorter : MonoBehaviour, ISpriteSorter
    {
        public bool DynamicOrder;

        private float shiftAmount;

        public bool IsDynamic { get { return DynamicOrder; } }

        public Transform TargetTransform { get { return transform; } }

        public float ShiftAmount { get { return shiftAmount; } }

        private void Start()
        {
            RegisterToManager();
        }

        /// <summary>
        /// Changing this after registration does not move the sorter between lists; turning it off
        /// only makes the manager skip it while it stays in the dynamic list.
        /// </summary>
        public void SetDynamicOrder(bool isDynamic)
        {
            DynamicOrder = isDynamic;
        }

        public void SetShiftAmount(float shift)
        {
            shiftAmount = shift;
        }

        public void RegisterToManager()
        {
            // Does nothing when no manager has run Awake, so such a sorter is never sorted.
            if (SpriteSotingManager.Instance != null)
            {
                SpriteSotingManager.Instance.RegisterSpriteSorter(this);
            }
        }

        public void RemoveFromManager()
        {
            if (SpriteSotingManager.Instance != null)
            {
                SpriteSotingManager.Instance.Remove(this);
            }
        }

        private void OnDestroy()
        {
            RemoveFromManager();
        }
    }
}
