/*
 * Holds a tower model's pivot and projectile spawn points and exposes the first Animator in its
 * children.
 */
using UnityEngine;

namespace FenbeTor
{
    public class TowerVisual : MonoBehaviour
    {
        public int Tier;
        public Transform PivotPoint;
        public Transform ProjectilePos;
        public Animator anim;

        public Animator GetAnimator()
        {
            anim = transform.GetComponentInChildren<Animator>();
            return anim;
        }
    }
}
