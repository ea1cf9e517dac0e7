// Stand-in for the DigitalRuby.Tween library: float tweens advanced every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
    public class FloatTween
    {
        internal object mKey;
        internal float mStart, mEnd, mDuration, mElapsed;
        internal Func<float, float> mScale;
        internal Action<FloatTween> mProgress, mCompletion;

        public float CurrentValue { get; private set; }

        internal bool Advance(float deltaTime)
        {
            mElapsed += deltaTime;
            float t = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
            CurrentValue = mStart + (mEnd - mStart) * mScale(t);
            mProgress?.Invoke(this);
            if (t < 1f)
            {
                return true;
            }
            mCompletion?.Invoke(this);
            return false;
        }
    }

    public static class TweenScaleFunctions
    {
        public static readonly Func<float, float> CubicEaseOut = t => 1f - (1f - t) * (1f - t) * (1f - t);
    }

    public static class TweenFactory
    {
        private static readonly List<FloatTween> sTweens = new List<FloatTween>();

        static TweenFactory()
        {
            PlayerLoop.OnFrame += () =>
            {
                foreach (FloatTween tween in sTweens.ToArray())
                {
                    if (!tween.Advance(Time.deltaTime))
                    {
                        sTweens.Remove(tween);
                    }
                }
            };
        }

        // A tween replaces the running one with the same key.
        public static FloatTween Tween(object key, float start, float end, float duration, Func<float, float> scaleFunc,
            Action<FloatTween> progress, Action<FloatTween> completion)
        {
            sTweens.RemoveAll(t => Equals(t.mKey, key));
            FloatTween tween = new FloatTween { mKey = key, mStart = start, mEnd = end, mDuration = duration, mScale = scaleFunc, mProgress = progress, mCompletion = completion };
            sTweens.Add(tween);
            return tween;
        }
    }
}
