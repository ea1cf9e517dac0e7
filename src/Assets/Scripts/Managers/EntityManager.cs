/*
 * Routes tower operations to one of three tower entities by TowerType and caches each tower kind's
 * level-zero cost on Awake. Creation and tier setting, lookup and upgrade switch on the type,
 * while metadata refresh and deletion apply to all three entities in turn. Instance is assigned in
 * Awake, so it stays unset until this component's Awake has run.
 */
using UnityEngine;
using GalriLor;

namespace FenbeTor
{
    public class EntityManager : MonoBehaviour
    {

        #region Fields

        public static EntityManager Instance;

        public double ArrowCost, SplashCost, IceCost;

        public TowerEntity TestTowerEntitiy, IceTowerEntity, SplashTowerEntity;

        #endregion

        private void Awake()
        {
            Instance = this;

            // Costs are taken at level 0 only; the cannon id feeds SplashCost, matching the
            // Cannon-to-SplashTowerEntity mapping below.
            ArrowCost = metaManager.current.calculateCost("tower:arrow", 0);
            SplashCost = metaManager.current.calculateCost("tower:cannon", 0);
            IceCost = metaManager.current.calculateCost("tower:ice", 0);
        }

        private void Start()
        {
        }

        private void InitializeTowerEntities()
        {
        }

        /// <summary>
        /// Arrow goes to TestTowerEntitiy, Ice to IceTowerEntity and Cannon to SplashTowerEntity;
        /// any other TowerType value does nothing.
        /// </summary>
        public void CreateTower(int id, int sessionLevel, Vector3 pos, TowerType tType)
        {
            switch (tType)
            {
                case TowerType.Arrow:
                    TestTowerEntitiy.CreateUnit(id, sessionLevel, pos);
                    break;

                case TowerType.Ice:
                    IceTowerEntity.CreateUnit(id, sessionLevel, pos);
                    break;

                case TowerType.Cannon:
                    SplashTowerEntity.CreateUnit(id, sessionLevel, pos);
                    break;
            }
        }

        public void InitTier(TowerType tType, int tier)
        {
            switch (tType)
            {
                case TowerType.Arrow:
                    TestTowerEntitiy.InitTier(tier);
                    break;

                case TowerType.Ice:
                    IceTowerEntity.InitTier(tier);
                    break;

                case TowerType.Cannon:
                    SplashTowerEntity.InitTier(tier);
                    break;
            }
        }

        public int GetTier(TowerType tType)
        {
            // Returns 0 for a TowerType outside the three cases, while a handled entity whose tier
            // has not been set reports -1.
            int ret = 0;

            switch (tType)
            {
                case TowerType.Arrow:
                    ret = TestTowerEntitiy.Tier;
                    break;

                case TowerType.Ice:
                    ret = IceTowerEntity.Tier;
                    break;

                case TowerType.Cannon:
                    ret = SplashTowerEntity.Tier;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Goes through the virtual UpgradeTierLevel, so a tower entity's override applies instead
        /// of the plain increment.
        /// </summary>
        public void UpgradeTowerTierLevel(TowerType tType)
        {
            switch (tType)
            {
                case TowerType.Arrow:
                    TestTowerEntitiy.UpgradeTierLevel();
                    break;

                case TowerType.Ice:
                    IceTowerEntity.UpgradeTierLevel();
                    break;

                case TowerType.Cannon:
                    SplashTowerEntity.UpgradeTierLevel();
                    break;
            }
        }

        public void UpdateTowerMetas()
        {
            TestTowerEntitiy.UpdateTowerMetas();
            IceTowerEntity.UpdateTowerMetas();
            SplashTowerEntity.UpdateTowerMetas();
        }

        /// <summary>
        /// The base Entity DeleteUnit is empty, so what gets deleted depends on each tower entity's
        /// own override.
        /// </summary>
        public void DeleteTowers()
        {
            TestTowerEntitiy.DeleteUnit();
            IceTowerEntity.DeleteUnit();
            SplashTowerEntity.DeleteUnit();
        }
    }
}
