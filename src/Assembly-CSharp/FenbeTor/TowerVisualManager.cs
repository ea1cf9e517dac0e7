/*
 * Builds tier-indexed lookups of tower visuals for three tower kinds and finds enemy icon sprites
 * by enemy id. Awake sets the static Instance and fills each private dictionary from its inspector
 * list, with keys starting at tier 1, so GetTowerVisualViaTier works only after Awake has run.
 * Objective sprites are not indexed, so each request scans the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class TowerVisualManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so a manager that awakens later replaces an earlier one.
        /// </summary>
        public static TowerVisualManager Instance; //Singleton

        [Header("Tower Visuals")]
        public List<TowerVisual> ArrowTowerVisualList;
        public List<TowerVisual> SplashTowerVisualList;
        public List<TowerVisual> IceTowerVisualsList;

        [Header("Objective Sprites")]
        public List<ObjectiveSprite> ObjectiveSprites;

        private Dictionary<int, TowerVisual> ArrowTowerVisuals = new Dictionary<int, TowerVisual>();
        private Dictionary<int, TowerVisual> SplashTowerVisuals = new Dictionary<int, TowerVisual>();
        private Dictionary<int, TowerVisual> IceTowerVisuals = new Dictionary<int, TowerVisual>();

        private void Awake()
        {
            Instance = this;

            Init();
        }

        private void Init()
        {
            InitTowerVisuals(ArrowTowerVisualList, ArrowTowerVisuals);
            InitTowerVisuals(SplashTowerVisualList, SplashTowerVisuals);
            InitTowerVisuals(IceTowerVisualsList, IceTowerVisuals);
        }

        private void InitTowerVisuals(List<TowerVisual> targetVisualList, Dictionary<int, TowerVisual> targetVisualDictionary)
        {
            for (int i = 0; i < targetVisualList.Count; i++)
            {
                // List position decides the tier: index 0 becomes tier 1, and the visual's own
                // Tier field is overwritten to match its key.
                targetVisualList[i].Tier = i + 1;
                // Add throws on an existing key, so filling a dictionary that already holds these
                // tiers would stop with an exception.
                targetVisualDictionary.Add(i + 1, targetVisualList[i]);
            }
        }

        public TowerVisual GetTowerVisualViaTier(TowerType targetType, int tier)
        {
            TowerVisual returnValue = null;
            switch (targetType)
            {
                case TowerType.Arrow:
                    // Tiers above the highest defined tier are clamped to it. With three arrow
                    // visuals, tier 5 becomes 3 and returns the third list entry.
                    tier = tier >= ArrowTowerVisuals.Count ? ArrowTowerVisuals.Count : tier;
                    returnValue = ArrowTowerVisuals[tier];
                    break;
                case TowerType.Ice:
                    tier = tier >= IceTowerVisuals.Count ? IceTowerVisuals.Count : tier;
                    returnValue = IceTowerVisuals[tier];
                    break;
                // Cannon towers draw from the splash visual list.
                case TowerType.Cannon:
                    tier = tier >= SplashTowerVisuals.Count ? SplashTowerVisuals.Count : tier;
                    returnValue = SplashTowerVisuals[tier];
                    break;
                // Any other tower type leaves the result null.
                default:
                    break;
            }

            return returnValue;
        }

        public Sprite GetObjectiveSprite(int enemyId)
        {
            ObjectiveSprite os = null;

            // The linear search returns the first entry whose EnemyId matches, so if ids repeat,
            // later entries are never used.
            for (int i = 0; i < ObjectiveSprites.Count; i++)
            {
                if (enemyId == ObjectiveSprites[i].EnemyId)
                {
                    os = ObjectiveSprites[i];
                    break;
                }
            }

            return os.EnemyIconSprite;
        }
    }

    [Serializable]
    public class ObjectiveSprite
    {
        public int EnemyId;
        public Sprite EnemyIconSprite;
    }
}
