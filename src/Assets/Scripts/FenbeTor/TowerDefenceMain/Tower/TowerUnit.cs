/*
 * Runs one placed tower: its stats, its visual, its targeting and firing, and its upgrade popup.
 * Init and UpgradeTierLevel swap in a TowerVisual and read its animator and projectile spawn
 * point. UpdateTowerMeta turns MetaKey, SessionLevel and Tier into cost, damage and fire interval.
 * Each physics step, once any post-upgrade delay has run down, ScanEnemy picks or keeps a target
 * in range. Attack then spawns a Projectile, at most once every FireRate seconds. Clicking the
 * popup buys the next level with coins, then upgrades and saves it.
 */
using System;
using UnityEngine;

namespace FenbeTor
{
    public class TowerUnit : Unit, IPopUpProvider, GalriLor.IRaycastHit, ICurrencyProvider
    {
        [Header("Meta")]
        public string MetaKey;
        public double Cost;

        /// <summary>
        /// Damage multiplier computed in UpdateTowerMeta as tier factor times DoubleDamageBoost.
        /// </summary>
        public int BonusCoeff;

        public double AttackBonus = 1;

        public TowerType CurrentTowerType;

        [Header("Physics")]
        public LayerMask LayerMask_;

        [Header("Attack")]
        public AttackType CurrentAttackType;
        public double Damage;
        public float Range;
        public float Rate;

        [Header("TowerComponents")]
        public Animator CurrentAnimator;

        // These are for visual representation
        public Transform TowerVisualParent;
        public TowerVisual CurrentTowerVisual;
        public Transform Pivot;

        public Vector3 projectilePos;

        [Header("Attack")]
        public Projectile ProjectilePrefab;
        public float AttackSystemDelayTime = 0.5f;
        /// <summary>
        /// Seconds left before scanning resumes. It is counted down in FixedUpdate and refilled by
        /// DelayAttack.
        /// </summary>
        public float AttackSystemDelayWait;

        /// <summary>
        /// Seconds between shots, not shots per second.
        /// </summary>
        public float FireRate;
        /// <summary>
        /// Time.time after which the next shot may fire.
        /// </summary>
        public float NextAttackTime;
        public Enemy TargetEnemy;

        private void Awake()
        {
            // Every metaManager lookup uses this prefixed key, including MetaKey + ":attackRate".
            MetaKey = "tower:" + MetaKey;
        }

        // Start is called before the first frame update
        void Start()
        {
            CoreGameController.Instance.RegisterCurrencyProviders(this);
        }

        /// <summary>
        /// The position is set before the visual is built, so the projectile spawn point read from
        /// the visual is taken at the build location. The stats are computed last, once Tier and
        /// SessionLevel are set.
        /// </summary>
        public void Init(int id, TowerType tType, int sessionLevel, Vector3 buildPosition, TowerVisual towerVisual, int tier)
        {
            Id = id;
            Tier = tier;
            SessionLevel = sessionLevel;
            CurrentTowerType = tType;
            
            transform.position = buildPosition;

            SetTowerVisualProperties(towerVisual);
            UpdateTowerMeta();
        }

        void SetTowerVisualProperties(TowerVisual towerVisual)
        {
            // Destroys the previous visual, so a tier change leaves only one model under
            // TowerVisualParent.
            if (CurrentTowerVisual != null)
            {
                Destroy(CurrentTowerVisual.gameObject);
                CurrentTowerVisual = null;
            }

            // The visual is parented and then zeroed locally, so it sits exactly on
            // TowerVisualParent.
            CurrentTowerVisual = Instantiate(towerVisual, Vector3.zero, Quaternion.identity);
            CurrentTowerVisual.transform.SetParent(TowerVisualParent);
            CurrentTowerVisual.transform.localPosition = Vector3.zero;

            CurrentAnimator = CurrentTowerVisual.GetAnimator();
            // The world position is captured once here and is not updated if the tower moves
            // afterwards.
            projectilePos = CurrentTowerVisual.ProjectilePos.position;
        }

        public void UpgradeTierLevel(TowerVisual towerVisual, int tier)
        {
            Tier = tier;
            UpdateTowerMeta();
            DelayAttack();
            SetTowerVisualProperties(towerVisual);
        }

        /// <summary>
        /// Returns where to place the tower so that the visual's pivot point lands on
        /// buildPosition. For example, a pivot 0.5 above the tower origin with buildPosition (3,2)
        /// returns (3,1.5).
        /// </summary>
        public Vector3 GetPivot(Vector3 buildPosition)
        {
            if (Pivot != null)
            {
                Vector3 pivotOffset = CurrentTowerVisual.PivotPoint.position - transform.position;
                return buildPosition - pivotOffset;
            }
            else
            {
                return buildPosition;
            }
        }

        /// <summary>
        /// After the level rises, the stats and popup are refreshed and firing pauses for
        /// AttackSystemDelayTime.
        /// </summary>
        public override void UpgradeSessionLevel()
        {
            SessionLevel++;
            UpdateTowerMeta();
            UpdatePopInfo();
            DelayAttack();
            SetAnimatorTrigger("towerUpgrade");
        }

        void UpdatePopInfo()
        {
            var popInfo = new WorldSpacePopUpInfo(metaManager.current.getAbbreviatedCost(MetaKey, SessionLevel), SessionLevel.ToString()
                , metaManager.current.abbreviate(Damage), CoreGameController.Instance.CheckBalance(Cost));
            WorldSpacePopUpManager.Instance.ActivatePopUp(this, popInfo, true);
        }

        public void OnCoinAmountChanged()
        {
            Debug.Log("oncoinamountchanged");
            // Only the tower whose popup is currently open refreshes it, so the affordability flag
            // tracks the coin balance.
            if (this == WorldSpacePopUpManager.Instance.CurrentProvider)
            {
                UpdatePopInfo();
                Debug.Log("coin amount is changed");
            }
        }

        public void UpdateTowerMeta()
        {
            Cost = metaManager.current.calculateCost(MetaKey, SessionLevel);
            AttackBonus = metaManager.current.calculateTierDamageFactor(Tier);
            // Example: tier factor 1.5 with DoubleDamageBoost 2 gives AttackBonus 3, which
            // multiplies the level's base damage.
            AttackBonus = AttackBonus * CoreGameController.Instance.DoubleDamageBoost;
            Damage = metaManager.current.calculateDamage(MetaKey, SessionLevel) * AttackBonus;
            // The meta attack rate is shots per second. A rate of 2 gives a FireRate of 0.5
            // seconds.
            FireRate = 1 / metaManager.current.getFloatMeta(MetaKey + ":attackRate");
        }

        private void FixedUpdate()
        {
            // With the default 0.5 s delay and a 0.02 s fixed step, scanning pauses for 25 physics
            // steps.
            if (AttackSystemDelayWait <= 0)
            {
                ScanEnemy();
            }
            else
            {
                AttackSystemDelayWait -= Time.fixedDeltaTime;
            }
        }

        void DelayAttack()
        {
            AttackSystemDelayWait = AttackSystemDelayTime;
        }

        void ScanEnemy()
        {
            if (TargetEnemy == null)
            {
                // Takes the first collider on LayerMask_ within Range. If that enemy is not
                // active, it stays as the target until the range and active check below clears it.
                Collider2D coll2d = Physics2D.OverlapCircle(transform.position, Range, LayerMask_);
                if (coll2d != null)
                {
                    TargetEnemy = coll2d.gameObject.GetComponent<Enemy>();

                    if(TargetEnemy.IsActive)
                    Attack();
                }
            }
            else
            {
                // A held target is kept only while it stays in range and active. Otherwise it is
                // dropped, and the next step scans again.
                if (Vector3.Distance(transform.position, TargetEnemy.transform.position) <= Range && TargetEnemy.IsActive)
                {
                    Attack();
                }
                else
                {
                    TargetEnemy = null;
                }
            }
        }

        public virtual void Attack()
        {
            // Strictly greater, so a shot exactly at NextAttackTime waits one more step.
            if (Time.time > NextAttackTime)
            {
                Projectile projectile = Instantiate<Projectile>(ProjectilePrefab);
                SetAnimatorTrigger("towerAttack");
                // The tower's position is passed as the origin, but the shot spawns at
                // projectilePos from the visual.
                projectile.SetProjectile(CurrentAttackType, transform.position, TargetEnemy, Damage, projectilePos);
                NextAttackTime = Time.time + FireRate;
            }
        }

        public void OnHit()
        {
            var popInfo = new WorldSpacePopUpInfo(metaManager.current.getAbbreviatedCost(MetaKey, SessionLevel), SessionLevel.ToString(), metaManager.current.abbreviate(Damage), CoreGameController.Instance.CheckBalance(Cost));
            WorldSpacePopUpManager.Instance.ActivatePopUp(this, popInfo, false);
        }

        public void OnNoHit()
        {

        }

        void ResetTriggers()
        {
            CurrentAnimator.ResetTrigger("towerUpgrade");
            CurrentAnimator.ResetTrigger("towerAttack");
        }

        void ResetTrigger(string trigger)
        {
            CurrentAnimator.ResetTrigger(trigger);
        }

        void SetAnimatorTrigger(string trigger)
        {
            CurrentAnimator.SetTrigger(trigger);
        }

        #region PopUp Provider
        public bool SelfDeactive => false;

        public Vector3 ProviderPosition => transform.position;

        public void OnDialogResult(bool result)
        {
            
        }

        public void OnPopUpClicked(int popUpId)
        {
            // Cost is charged at the current level before the upgrade raises it. If the purchase
            // fails, nothing changes.
            if (CoreGameController.Instance.OnInGamePurchaseWithCoin(Cost))
            {
                UpgradeSessionLevel();
                CoreGameController.Instance.SaveTowerLevel(Id, SessionLevel);

                // Analytics is reported only at levels 10, 20, 30 and so on.
                if(SessionLevel % 10 == 0)
                {
                    AnalyticsManager.Current.onTowerLevelUpgrade(CurrentTowerType, SessionLevel);
                }
            }
        }
        #endregion
    }
}
