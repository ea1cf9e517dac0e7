/*
 * Abstract base for a kind of entity that holds a tier number and empty virtual hooks for
 * creating, deleting and registering units, which subclasses can override.
 */
using UnityEngine;
using GalriLor;

namespace FenbeTor
{
    public abstract class Entity : MonoBehaviour
    {

        #region Entity Properties

        [Header("Entity Properties")]
        public string EntityName;
        public string TierLevel;
        [SerializeField]
        public int Tier { get; private set; }

        #endregion

        private void Awake()
        {
            // -1 marks a tier that InitTier has not set yet; one UpgradeTierLevel from here yields
            // 0.
            Tier = -1;
        }

        protected virtual void Start()
        {

        }

        public void InitTier(int tier)
        {
            Tier = tier;
        }

        public virtual void UpgradeTierLevel()
        {
            Tier++;
        }

        public virtual void CreateUnit(int id, int sessionLevel, Vector3 pos) { }
        public virtual void DeleteUnit() { }
        public virtual void RegisterUnit(Unit unit) { }

    }
}
