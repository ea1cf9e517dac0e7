// Stand-in for the analytics service: each event goes to Debug.Log.
using UnityEngine;

namespace FenbeTor
{
    public class AnalyticsManager
    {
        public static readonly AnalyticsManager Current = new AnalyticsManager();

        private static void Send(string eventName, params object[] values)
        {
            Debug.Log("analytics: " + eventName + " " + string.Join(", ", values));
        }

        public void onTowerBuild(TowerType towerType, int towerPointId) => Send("tower_build", towerType, towerPointId);
        public void onWaveEnd(int wave) => Send("wave_end", wave);
        public void onPrestigeWave(int wave) => Send("prestige_wave", wave);
        public void onRewaredVideo(int placement) => Send("rewarded_video", placement);
        public void onMaxGold(float gold) => Send("max_gold", gold);
        public void onMaxPrestige(float prestige) => Send("max_prestige", prestige);
        public void onMaxWave(int wave) => Send("max_wave", wave);
        public void onTowerLevelUpgrade(TowerType towerType, int level) => Send("tower_level", towerType, level);
        public void onTierUpgrade(TowerType towerType, int tier) => Send("tier_upgrade", towerType, tier);
        public void onOfflineGoldEarned(float gold, bool doubled) => Send("offline_gold", gold, doubled);
    }
}
