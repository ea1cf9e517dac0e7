// Stand-in for Unity's rendering components: the renderer is not rebuilt; these hold what the screen would show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Fixed screen size in pixels, where Unity takes it from the display.
        /// </summary>
        public int pixelWidth = 1080;
        public int pixelHeight = 1920;

        // The first active camera.
        public static Camera main
        {
            get
            {
                // No tag is checked, unlike Unity, which wants the MainCamera tag.
                foreach (GameObject go in PlayerLoop.mObjects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        private float UnitsPerPixel => orthographicSize * 2f / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            // Camera rotation is ignored and the projection is always orthographic, unlike Unity.
            return new Vector3(c.x + (position.x - pixelWidth * 0.5f) * UnitsPerPixel, c.y + (position.y - pixelHeight * 0.5f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + pixelWidth * 0.5f, (position.y - c.y) / UnitsPerPixel + pixelHeight * 0.5f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        // A sprite is one unit wide: its bounds follow the position and scale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    // Keeps the parameters it is given; there is no animation to play.
    public class Animator : Component
    {
        private readonly Dictionary<string, bool> mBools = new Dictionary<string, bool>();
        private readonly HashSet<string> mTriggers = new HashSet<string>();

        public void SetBool(string name, bool value) => mBools[name] = value;
        public bool GetBool(string name) => mBools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => mTriggers.Add(name);
        public void ResetTrigger(string name) => mTriggers.Remove(name);
    }

    public class AnimationCurve
    {
        private readonly float mStartTime, mStartValue, mEndTime, mEndValue;

        private AnimationCurve(float startTime, float startValue, float endTime, float endValue)
        {
            mStartTime = startTime;
            mStartValue = startValue;
            mEndTime = endTime;
            mEndValue = endValue;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);
        }

        public float Evaluate(float time)
        {
            float t = Mathf.Clamp01((time - mStartTime) / (mEndTime - mStartTime));
            return mStartValue + (mEndValue - mStartValue) * t;
        }
    }
}
