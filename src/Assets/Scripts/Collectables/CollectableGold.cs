/*
 * Animates one pooled coin: it flies on an arc from where it spawned to a landing point, lies
 * there tappable, then flies to CollectToPos and credits its value to CoreGameController. Update
 * runs one of two phases chosen by two flags, and the drop phase wins if both are set. A landed
 * coin auto-collects after five seconds unless StartCollect is called sooner. Calling StartDrop on
 * a coin that is still active credits its old value before reusing it.
 */
using UnityEngine;

namespace FenbeTor
{
    public class CollectableGold : MonoBehaviour
    {
        public AnimationCurve CollectCurve;
        public Sprite FlyingCoin, DroppedCoin;

        private const float AutoCollectTime = 5f;
        private const float CollectSpeed = 2.5f;
        private const float DropSpeed = 2f;

        /// <summary>
        /// mMidPoint is the Bézier control point, not a point the coin passes through.
        /// </summary>
        private Vector2 mStartPos, mDropPos, mMidPoint;
        private double mProfitValue;
        private bool mIsCollecting, mIsDropping;
        private float mTimer;
        /// <summary>
        /// Shared by all coins: each landing takes the current value as its z offset, lowers it by
        /// 0.1 and resets it to 0 once it passes -1.
        /// </summary>
        private static float Zorder = 0;

        private SpriteRenderer mSpriteRenderer;
        private Collider2D mCollider;

        /// <summary>
        /// The curve reaches half of this offset: at t = 0.5 the coin is 1.25 units above the
        /// start/drop midpoint.
        /// </summary>
        private readonly Vector2 DropPeak = new Vector2(0f, 2.5f);
        public Vector2 CollectToPos { get; set; }



        void Awake()
        {
            mSpriteRenderer = GetComponent<SpriteRenderer>();
            mCollider = GetComponent<Collider2D>();
            // The collider stays off in flight so the coin can only be hit by a ray once it has
            // landed.
            mCollider.enabled = false;
        }

        void Update()
        {
            if (mIsDropping)
            {
                Dropping();
            }

            else if (mIsCollecting)
            {
                Collecting();
            }
        }


        public void StartDrop(double profitValue, Vector2 startPos, Vector2 dropPos)
        {
            // An active coin here is being reused mid-flight or while lying on the ground, so its
            // pending value is paid out first.
            if (gameObject.activeSelf)
            {
                CoreGameController.Instance.CollectGold(mProfitValue);
            }

            // Removes any pending auto-collect from an earlier landing.
            CancelInvoke();
            gameObject.SetActive(true);
            mProfitValue = profitValue;
            mStartPos = startPos;
            mDropPos = dropPos;
            mMidPoint = (mStartPos + mDropPos) / 2f + DropPeak;
            transform.position = mStartPos;

            mSpriteRenderer.sprite = FlyingCoin;
            mTimer = 0f;

            mIsCollecting = false;
            mIsDropping = true;
        }

        public void StartCollect()
        {
            // Ignored while flying or already collecting, so repeated ray hits and the
            // auto-collect timer trigger at most once per landing.
            if (!mIsCollecting && !mIsDropping)
            {
                CancelInvoke();
                mTimer = 0f;

                mIsCollecting = true;
                mSpriteRenderer.sprite = FlyingCoin;
                mCollider.enabled = false;

                WorldSpacePopUpManager.Instance.CreateGoldPopup(1, metaManager.current.abbreviate(mProfitValue), transform.position, true);
            }
        }

        void Dropping()
        {
            // Quadratic Bézier: t = 0 gives mStartPos and t = 1 gives mDropPos.
            transform.position = (1 - mTimer) * (1 - mTimer) * mStartPos + 2f * (1 - mTimer) * mTimer * mMidPoint + mTimer * mTimer * mDropPos;
            // At a speed of 2 the flight takes about 0.5 s.
            mTimer += DropSpeed * Time.deltaTime;

            if (mTimer > 1)
            {
                OnEndDrop();
            }
        }

        void OnEndDrop()
        {
            mIsCollecting = false;
            mIsDropping = false;

            transform.position = mDropPos;
            // Assigning the Vector2 sets z to 0, so z ends up equal to Zorder.
            transform.position += new Vector3(0, 0, Zorder);
            mCollider.enabled = true;

            Zorder -= 0.1f;
            if (Zorder < -1f) Zorder = 0f;

            mSpriteRenderer.sprite = DroppedCoin;
            Invoke("StartCollect", AutoCollectTime);
        }

        void Collecting()
        {
            transform.position = Vector2.Lerp(mDropPos, CollectToPos, CollectCurve.Evaluate(mTimer));
            // At a speed of 2.5 the flight to the UI takes about 0.4 s, and it always starts from
            // mDropPos.
            mTimer += CollectSpeed * Time.deltaTime;

            if (mTimer > 1)
            {
                OnEndCollect();
            }
        }

        void OnEndCollect()
        {
            mIsCollecting = false;
            // Deactivating before crediting means a later StartDrop sees the coin as inactive and
            // won't pay it again.
            gameObject.SetActive(false);
            CoreGameController.Instance.CollectGold(mProfitValue);
        }
    }
}
