/*
 * Base for the play tests: each test builds a Session on one of the host's scenes and drives it
 * with text commands, as a player would. The constructor clears PlayerPrefs and the time scale, so
 * no save or slow-down carries over between tests. Tests that need a given save call Seed before
 * Start. After Start, Run and WaitUntil advance the scene, and All, Named and TextOf read only the
 * objects that are active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeTor;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test starts from an empty PlayerPrefs and plays a scene that the host builds, as a player would.
    public abstract class Play
    {
        /// <summary>
        /// Set by Start; Run, WaitUntil and ComeBackAfter use it, so they fail until Start has run.
        /// </summary>
        protected Session Session;

        protected Play()
        {
            // PlayerPrefs outlive a single test, so a save written by one test would otherwise be
            // loaded by the next.
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1f;
        }

        protected void Start(int buildIndex = Session.GameScene)
        {
            Session = new Session(buildIndex);
            // Gives the scene a first 0.2 s to load before the test acts on it.
            Run("wait 0.2");
        }

        protected string Run(params string[] lines)
        {
            string output = string.Empty;
            foreach (string line in lines)
            {
                string printed = Session.Execute(line);
                // A mistyped command or a press with no active button fails the test here, instead
                // of passing silently while doing nothing.
                Assert.DoesNotContain("not a command", printed);
                Assert.DoesNotContain("no active button", printed);
                output += printed;
            }
            return output;
        }

        protected void WaitUntil(Func<bool> condition, float seconds)
        {
            // Polls in 0.1 s steps. With seconds = 1, the condition gets about ten chances before
            // the assert fails.
            for (float waited = 0f; !condition(); waited += 0.1f)
            {
                Assert.True(waited < seconds, "waited " + seconds + " s");
                Run("wait 0.1");
            }
        }

        // Pauses, sets the clock of the last save back, then resumes.
        protected void ComeBackAfter(TimeSpan away, string lastMinuteGold)
        {
            Run("pause");
            // Stores the save time as a ToBinary value written as a string, set back by the time
            // spent away.
            PlayerPrefs.SetString("DateSaveStr", DateTime.UtcNow.Subtract(away).ToBinary().ToString());
            // With null, LastMinGold keeps whatever it held before; after the constructor cleared
            // it, it stays unset.
            if (lastMinuteGold != null)
            {
                PlayerPrefs.SetString("LastMinGold", lastMinuteGold);
            }
            Run("resume");
        }

        protected static void Seed(int gold, int wave = 1, int prestige = 0, params TowerSaveData[] towers)
        {
            SaveData save = new SaveData { Gold = gold, Wave = wave, Prestige = prestige, ArrowTowerTier = 1, SplashTowerTier = 1, FreezeTowerTier = 1 };
            save.Towers.AddRange(towers);
            PlayerPrefs.SetString("Save_v3", JsonUtility.ToJson(save));
        }

        protected static TowerSaveData Tower(int id, TowerType type, int level = 1)
        {
            // The id is also an index into GameScene.TowerPoints, so it must be a valid index
            // there.
            return new TowerSaveData { Id = id, Type = type, Level = level, Position = GameScene.TowerPoints[id] };
        }

        protected static List<T> All<T>()
        {
            return PlayerLoop.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
        }

        protected static GameObject Named(string name)
        {
            // Returns null when no active object has the name; tests use that to check that a
            // popup is absent.
            return PlayerLoop.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        protected static string TextOf(string name)
        {
            // Throws a NullReferenceException when no active object has the name.
            return Named(name).GetComponent<Text>().text;
        }
    }
}
