/*
 * Runs one enemy from setup to exit: Init sets health, gold profit and the health bar, then Go
 * places it at a start waypoint and activates it. IsActive gates damage and is cleared by each
 * exit, whether the enemy is killed, stopped by prestige or stealing. A kill is staged through
 * Invoke: StartDying stops movement, and 0.75 seconds later Die drops boosted gold and removes the
 * enemy through WaveManager.
 */
using UnityEngine;
using GalriLor;

namespace FenbeTor
{
    public class Enemy : Unit
    {
        public bool IsActive;
        public GameObject Face;

        public int EnemyType;
        public double Health;
        public float Speed;
        public double ProfitValue;
        public float SpeedFactor;

        [Header("Movement")]
        public WayPoint TargetWaypoint;
        public RowPosition CurrentRowPosition;
        public Animator CurrentAnimator;
        public float InstantDieInterval = 1f;
        public float SlowDownTime, SwipeDamageTimeInterval = 4, LastSwipeDamageTime;

        // UI
        [Header("UI")]
        public Transform popupTransform;
        public HealthBar CurrentHealthBar;

        override public void UpgradeSessionLevel() { }

        public void Init(int waveIndex, double health)
        {
            // Overrides the serialized 4, so swipes hit at most once per quarter second.
            SwipeDamageTimeInterval = 0.25f;
            string unitID = "enemy:" + this.EnemyType;
            Health = health;
            ProfitValue = metaManager.current.calculateGoldProfitFromEnemy(unitID, waveIndex);
            CurrentHealthBar.InitHealthBar(Health);
        }

        public void Go(WayPoint startWaypoint, RowPosition rowPosition, float speed)
        {
            CurrentRowPosition = rowPosition;
            Speed = speed;
            // The enemy starts on the given waypoint and heads for the one after it.
            transform.position = startWaypoint.WayPointPosition;
            TargetWaypoint = startWaypoint.NextWaypoint;
            Activate();
        }

        public void SetNextWaypoint(WayPoint nextWayPoint)
        {
            TargetWaypoint = nextWayPoint;
        }

        void Activate()
        {
            IsActive = true;
            gameObject.SetActive(true);
        }

        void Deactivate()
        {
            IsActive = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Each call also spends Time.deltaTime of the slow, so it suits one call per frame; while
        /// slowed, a speed of 5 becomes 1.5.
        /// </summary>
        public float GetSpeed()
        {
            float spd = Speed;

            if(SlowDownTime > 0)
            {
                CurrentAnimator.SetBool("slowBool", true);
                SlowDownTime -= Time.deltaTime;
                spd *= 0.3f;
            }
            else
            {
                CurrentAnimator.SetBool("slowBool", false);
            }

            return spd;
        }

        public void SetSlowDownTime(float value)
        {
            // A slow that is already running is neither extended nor reset by a new one.
            if(SlowDownTime > 0)
            {
                return;
            }

            SlowDownTime = value;
        }

        public void TakeSwipeDamage(double damage)
        {
            if (Time.time > LastSwipeDamageTime)
            {
                // Stores the next allowed hit time, so with the 0.25 interval a hit at t=10 blocks
                // swipes until after t=10.25.
                LastSwipeDamageTime = Time.time + SwipeDamageTimeInterval;
                TakeDamage(damage);
            }
        }

        public void TakeDamage(double damage)
        {
            if (!IsActive)
            {
                return;
            }

            Health -= damage;
            CurrentHealthBar.UpdateHealthBar(Health);

            // Both branches play the hit animation and the damage popup; only zero or less health
            // also starts dying.
            if (Health <= 0)
            {
                CurrentAnimator.SetTrigger("hitTrigger");
                WorldSpacePopUpManager.Instance.CreateUnitPopup(-1, metaManager.current.abbreviate(damage), popupTransform.position);
                StartDying();
            }
            else
            {
                CurrentAnimator.SetTrigger("hitTrigger");
                WorldSpacePopUpManager.Instance.CreateUnitPopup(-1, metaManager.current.abbreviate(damage), popupTransform.position);
            }
        }

        /// <summary>
        /// Prestige stops the enemy at once with no gold drop; otherwise it stays active and can
        /// still take damage for a random 0.25 to 1 seconds before dying.
        /// </summary>
        public void InstantDie(bool prestigeDie)
        {
            if (prestigeDie)
            {
                PrestigeDie();
            }
            else
            {
                Invoke("StartDying", Random.Range(0.25f, 1f));
            }
        }

        void PrestigeDie()
        {
            WaveManager.Instance.StopEnemyMovement(this);
            IsActive = false;
            CurrentAnimator.SetBool("deathBool", true);
            CurrentHealthBar.gameObject.SetActive(false);
        }

        void StartDying()
        {
            WaveManager.Instance.StopEnemyMovement(this);
            IsActive = false;
            CurrentAnimator.SetBool("deathBool", true);
            CurrentHealthBar.gameObject.SetActive(false);
            Invoke("Die", 0.75f);
        }

        void Die()
        {
            CurrentAnimator.SetBool("deathBool", true);

            // For example, a profit of 10 with a boost of 2 drops 20 gold.
            double profit = ProfitValue * CoreGameController.Instance.DoubleGoldBoost;
            CollectableGoldManager.Instance.DropGold(profit, popupTransform.position);
            WaveManager.Instance.SetConditions(this.EnemyType);
            WaveManager.Instance.RemoveEnemy(this);
        }

        /// <summary>
        /// Stealing skips death and gold: damage stops, sorting shifts by -10, the theft is charged
        /// after 1 second and the object is destroyed after 7.
        /// </summary>
        public void StartSteal()
        {
            IsActive = false;
            CurrentAnimator.SetBool("jumpBool", true);
            CurrentHealthBar.gameObject.SetActive(false);
            GetComponent<SpriteSorter>().SetShiftAmount(-10);

            Invoke("Steal", 1f);
            Destroy(gameObject, 7f);
            invoketime = Time.time;
        }

        public void Steal()
        {
            CoreGameController.Instance.GoldStolen();
        }

        void EndWalking()
        {
            
        }

        public float invoketime;
        
        void OnDestroy()
        {
            // For example, a steal started at t=20 and destroyed at t=27 logs.
            if(Time.time - invoketime > 6f)
            {
                Debug.Log("Destroyed");
            }
        }
    }
}
