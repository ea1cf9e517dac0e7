/*
 * Builds a wave's parts from meta values held by metaManager.current. For enemy types 1 to 5 it
 * skips any whose "enemy:N:fromWave" is above the wave index. Each remaining type is filled with
 * counts, gap and speed read from keys of that pattern, a health computed for the wave, and a
 * swipe damage equal to that health times "wave:swipeDamageShare". Awake stores the instance in
 * the static current.
 */
using System.Collections.Generic;
using UnityEngine;

public class waveGenerator : MonoBehaviour {

    public static waveGenerator current;

    private const int EnemyTypeCount = 5;

    void Awake () {
        current = this;
    }

    // One part for each enemy type that the wave has reached.
    public List<wavePart> generateWave(int waveIndex)
    {
        List<wavePart> parts = new List<wavePart>();
        for (int i = 1; i <= EnemyTypeCount; i++)
        {
            string enemyString = "enemy:" + i;
            if (waveIndex < metaManager.current.getIntMeta(enemyString + ":fromWave"))
            {
                continue;
            }

            waveEnemy enemy = new waveEnemy();
            enemy.index = i;
            enemy.conditionCount = metaManager.current.getIntMeta(enemyString + ":killCount");
            enemy.formation_count = metaManager.current.getIntMeta(enemyString + ":formationCount");
            enemy.spawn_count = metaManager.current.getIntMeta(enemyString + ":spawnCount");
            enemy.timeGap = metaManager.current.getFloatMeta(enemyString + ":timeGap");
            enemy.speed = metaManager.current.getFloatMeta(enemyString + ":speed");
            enemy.health = metaManager.current.calculateEnemyHealth(enemyString, waveIndex);

            wavePart part = new wavePart();
            part.enemy = enemy;
            // A health of 200 with a share of 0.25 gives a swipe damage of 50; the double result
            // is narrowed to float.
            part.swipeDamage = (float)(enemy.health * metaManager.current.getFloatMeta("wave:swipeDamageShare"));
            parts.Add(part);
        }
        return parts;
    }
}

public class wavePart
{
    public waveEnemy enemy;
    public float swipeDamage;
}

public class waveEnemy
{
    public int index;
    public int conditionCount;
    public int spawn_count;
    public int formation_count;
    public float timeGap;
    public float speed;
    public double health;
}
