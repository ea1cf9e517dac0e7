/*
 * Declares the FenbeTor enums for tower, attack, row side, double-boost and upgrade kinds;
 * SessionState and GameState have no members.
 */
namespace FenbeTor
{
    public enum TowerType
    {
        Arrow,
        Cannon,
        Ice
    }

    public enum AttackType
    {
        SingleTarget,
        Zone
    }

    public enum RowPosition
    {
        Left,
        Right
    }

    public enum DoubleBoostType
    {
        Damage,
        Gold
    }

    public enum UpgradeCategoryType
    {
        None,
        ByGold,
        ByPrestige,
        ByHard
    }

    public enum UpgradeType
    {
        Tower
    }

    public enum SessionState
    {
    }

    public enum GameState
    {
    }
}
