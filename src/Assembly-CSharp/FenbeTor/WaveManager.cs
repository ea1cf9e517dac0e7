/*
 * Builds each wave from waveGenerator output, then spawns, moves and tracks its enemies until
 * every kill objective is met. BuildWave turns each generated part into a kill Condition, merged
 * per enemy type, and a Sample that holds spawn timing, speed, health and Formations. StartLoop
 * then begins a self-rescheduling Invoke chain of CreateFromSample that cycles through the
 * Samples. Spawned enemies go into TempEnemies, which Update walks along map waypoints or, in
 * Prestige mode, toward the run-away point. Kills reported through SetConditions update the
 * Conditions and the UI, and end the wave once every condition holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class WaveManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so only the most recently awakened WaveManager is reachable through it.
        /// </summary>
        public static WaveManager Instance;

        public Enemy TempEnemyPrefab;
        public Enemy Enemy1;
        public Enemy Enemy2;
        public Enemy Enemy3;
        public Enemy Enemy4;
        public Enemy Enemy5;
        public float TempSpeed;
        /// <summary>
        /// Holds the enemies that Update still moves. Removing one from here, through
        /// StopEnemyMovement or by reaching the exit, stops its movement without destroying it.
        /// </summary>
        public List<Enemy> TempEnemies;

        public Wave CurrentWave;
        public Sample CurrentSample;
        /// <summary>
        /// Set when the wave completes; it stops both the spawn chain and Update movement, and
        /// StartLoop clears it.
        /// </summary>
        public bool StopEnemyActions;
        /// <summary>
        /// Once Run sets this, Update sends enemies to the run-away point instead of along
        /// waypoints; nothing here clears it.
        /// </summary>
        public bool Prestige;
		public float CurrentSwipeDamage = 0.1f;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {

        }

        public void BuildWave(int WaveIndex)
        {
            // Cancels pending CreateFromSample calls so the previous wave's spawn chain does not
            // keep running alongside the new one.
            CancelInvoke();

            Wave wave = new Wave(WaveIndex);

            InGameUI.Instance.SetWaveText(WaveIndex);

            List<wavePart> currentWave = waveGenerator.current.generateWave(WaveIndex);

            InGameUI.Instance.DisableEnemyWanteds();
            InGameUI.Instance.ResetProgressBar();
			// Indexing the first part requires the generator to return at least one part, and
			// swipe damage is read only from that part.
			CurrentSwipeDamage = currentWave[0].swipeDamage;

			for (int i = 0; i < currentWave.Count; i++)
            {
                int enemyAmount = currentWave[i].enemy.conditionCount;

                // A spawn_count of 0 is raised to 1 because Sample reads its first Formation. The
                // kill target then becomes formation_count, so formation_count 3 gives 3 enemies
                // instead of conditionCount.
                if (currentWave[i].enemy.spawn_count == 0)
                {
                    currentWave[i].enemy.spawn_count = 1;
                    enemyAmount = currentWave[i].enemy.spawn_count * currentWave[i].enemy.formation_count;
                }

                //current wave killed enemies
                Condition condition = wave.AddCondition(currentWave[i].enemy.index, enemyAmount);

                int enemyType = currentWave[i].enemy.index;
                float timeStep = currentWave[i].enemy.timeGap;
                int formationCount = currentWave[i].enemy.formation_count;
                int spawnCount = currentWave[i].enemy.spawn_count;
                float speed = currentWave[i].enemy.speed;
                double health = currentWave[i].enemy.health;
				
                // Each part becomes one Sample indexed by its list position, so the same enemy
                // type in two parts yields two Samples but a single merged Condition.
                Sample sample = new Sample(i, enemyType, timeStep, enemyAmount, formationCount, spawnCount, speed, health);

                wave.AddSample(sample);
            }

            InGameUI.Instance.SetObjectives(wave.Conditions);

            // Must run after every AddSample, since it totals EnemySampleAmount across the Samples
            // for the progress bar.
            wave.EndBuildingWave();

            CurrentWave = wave;

            StartLoop();
        }

        private void StartLoop()
        {
            StopEnemyActions = false;

            CurrentSample = CurrentWave.Samples[0];

            CreateFromSample();
        }

        private void CreateFromSample()
        {
            if (StopEnemyActions)
                return;

            SendEnemy(CurrentSample);

            // Once a sample has sent its full amount, the chain moves to the next Sample, wrapping
            // to the first, and waits two extra seconds. Samples keep cycling until
            // CheckWaveCompleted cancels the chain.
            if (CurrentSample.IsSampleCompleted())
            {
                CurrentSample = CurrentWave.GetNextSample(CurrentSample);

                Invoke("CreateFromSample", CurrentSample.GetTimeStep(true));
            }
            else
            {
                Invoke("CreateFromSample", CurrentSample.GetTimeStep(false));
            }
        }

        private void SendEnemy(Sample sample)
        {
            // EnemySampleType values 2 to 5 choose Enemy2 to Enemy5; any other value falls back to
            // Enemy1.
            Enemy targetPrefab = Enemy1;

            if (sample.EnemySampleType == 2)
            {
                targetPrefab = Enemy2;
            }
            else if (sample.EnemySampleType == 3)
            {
                targetPrefab = Enemy3;
            }
            else if (sample.EnemySampleType == 4)
            {
                targetPrefab = Enemy4;
            }
            else if (sample.EnemySampleType == 5)
            {
                targetPrefab = Enemy5;
            }



            // Example with FormationType 3: the first call sends left, then right, for a count of
            // 2. The next call sends left, completing the formation, which rolls over to a fresh
            // formation whose AnyEnemySent is false, so no right enemy follows. Enemies thus come
            // in pairs, with an odd one sent alone.
            if (sample.FormationType == 1)
            {
                CreateEnemy(sample, targetPrefab, sample.FormationType, RowPosition.Left);
            }
            else if (sample.FormationType > 1)
            {
                CreateEnemy(sample, targetPrefab, sample.FormationType, RowPosition.Left);

                if (sample.CurrentFormation.AnyEnemySent)
                {
                    CreateEnemy(sample, targetPrefab, sample.FormationType, RowPosition.Right);
                }
            }
        }

        private void CreateEnemy(Sample sample, Enemy targetPrefab, int formationType, RowPosition rowPosition)
        {
            // The enemy is counted before it is spawned, and this is what sets the AnyEnemySent
            // flag that SendEnemy checks before sending the right-hand enemy.
            sample.EnemySent(1);

            Enemy enemy = Instantiate(targetPrefab, new Vector3(0, 0, 16), Quaternion.identity);

            enemy.Init(CurrentWave.WaveIndex, sample.EnemySampleHealh);

            WayPoint wp = MapManager.Instance.GetStartWayPoint(rowPosition);

            // Sample speed is scaled by 0.1 before it is handed to the enemy, so a generator speed
            // of 20 is passed as 2.
            enemy.Go(wp, rowPosition, sample.SampleSpeed * 0.1f);

            TempEnemies.Add(enemy);
        }

        public void CheckWaveCompleted()
        {
            if (CurrentWave.IsWaveCompleted())
            {
                // Raised first so a pending CreateFromSample or Update tick does nothing further
                // while the remaining enemies are cleared.
                StopEnemyActions = true;

                CancelInvoke();
                KillAllEnemies();

                CoreGameController.Instance.WaveSucceded();
            }
        }

        public void SetConditions(int enemyType)
        {
			// Kills that arrive after completion are ignored, so the completion steps below do not
			// run again for this wave.
			if (CurrentWave.IsWaveCompleted())
				return;

            List<Condition> conditions = CurrentWave.Conditions;

            for (int i = 0; i < conditions.Count; i++)
            {
                if (conditions[i].EnemyType == enemyType)
                {
                    // Every condition with this enemy type is counted. The UI figure is clamped to
                    // EnemyAmount, so 7 kills against a target of 5 show 5 while the stored count
                    // keeps 7.
                    conditions[i].KilledEnemyCount += 1;

                    int killedEnemyCount = Mathf.Clamp(conditions[i].KilledEnemyCount, 0, conditions[i].EnemyAmount);
                    InGameUI.Instance.UpdateObjectiveItem(enemyType, killedEnemyCount);
                }
            }

            // The return value is unused; the call refreshes CurrentWave.KilledEnemyCount as the
            // unclamped sum, which the progress bar reads next.
            CurrentWave.GetKilledEnemyCount();
            InGameUI.Instance.UpdateProgressBar(CurrentWave.TotalEnemyCount, CurrentWave.KilledEnemyCount);

            CheckWaveCompleted();
        }

        public void Run()
        {
            // Run turns the enemies around once, and Update then drives them toward the run-away
            // point each frame.
            Prestige = true;

            for (int i = TempEnemies.Count - 1; i >= 0; i--)
            {
                TempEnemies[i].transform.Rotate(Vector3.up * 180);
            }
        }

        private void Update()
        {
			if (StopEnemyActions)
			{
				return;
			}

			if (Prestige)
            {
                // Fleeing enemies move in world space at twice their speed and stop within 0.2
                // units of the run-away point. They stay in TempEnemies.
                for (int i = TempEnemies.Count - 1; i >= 0; i--)
                {
                    if (Vector2.Distance(MapManager.Instance.RunAwayPoint.position, TempEnemies[i].transform.position) >= 0.2f)
                    {
                        TempEnemies[i].transform.Translate(((Vector2)MapManager.Instance.RunAwayPoint.position - (Vector2)TempEnemies[i].transform.position).normalized * TempEnemies[i].GetSpeed() * 2.0f * Time.deltaTime, Space.World);
                    }
                }
            }
            else
            {
                // The loop runs backwards because an enemy that reaches the exit is removed from
                // TempEnemies mid-loop, which would otherwise skip the next element.
                for (int i = TempEnemies.Count - 1; i >= 0; i--)
                {
                    if (TempEnemies[i].IsActive)
                    {
                        Vector2 currentWayPoint = TempEnemies[i].TargetWaypoint.WayPointPosition;

                        if (Vector2.Distance(currentWayPoint, TempEnemies[i].transform.position) >= 0.2f)
                        {
                            TempEnemies[i].transform.Translate((currentWayPoint - (Vector2)TempEnemies[i].transform.position).normalized * TempEnemies[i].GetSpeed() * Time.deltaTime);
                        }
                        else
                        {
                            // At the last waypoint of its row, the enemy starts stealing and
                            // leaves TempEnemies, so it is no longer moved here.
                            if (!MapManager.Instance.CheckWaypointIsExit(TempEnemies[i].TargetWaypoint, TempEnemies[i].CurrentRowPosition))
                            {
                                TempEnemies[i].SetNextWaypoint(MapManager.Instance.GetNextWayPoint(TempEnemies[i].TargetWaypoint));
                            }
                            else
                            {
                                TempEnemies[i].StartSteal();
                                TempEnemies.Remove(TempEnemies[i]);
							}
                        }

                    }
                }
            }

        }

        private void KillAllEnemies()
        {
            // Iterating backwards keeps the sweep valid if InstantDie takes entries out of
            // TempEnemies.
            for (int i = TempEnemies.Count - 1; i >= 0; i--)
            {
                TempEnemies[i].InstantDie(false);
            }
        }

        public void PrestigeKillAll()
        {
            for (int i = TempEnemies.Count - 1; i >= 0; i--)
            {
                TempEnemies[i].InstantDie(true);
            }
        }

        public void StopEnemyMovement(Enemy enemy)
        {
            // Only stops Update from moving the enemy; the object stays in the scene until
            // RemoveEnemy destroys it.
            TempEnemies.Remove(enemy);
        }

        public void RemoveEnemy(Enemy enemy)
        {
            Destroy(enemy.gameObject);
        }
    }

    /// <summary>
    /// Holds one wave's kill Conditions and spawn Samples. TotalEnemyCount is filled by
    /// EndBuildingWave, and KilledEnemyCount by GetKilledEnemyCount.
    /// </summary>
    [System.Serializable]
    public class Wave
    {
        // Data;
        public int WaveIndex;
        public List<Condition> Conditions;
        public List<Sample> Samples;
        public int TotalEnemyCount;
        public int KilledEnemyCount;

        public Wave(int waveIndex)
        {
            WaveIndex = waveIndex;
            Conditions = new List<Condition>();
            Samples = new List<Sample>();
            KilledEnemyCount = 0;
        }

        private void CalculateTotalEnemyCount()
        {
            TotalEnemyCount = 0;

            for (int i = 0; i < Samples.Count; i++)
            {
                TotalEnemyCount += Samples[i].EnemySampleAmount;
            }
        }

        public int GetKilledEnemyCount()
        {

            KilledEnemyCount = 0;
            for (int i = 0; i < Conditions.Count; i++)
            {
                KilledEnemyCount += Conditions[i].KilledEnemyCount;
            }

            return KilledEnemyCount;
        }

        public void AddCondition(Condition condition)
        {
            Conditions.Add(condition);
        }

        /// <summary>
        /// Merges by enemy type: adding type 2 with 4 and then type 2 with 3 leaves one Condition
        /// with EnemyAmount 7, and that Condition is returned.
        /// </summary>
        public Condition AddCondition(int enemyType, int enemyConditionCount)
        {
            bool findSameCondition = false;
            Condition returnCondition = null;
            for (int i = 0; i < Conditions.Count; i++)
            {
                if (Conditions[i].EnemyType == enemyType)
                {
                    Conditions[i].EnemyAmount += enemyConditionCount;
                    findSameCondition = true;

                    returnCondition = Conditions[i];
                }
            }

            if (!findSameCondition)
            {
                Condition newCondition = new Condition(enemyType, enemyConditionCount);
                Conditions.Add(newCondition);

                returnCondition = newCondition;
            }

            if (returnCondition == null)
            {
                Debug.LogError("Condition is NULL !!!");
            }

            return returnCondition;
        }

        public void AddSample(Sample sample)
        {
            Samples.Add(sample);
        }

        public Sample GetNextSample(Sample CurrentSample)
        {
            int index;
            // A sample that is not found gives -1, so the next index is also 0 and the cycle
            // restarts at the first Sample.
            int currentSampleIndex = Samples.IndexOf(CurrentSample);

            if (currentSampleIndex >= Samples.Count - 1)
            {
                index = 0;
            }
            else
            {
                index = currentSampleIndex + 1;
            }

            // Resets the finished sample's sent count so it can send its full amount again when
            // the cycle returns to it.
            CurrentSample.Init();

            return Samples[index];
        }

        public bool IsWaveCompleted()
        {
            // An empty Conditions list counts as completed.
            for (int i = 0; i < Conditions.Count; i++)
            {
                if (!Conditions[i].CheckCondition())
                    return false;
            }

            return true;
        }

        public void EndBuildingWave()
        {
            CalculateTotalEnemyCount();
        }
    }

    /// <summary>
    /// A kill objective for one enemy type, met once KilledEnemyCount reaches EnemyAmount.
    /// </summary>
    [System.Serializable]
    public class Condition
    {
        public int EnemyType;
        public int EnemyAmount;
        public int KilledEnemyCount;

        public Condition(int enemyType, int enemyAmount)
        {
            this.EnemyType = enemyType;
            this.EnemyAmount = enemyAmount;

            KilledEnemyCount = 0;
        }

        public bool CheckCondition()
        {
            return KilledEnemyCount >= EnemyAmount;
        }


    }

    /// <summary>
    /// The spawn plan for one generated part: it counts sent enemies against EnemySampleAmount.
    /// When FormationType is above 1, it also groups them into Formations of FormationType enemies
    /// each.
    /// </summary>
    [System.Serializable]
    public class Sample
    {
        // Data;
        public int SampleIndex;
        public bool SampleCompleted;
        public int EnemySampleType;
        public double EnemySampleHealh;
        public int EnemySampleAmount;
        public int SentEnemyCount;
        public int FormationType;
        public int SentFormationCounter;
        public float TimeStep;
        public float FormationTimeStep;
        public float SampleSpeed;

        public List<Formation> Formations;
        public Formation CurrentFormation;

        public Sample(int sampleIndex, int enemyType, float timeStep, int enemyAmount, int formationCount, int spawnCount, float sampleSpeed, double sampleHealth)
        {
            SampleIndex = sampleIndex;
            SampleSpeed = sampleSpeed;
            EnemySampleType = enemyType;
            EnemySampleAmount = enemyAmount;
            EnemySampleHealh = sampleHealth;
            TimeStep = timeStep;
            SentEnemyCount = 0;
            SampleCompleted = false;

            Formations = new List<Formation>();
            // Needs a spawnCount of at least 1, since CurrentFormation is read from index 0 just
            // below.
            for (int i = 0; i < spawnCount; i++)
            {
                Formation formation = new Formation(formationCount, formationCount);
                Formations.Add(formation);
            }

            CurrentFormation = Formations[0];

            FormationType = formationCount;
        }

        public float GetTimeStep(bool isNextWave)
        {
            if (isNextWave)
            {
                // Moving to the next Sample adds two seconds to the usual gap, so a TimeStep of
                // 1.5 gives 3.5.
                return 2 + TimeStep;
            }
            else
            {
                if (FormationType == 1)
                {
                    return TimeStep;
                }
                else
                {
                    if (CurrentFormation.AnyEnemySent)
                        return TimeStep;
                    else
                        return TimeStep;
                }
            }
        }

        public void Init()
        {
            SentEnemyCount = 0;
        }

        public bool IsSampleCompleted()
        {
            return SentEnemyCount >= EnemySampleAmount;
        }

        public void EnemySent(int count)
        {
            SentEnemyCount += count;

            if (FormationType > 1)
            {
                CurrentFormation.FormationEnemySent();

                // Formations cycle: after the last one, the index wraps to the first, which is
                // reset before reuse.
                if (CurrentFormation.IsFormationCompleted())
                {
                    int formationIndex = Formations.IndexOf(CurrentFormation);

                    if (formationIndex == Formations.Count - 1)
                        formationIndex = -1;

                    CurrentFormation = Formations[formationIndex + 1];
                    CurrentFormation.Init();
                }
            }
        }

        public bool ChechCurrentFormation()
        {
            return CurrentFormation.IsFormationCompleted();
        }

    }


    [System.Serializable]
    public class Formation
    {
        public int FormationType;
        public int FormationCapacity;
        public int CurrentSentEnemies;
        public bool AnyEnemySent;
        public bool Completed;

        public Formation(int formationType, int formationCapacity)
        {
            FormationType = formationType;
            FormationCapacity = formationCapacity;

            Init();
        }

        public void Init()
        {
            CurrentSentEnemies = 0;
            Completed = false;
            AnyEnemySent = false;
        }

        public void FormationEnemySent()
        {
            AnyEnemySent = true;
            CurrentSentEnemies++;
        }

        public bool IsFormationCompleted()
        {
            // Uses equality rather than at-least because the count is compared right after each
            // increment, and the formation is replaced as soon as it matches.
            return CurrentSentEnemies == FormationCapacity;
        }
    }

}
