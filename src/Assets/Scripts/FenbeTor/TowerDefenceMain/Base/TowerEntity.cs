/*
 * Manages each tower it spawns for one TowerType. CreateUnit instantiates the prefab and
 * initialises it with the visual for the current Tier. The entity keeps every instance so that
 * tier upgrades, meta refreshes and deletion reach all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    [System.Serializable]
    public class TowerEntity : Entity
    {
        public TowerType TowerTpe_;

        [Header("Towers")]
        public TowerUnit TowerPrefab;
        public List<TowerUnit> TowerUnits = new List<TowerUnit>();

        protected override void Start()
        {
            base.Start();
        }

        public override void CreateUnit(int id, int sessionLevel, Vector3 pos)
        {
            TowerUnit tower = Instantiate(TowerPrefab, pos, Quaternion.identity);
            tower.Init(id, TowerTpe_, sessionLevel, pos, GetTowerVisual(), Tier);
            TowerUnits.Add(tower);
        }

        public override void DeleteUnit()
        {
            foreach (TowerUnit unit in TowerUnits)
            {
                Destroy(unit.gameObject);
            }

            // Clearing after the loop drops the references to destroyed objects, so later upgrades
            // skip them.
            TowerUnits.Clear();
        }

        public override void RegisterUnit(Unit unit)
        {

        }

        TowerVisual GetTowerVisual()
        {
            return TowerVisualManager.Instance.GetTowerVisualViaTier(TowerTpe_, Tier);
        }

        public override void UpgradeTierLevel()
        {
            // The base call runs first, so Tier, and with it the visual looked up below, is
            // already the new level.
            base.UpgradeTierLevel();
            // Looked up once and shared by all units.
            TowerVisual baseTowerVisual = GetTowerVisual();
            for (int i = 0; i < TowerUnits.Count; i++)
            {
                TowerUnits[i].UpgradeTierLevel(baseTowerVisual, Tier);
            }
        }

        public void UpdateTowerMetas()
        {
            for (int i = 0; i < TowerUnits.Count; i++)
            {
                TowerUnits[i].UpdateTowerMeta();
            }
        }
    }
}
