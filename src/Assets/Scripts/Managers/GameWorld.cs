/*
 * Controls the scene's dragon and spawner: the dragon starts hidden and appears on the first Land
 * call, and the prestige action triggers the dragon's and the spawner's animations after separate
 * configured delays.
 */
using UnityEngine;

namespace FenbeTor
{
    public class GameWorld : MonoBehaviour
    {
        [Header("Dragon")]
        // add dragon here
        public GameObject Dragon;
        public Animator DragonAnimator;
        public float DragonAnimInvokeTime;

        public bool IsDragonLanded = false;

        [Header("Spawner")]
        public GameObject Spawner;
        public Animator SpawnerAnimator;
        public float SpawnerAnimInvokeTime;

        private void Awake()
        {
            Dragon.gameObject.SetActive(false);
        }

        public void Land()
        {
            // Only the first Land call activates the dragon; later calls return at once.
            if (!IsDragonLanded)
            {
                IsDragonLanded = true;
                Dragon.gameObject.SetActive(true);
            }
        }

        #region Prestige Action
        public void StartPrestigeAction()
        {
            // Invoke finds these methods by name, so renaming Dracarys or KillSpawner silently
            // stops these calls.
            Invoke("Dracarys", DragonAnimInvokeTime);
            Invoke("KillSpawner", SpawnerAnimInvokeTime);
        }

        void Dracarys()
        {
            DragonAnimator.SetTrigger("prestige");
        }

        void KillSpawner()
        {
            SpawnerAnimator.SetTrigger("deathBool");
        }

        #endregion
    }
}
