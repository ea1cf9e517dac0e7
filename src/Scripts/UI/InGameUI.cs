/*
 * Drives the in-game HUD through a static Instance set in Awake, which other scripts use to push
 * wave numbers, objective and enemy-count rows, progress-bar values, and gold and prestige totals,
 * and to open the offline-gold and prestige popups. Gold and prestige amounts are formatted
 * through metaManager.current.abbreviate. A gold update flagged as a collection arms a pulse that
 * Update runs each frame on the gold background until it finishes. Wave completion fires the wave
 * animator trigger and, 1.1 seconds later, tweens the progress bar back to empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

namespace FenbeTor
{
    /// <summary>
    /// InGameUI.cs
    /// <para>Description : Sets gameplay UI elements, such as wave count, wave objectives, current swag amount.</para>
    /// </summary>
    public class InGameUI : MonoBehaviour
    {
        #region Public Fields

        /// <summary>
        /// Set in Awake; if more than one InGameUI awakes, the last one to do so is the one reached
        /// through this field.
        /// </summary>
        public static InGameUI Instance;

        public RectTransform Parent;

        public Text GoldAmount;

        public Text PrestigeAmount;

        public RectTransform GoldBackground;

        [Header("Wave")]

        public Animator WaveAnimator;
        public Text WaveText;

        /// <summary>
        /// SetObjectives fills these in list order, one per condition; UpdateObjectiveItem then
        /// finds an entry by its CurrentId.
        /// </summary>
        public List<ObjectiveItem> ObjectiveItems;

        /// <summary>
        /// Enemy types 1 to 5 each have a row object, a wanted count text and a killed count text,
        /// chosen by the if chains below; any other type number matches no row and is ignored.
        /// </summary>
        public GameObject Enemy1WantedObj;
        public Text Enemy1WantedCount;
        public Text Enemy1KilledCount;

        public GameObject Enemy2WantedObj;
        public Text Enemy2WantedCount;
        public Text Enemy2KilledCount;

        public GameObject Enemy3WantedObj;
        public Text Enemy3WantedCount;
        public Text Enemy3KilledCount;

        public GameObject Enemy4WantedObj;
        public Text Enemy4WantedCount;
        public Text Enemy4KilledCount;

        public GameObject Enemy5WantedObj;
        public Text Enemy5WantedCount;
        public Text Enemy5KilledCount;

        /// <summary>
        /// Its size, from 0 to 1, is the fraction shown; UpdateProgressBar tweens it and
        /// ResetProgressBar sets it directly.
        /// </summary>
        public Scrollbar ProgressBar;

        [Header("Currency")]

        public StealTextObject stealTextObject;

        [Header("PopUp")]

        public OfflineGoldPopup OfflinePopup;

        public PrestigeOfferPopup PrestigeOffer;

        public PrestigeResultPopup PrestigeResult;

        #endregion

        #region Private Fields

        /// <summary>
        /// Peak scale of the gold background pulse; GoldAnimUpdate eases from this back to 1.
        /// </summary>
        private const float GoldScaleConst = 1.25f;

        private readonly Vector3 GoldScaleVector = Vector3.one * GoldScaleConst;

        /// <summary>
        /// Multiplies Time.deltaTime for the pulse timer, so a pulse lasts about a fifth of a
        /// second.
        /// </summary>
        private const float ScaleSpeed = 5f;

        /// <summary>
        /// Runs from 0 to just past 1 during a pulse and is used as the Lerp factor.
        /// </summary>
        private float mGoldAnimTimer;

        /// <summary>
        /// Set by UpdateGoldAmount on a gold collection and cleared by GoldAnimUpdate when the
        /// pulse ends; Update runs the pulse only while it is true.
        /// </summary>
        private bool mMakeGoldAnim;

        #endregion

        #region Unity LifeCycle

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {

        }

        private void Update()
        {
            if(mMakeGoldAnim)
            {
                GoldAnimUpdate();
            }
        }

        #endregion

        #region Waves

        /// <summary>
        /// Plays the wave-complete animation, then calls ProgressBarTransition by name 1.1 seconds
        /// later, so renaming that method silently stops the call.
        /// </summary>
        public void StartWaveTransiton()
        {
            WaveAnimator.SetTrigger("completeTrigger");
            Invoke("ProgressBarTransition", 1.1f);
        }

        private void ProgressBarTransition()//a lazy solution to sync between wave transition's (end part) & progressbarUpdate.UpdateProgressBar
        {
            // 0 out of 20 gives a target of 0, so this tweens the bar back to empty.
            UpdateProgressBar(20, 0);
        }
        
        public void SetWaveText(int wave)
        {
            WaveText.text = wave.ToString();
        }

        #endregion

        #region Objectives

        /// <summary>
        /// Initializes one objective item per condition, passing the enemy type, the required
        /// amount and the sprite TowerVisualManager returns for that type.
        /// </summary>
        public void SetObjectives(List<Condition> conditions)
        {
            if(conditions.Count > 5)
            {
                Debug.LogError("Condition count can't be greater then 5.");
            }

            for (var i = 0; i < conditions.Count; i++)
            {
                ObjectiveItems[i].InitObjectiveItem(conditions[i].EnemyType, conditions[i].EnemyAmount, TowerVisualManager.Instance.GetObjectiveSprite(conditions[i].EnemyType));
            }
        }

        public void UpdateObjectiveItem(int enemyType, int killedCount)
        {
            // Only the first item whose CurrentId equals enemyType is updated; if none matches,
            // nothing changes.
            for (var i = 0; i < ObjectiveItems.Count; i++)
            {
                if(ObjectiveItems[i].CurrentId == enemyType)
                {
                    ObjectiveItems[i].UpdateObjectiveItem(killedCount);
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the row for enemyType, writes the wanted count, and resets the killed text to
        /// "0/".
        /// </summary>
        public void EnableEnemyWanted(int enemyType, int wanted, int killed)
        {
            if(enemyType == 1)
            {
                Enemy1WantedObj.SetActive(true);
                Enemy1WantedCount.text = wanted.ToString();
                Enemy1KilledCount.text = 0 + "/";
            }
            else if(enemyType == 2)
            {
                Enemy2WantedObj.SetActive(true);
                Enemy2WantedCount.text = wanted.ToString();
                Enemy2KilledCount.text = 0 + "/";
            }
            else if (enemyType == 3)
            {
                Enemy3WantedObj.SetActive(true);
                Enemy3WantedCount.text = wanted.ToString();
                Enemy3KilledCount.text = 0 + "/";
            }
            else if (enemyType == 4)
            {
                Enemy4WantedObj.SetActive(true);
                Enemy4WantedCount.text = wanted.ToString();
                Enemy4KilledCount.text = 0 + "/";
            }
            else if (enemyType == 5)
            {
                Enemy5WantedObj.SetActive(true);
                Enemy5WantedCount.text = wanted.ToString();
                Enemy5KilledCount.text = 0 + "/";
            }
        }

        public void UpdateEnemyWanted(int enemyType, int killed)
        {
            if(enemyType == 1)
            {
                // The killed text ends with a slash, e.g. 3 killed shows "3/"; the wanted count
                // lives in its own Text.
                Enemy1KilledCount.text = killed.ToString() + "/";
            }
            else if (enemyType == 2)
            {
                Enemy2KilledCount.text = killed.ToString() + "/";
            }
            else if (enemyType == 3)
            {
                Enemy3KilledCount.text = killed.ToString() + "/";
            }
            else if (enemyType == 4)
            {
                Enemy4KilledCount.text = killed.ToString() + "/";
            }
            else if (enemyType == 5)
            {
                Enemy5KilledCount.text = killed.ToString() + "/";
            }
        }

        /// <summary>
        /// Hides all five enemy rows, whichever of them were enabled.
        /// </summary>
        public void DisableEnemyWanteds()
        {
            Enemy1WantedObj.SetActive(false);
            Enemy2WantedObj.SetActive(false);
            Enemy3WantedObj.SetActive(false);
            Enemy4WantedObj.SetActive(false);
            Enemy5WantedObj.SetActive(false);
        }

        #endregion
        
        #region Progress Bar

        /// <summary>
        /// The target is current / max as a float, e.g. 5 of 20 gives 0.25; the tween starts from
        /// the bar's present size, eases out cubically over 1 second and writes each step back to
        /// ProgressBar.size.
        /// </summary>
        public void UpdateProgressBar(int max, int current)
        {
            var progressAmount = (float)current / max;
            TweenFactory.Tween("ProgressBar", ProgressBar.size, progressAmount, 1f, TweenScaleFunctions.CubicEaseOut, (t)=> 
            {
                ProgressBar.size = t.CurrentValue;
            },null);
        }

        public void ResetProgressBar()
        {
            // Sets the size at once, with no tween.
            ProgressBar.size = 0f;
        }

        #endregion

        #region Currency

        public void UpdateGoldAmount(double amount, bool goldCollect)
        {
            // The text always updates; only a collection restarts the pulse, and resetting the
            // timer to 0 makes a collect during a running pulse start again from full size.
            var abbreviatedString = metaManager.current.abbreviate(amount);
            GoldAmount.text = abbreviatedString;

            if (goldCollect)
            {
                mMakeGoldAnim = true;
                mGoldAnimTimer = 0;
            }
        }

        public void OpenOfflineGoldEarnedPopup(double amount)
        {
            OfflinePopup.Open(amount);
        }

        public void ShowGoldStole(double amount)
        {
            StealTextObject stealObj = Instantiate(stealTextObject);
            // SetParent keeps the world transform by default, so position and scale are set again
            // below relative to the new parent.
            stealObj.transform.SetParent(Parent);
            // Activated explicitly so the clone is shown even when the template object is
            // inactive.
            stealObj.gameObject.SetActive(true);
            (stealObj.transform as RectTransform).anchoredPosition = Vector3.zero;
            stealObj.transform.localScale = Vector3.one;
            stealObj.SetStealText(amount);
        }

        /// <summary>
        /// Lerps from 1.25 down to 1 by the timer, then advances it; at 60 fps each frame adds
        /// about 0.083, so after about 12 frames the timer passes 1, the scale snaps to exactly 1
        /// and the flag is cleared.
        /// </summary>
        private void GoldAnimUpdate()
        {
            GoldBackground.localScale = Vector3.Lerp(GoldScaleVector, Vector3.one, mGoldAnimTimer);
            mGoldAnimTimer += Time.deltaTime * ScaleSpeed;

            if(mGoldAnimTimer > 1f)
            {
                GoldBackground.localScale = Vector3.one;
                mMakeGoldAnim = false;
            }
        }

        #endregion

        #region Prestige

        public void UpdatePrestigeAmount(double amount)
        {
            var abbreviatedString = metaManager.current.abbreviate(amount);
            PrestigeAmount.text = abbreviatedString;
        }

        public void OpenPrestigeOfferPopup()
        {
            // The offer is the current wave divided by ten, e.g. wave 30 offers 3.
            var prestigeAmount = CoreGameController.Instance.CurrentWave / 10;
            PrestigeOffer.Open(prestigeAmount);
        }

        /// <summary>
        /// Forwards the amount to the result popup, which credits it only when its OK button is
        /// pressed.
        /// </summary>
        public void OpenPrestigeResultPopup(double prestigeAmount)
        {
            PrestigeResult.Open(prestigeAmount);
        }

        #endregion
    }
}
