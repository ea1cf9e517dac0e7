/*
 * Exposes itself through a static Instance set in Awake. It offers attack entry points for a
 * single enemy, optionally with a zone radius, and for a target area.
 */
using UnityEngine;

namespace FenbeTor
{
    public class AttackSystem : MonoBehaviour
    {
        public static AttackSystem Instance;

        void Awake()
        {
            Instance = this;

        }

        public void AttackSingleTarget(Enemy target, Vector2 origin, float projectileSpeed)
        {

        }

        public void AttackSingleTarget(Enemy target, Vector2 origin, float projectileSpeed, float zoneRadius)
        {

        }

        public void AttackTargetZone(Vector2 origin, Vector2 targetPosition, float zoneRadius, float projectileSpeed)
        {

        }
    }


}
