/*
 * Keeps a ring of 75 pooled coins, drops them near killed enemies, and turns touches into ray
 * casts that either collect coins or deal swipe damage to enemies. Init runs from Start: it builds
 * the pool, gives every coin the same collect target and caches the bounds of each DropArea child.
 * DropGold picks a point in one of the two areas nearest the enemy and reuses the next ring slot,
 * wrapping after 75, so the oldest coin is recycled. Update polls touches every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenbeTor
{
    public class CollectableGoldManager : MonoBehaviour
    {
        #region Fields

        public GameObject Gold;
        public RectTransform GoldUITransform;
        public Transform DropArea, GoldPool, TrailObject;
        /// <summary>
        /// Assigned in Awake, so other objects can use it from their Start onward.
        /// </summary>
        public static CollectableGoldManager Instance;

        private const int MaxGoldCount = 75;

        private Vector3 mGoldUICenterPos;
        private int mCurrentGoldIndex;
        private Camera mCamera;
        private int mGoldLayerMask;

        /// <summary>
        /// Used as a ring: mCurrentGoldIndex points at the next coin to reuse, whatever state that
        /// coin is in.
        /// </summary>
        private CollectableGold[] mGolds = new CollectableGold[MaxGoldCount];
        private List<Bounds> mDropLocations = new List<Bounds>();

        //for swiping control
        private Vector2 lastMousePosition = Vector2.zero;

        #endregion


        #region Unity Flow

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            Init();
        }

        void Update()
        {
            TouchRaycastUpdate();
        }

        #endregion


        #region Public Methods

        public void DropGold(double profitValue, Vector2 deadEnemyPos)
        {
            Vector2 dropLocation = FindDropLocation(deadEnemyPos);
            // The coin's arc begins at the enemy's position.
            mGolds[mCurrentGoldIndex].StartDrop(profitValue, deadEnemyPos, dropLocation);

            mCurrentGoldIndex++;
            if (mCurrentGoldIndex >= MaxGoldCount)
            {
                mCurrentGoldIndex = 0;
            }
        }

        #endregion


        #region Privates

        void TouchRaycastUpdate()
        {
            // Each touch that has just begun or moved casts its own ray.
            for (int i = 0; i < Input.touchCount; i++)
            {
                var phase = Input.GetTouch(i).phase;
                if (phase == TouchPhase.Began || phase == TouchPhase.Moved)
                {
                    Ray ray = mCamera.ScreenPointToRay(Input.GetTouch(i).position);
                    RaycastCollectGold(ray);

                    // The trail follows only the first touch.
                    if (i == 0) 
                        TrailObject.position = ray.origin;
                }
            }
        }

        void RaycastCollectGold(Ray ray)
        {
            // Collects every hit along the ray within 100 units, filtered to the cached layer
            // mask.
            RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, 100f, mGoldLayerMask);

            // to prevent hits are calculated per track point
            bool isSwipe = false;
            // Stays 0 unless the mouse position moved more than 10 pixels on either axis since the
            // previous cast; a move from (100,100) to (105,112) counts because y changed by 12.
            float swipeDamage = 0;

            // swiping damage for enemy
            if (Mathf.Abs(lastMousePosition.x - Input.mousePosition.x) > 10 || Mathf.Abs(lastMousePosition.y - Input.mousePosition.y) > 10)
            {
                isSwipe = true;
                // DoubleDamageBoost is 1 or 2, so an active boost doubles the swipe damage.
                swipeDamage = WaveManager.Instance.CurrentSwipeDamage * (float)CoreGameController.Instance.DoubleDamageBoost;
            }
            // Updated on every cast, so a second ray in the same frame compares against an
            // identical position and counts as no swipe.
            lastMousePosition = Input.mousePosition;

            for (int i = 0; i < hits.Length; i++)
            {
                // Coins are checked first, so an object carrying CollectableGold never takes swipe
                // damage.
                CollectableGold collectable = hits[i].transform.GetComponent<CollectableGold>();

                // gold - collect
                if (collectable != null)
                {
                    collectable.StartCollect();
                }
                // enemy - give swipe damage
                else if (isSwipe)
                {
                    Enemy enemy = hits[i].transform.GetComponent<Enemy>();

                    if (enemy != null)
                    {
                        enemy.TakeSwipeDamage(swipeDamage);
                    }
                }
            }
        }

        void Init()
        {
            mCamera = Camera.main;
            // Converted once here, so every coin flies to this world point even if the UI moves
            // later.
            mGoldUICenterPos = mCamera.ScreenToWorldPoint(GoldUITransform.position);   //position of gold logo(asset or future dynamic position)
            mGoldLayerMask = 5120;

            // init gold pool
            for (int i = 0; i < MaxGoldCount; ++i)
            {
                GameObject gold = Instantiate(Gold);
                gold.transform.SetParent(GoldPool);
                CollectableGold cg = gold.GetComponent<CollectableGold>();
                cg.CollectToPos = mGoldUICenterPos;
                mGolds[i] = cg;
            }

            // set gold drop location
            int count = DropArea.childCount;
            for (int i = 0; i < count; ++i)
            {
                // Every DropArea child needs a Renderer, and its bounds are fixed from this point
                // on.
                Bounds bound = DropArea.GetChild(i).GetComponent<Renderer>().bounds;
                mDropLocations.Add(bound);
            }
        }

        Vector2 FindDropLocation(Vector3 deadEnemyPos)
        {
            // Sorts in place by squared distance to the enemy, so indexes 0 and 1 hold the two
            // nearest areas; at least two children are required.
            mDropLocations.Sort((x, y) =>
            {
                return (x.center - deadEnemyPos).sqrMagnitude.CompareTo((y.center - deadEnemyPos).sqrMagnitude);
            });

            // The integer overload excludes its upper bound, so this yields 0 or 1.
            int rand = Random.Range(0, 2);

            var location = mDropLocations[rand];
            // Picks a uniform point in the x/y extent of the bounds and drops z.
            var posX = Random.Range(location.min.x, location.max.x);
            var posY = Random.Range(location.min.y, location.max.y);

            return new Vector2(posX, posY);
        }

        #endregion
    }
}
