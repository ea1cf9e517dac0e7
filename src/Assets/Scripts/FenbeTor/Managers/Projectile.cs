/*
 * Moves a spawned shot from a tower to an enemy and applies its damage on arrival. SetProjectile
 * stores the attack type, target and damage, places the object and fires it, which spawns the fire
 * particle. The LinearMove or TrajectoryMove coroutine then moves it frame by frame. On arrival,
 * Attack hits either one enemy or every enemy in a zone with distance falloff. EndAttack then
 * spawns the hit particle and destroys the object. Each Has* flag decides whether its paired
 * particle prefab is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class Projectile : MonoBehaviour
    {
        /// <summary>
        /// World units per second, because LinearMove multiplies it by Time.deltaTime.
        /// </summary>
        public float ProjectileSpeed = 0.05f;
        /// <summary>
        /// ZoneTargetAttack uses half of this as the damage radius, so the default 0.75 gives a
        /// radius of 0.375.
        /// </summary>
        public float EffectedZoneDiameter = 0.75f;

        public bool IsReady = false;
        public AttackType CurrentAttackType;
        public Enemy TargetEnemy;
        Transform TargetTransform;
        Vector2 Origin;
        double Damage;

        [Header("Trajectory Parameters")]
        public int PointCount;
        /// <summary>
        /// Height of the curve's control point above the straight-line midpoint. A positive value
        /// arcs the path upward, and zero gives a straight line.
        /// </summary>
        public float MidPointDeltaY;

        [Header("Particles")]
        public bool HasFireParticle;
        public GameObject FireParticle;

        public bool HasFollowParticle;
        public GameObject FollowParticle;

        public bool HasHitParticle;
        public GameObject HitPartilce;

        [Header("Sprite")]
        public bool ManipulateProjectileSprite;
        public Transform ProjectileSprite;
        public Vector2 LastKnownTargetPosition;

        /// <summary>
        /// The object ends at projectilePos, which replaces the placement at origin; Origin stays
        /// stored in its field. FireProjectile runs at once, so the fire particle appears at
        /// projectilePos.
        /// </summary>
        public void SetProjectile(AttackType attackType, Vector2 origin, Enemy targetEnemy, double damage, Vector3 projectilePos)
        {
            CurrentAttackType = attackType;

            Origin = origin;
            transform.position = Origin;

            TargetEnemy = targetEnemy;
            TargetTransform = targetEnemy.transform;

            Damage = damage;

            transform.position = projectilePos;

            FireProjectile();
        }

        public virtual void FireProjectile()
        {
            OnFireAction();
        }

        /// <summary>
        /// Damage is applied first and EndAttack comes last, so the hit particle spawns at the
        /// impact point before the object is destroyed.
        /// </summary>
        public virtual void Attack()
        {
            switch (CurrentAttackType)
            {
                case AttackType.SingleTarget:
                    SingleTargetAttack();
                    break;

                case AttackType.Zone:
                    ZoneTargetAttack();
                    break;
            }

            EndAttack();
        }

        void SingleTargetAttack()
        {
            TargetEnemy.TakeDamage(Damage);
        }

        void ZoneTargetAttack()
        {
            if (TargetEnemy == null)
            {
                return;
            }

            // Damage falls off linearly from full at the target's centre to zero at the radius
            // edge. With radius 0.375, an enemy 0.1875 away takes half damage.
            float radius = EffectedZoneDiameter * 0.5f;

            Collider2D[] colliders = Physics2D.OverlapCircleAll(TargetEnemy.transform.position, radius);

            for (int i = 0; i < colliders.Length; i++)
            {
                float distance = Vector2.Distance(colliders[i].transform.position, TargetEnemy.transform.position);

                // OverlapCircleAll matches colliders that merely touch the circle, so a transform
                // can lie beyond the radius. Max clamps that negative factor to zero damage.
                float inverseFactor = (radius - distance) / radius;
                inverseFactor = Mathf.Max(0, inverseFactor);

                // Colliders without an Enemy component, such as scenery, are skipped.
                Enemy enemy = colliders[i].GetComponent<Enemy>();

                if (enemy != null)
                {
                    enemy.TakeDamage(Damage * inverseFactor);
                }
            }
        }

        public virtual void OnFireAction()
        {
            if (HasFireParticle)
            {
                Instantiate(FireParticle, transform.position, Quaternion.identity);
            }
        }

        public virtual void OnFollowAction()
        {
            if (HasFollowParticle)
            {
                Instantiate(FollowParticle, transform.position, Quaternion.identity);
            }
        }

        public virtual void OnHitAction()
        {
            if (HasHitParticle)
            {
                Instantiate(HitPartilce, transform.position, Quaternion.identity);
            }
        }

        public virtual void EndAttack()
        {
            OnHitAction();
            Destroy(gameObject);
        }

        /// <summary>
        /// Homing movement: the direction is recomputed every frame from the target's current
        /// position, so the shot follows a moving enemy.
        /// </summary>
        protected IEnumerator LinearMove()
        {
            Vector2 target = TargetTransform.position;
            Vector2 from = transform.position;

            // The shot stops within 0.3 units of the target, or as soon as the Enemy is destroyed;
            // Unity's overloaded null check treats a destroyed Enemy as null.
            while (Vector2.Distance(from, target) > 0.3f && TargetEnemy != null)
            {
                target = TargetTransform.position;
                from = transform.position;

                if (ManipulateProjectileSprite)
                {
                    Vector3 targetPosition = TargetEnemy.transform.position - ProjectileSprite.position;
                    float angle = Mathf.Atan2(targetPosition.y, targetPosition.x) * Mathf.Rad2Deg;

                    ProjectileSprite.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                }

                Vector2 dir = (target - from).normalized;

                transform.Translate(dir * ProjectileSpeed * Time.deltaTime);

                yield return new WaitForEndOfFrame();
            }

            // If the target vanished mid-flight, the shot is removed without dealing damage or
            // spawning a hit particle.
            if (TargetEnemy == null)
            {
                Destroy(gameObject);
                yield break;
            }

            Attack();
        }

        /// <summary>
        /// The path is fixed at launch from the target's position at that moment. The shot advances
        /// one precomputed point per frame and does not follow the target afterwards.
        /// </summary>
        protected IEnumerator TrajectoryMove()
        {
            var ProjectilePositions = CalculateTrajectoryPath(transform.position, TargetEnemy.transform.position);
            transform.position = ProjectilePositions[0];
            int frameCount = ProjectilePositions.Count - 1;
            int currentFrame = 0;

            while (currentFrame <= frameCount)
            {
                transform.position = ProjectilePositions[currentFrame];

                currentFrame++;

                yield return new WaitForEndOfFrame();
            }

            Attack();

            Destroy(gameObject);
        }

        /// <summary>
        /// Samples a quadratic Bezier curve from p0 to p2, with control point p1 raised above the
        /// midpoint.
        /// </summary>
        public List<Vector2> CalculateTrajectoryPath(Vector2 p0, Vector2 p2)
        {
            List<Vector2> PositionsOnCurve = new List<Vector2>();
            float distance = Vector2.Distance(p0, p2);
            // For example, PointCount 10 and distance 2.5 give ceil(25) = 25 points. Here t runs
            // from 0 to 24/25, so the last point falls just short of p2.
            PointCount = Mathf.CeilToInt(PointCount * distance);
            Vector2 p1 = (p0 + p2) / 2f + new Vector2(0, MidPointDeltaY);
            for (int i = 0; i < PointCount; i++)
            {
                float t = (i / (float)PointCount);

                // Bernstein form of the quadratic Bezier: (1-t)²·p0 + 2(1-t)t·p1 + t²·p2.
                Vector2 v = Mathf.Pow((1 - t), 2) * p0 + 2 * (1 - t) * t * p1 + Mathf.Pow(t, 2) * p2;
                PositionsOnCurve.Add(v);
            }

            return PositionsOnCurve;
        }
    }
}
