/*
 * Three projectile types reuse the base firing step and then start a movement coroutine by name:
 * arrow and ice move in a line, and cannon follows a trajectory.
 */
using UnityEngine;

namespace FenbeTor
{
    public class ArrowProjectile : Projectile
    {

        public override void FireProjectile()
        {
            base.FireProjectile();
            StartCoroutine("LinearMove");
        }

    }

    public class CannonProjectile : Projectile
    {

        public override void FireProjectile()
        {
            base.FireProjectile();
            StartCoroutine("TrajectoryMove");
        }

    }

    public class IceProjectile : Projectile
    {
        public float SlowDownTime = 3f;

        public override void FireProjectile()
        {
            base.FireProjectile();
            StartCoroutine("LinearMove");
        }

        /// <summary>
        /// After the base attack ends, slows the target enemy for SlowDownTime seconds, 3 by
        /// default.
        /// </summary>
        public override void EndAttack()
        {
            base.EndAttack();
            TargetEnemy.SetSlowDownTime(SlowDownTime);
        }
    }
}
