/*
 * Abstract component base carrying a unit's name, id, tier and session level, and leaving
 * UpgradeSessionLevel to each subclass.
 */
using UnityEngine;

namespace FenbeTor
{
    public abstract class Unit : MonoBehaviour
    {
        [Header("Entity Properties")]
        public string UnitName;
        public int SessionLevel;
        public int Id;
        public int Tier;

        public abstract void UpgradeSessionLevel();
    }
}
