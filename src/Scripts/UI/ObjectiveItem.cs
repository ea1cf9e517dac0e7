/*
 * Shows one objective row with an enemy icon, a goal number and a kill count. Init fills and shows
 * the row, Update rewrites only the count, and Reset hides it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTor
{
    /// <summary>
    /// ObjectiveItem.cs
    /// <para>Description : Component of UI element on left side, shows the objective.</para>
    /// </summary>
    public class ObjectiveItem : MonoBehaviour
    {
        #region Public Fields

        public bool IsActive;

        public int CurrentId;

        public Text TextGoal;
        public Text TextKilled;
        public Image EnemyIcon;

        #endregion

        #region Public Methods

        public void InitObjectiveItem(int id, int goal, Sprite enemySprite)
        {
            IsActive = true;
            CurrentId = id;
            TextGoal.text = goal.ToString();
            // The killed text ends in a slash and the goal is a separate Text, so a count of 3
            // shows as "3/" beside the goal.
            TextKilled.text = "0/";
            EnemyIcon.sprite = enemySprite;
            this.gameObject.SetActive(true);
        }

        public void UpdateObjectiveItem(int killedEnemy)
        {
            TextKilled.text = killedEnemy.ToString() + "/";
        }

        public void ResetObjectiveItem()
        {
            // Clears IsActive along with hiding the row, so the same item can be filled again by
            // InitObjectiveItem.
            IsActive = false;
            this.gameObject.SetActive(false);
        }

        #endregion
    }
}
