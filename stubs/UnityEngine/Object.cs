// Stand-in for Unity's object model: Object, GameObject, Component, Transform, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string mName;
        internal bool mDestroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.mDestroyed;
            bool bNull = b is null || b.mDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && mDestroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;

        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.gameObject = this;
            mComponents.Add(t);
            transform = t;
            PlayerLoop.mObjects.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        // A prefab asset: it lives outside the scene and gets no messages; its clones do.
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.mIsAsset = true;
            return go;
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public bool activeSelf => mActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!mActiveSelf || mDestroyed)
                {
                    return false;
                }
                return transform.parent == null ? !mIsAsset : transform.parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            mActiveSelf = value;
            if (value && activeInHierarchy)
            {
                PlayerLoop.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            mComponents.Add(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.mBehaviours.Add(mb);
                if (activeInHierarchy)
                {
                    PlayerLoop.TryAwake(mb);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// Unity's GetComponentsInChildren and GetComponentInChildren skip inactive objects unless
        /// told otherwise. This version collects from the object itself and every descendant,
        /// whether active or not.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            Collect(this, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> result)
        {
            foreach (Component c in go.mComponents)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            foreach (Transform child in go.transform.mChildren)
            {
                Collect(child.gameObject, result);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => mParent;

        public int childCount => mChildren.Count;

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public Vector3 lossyScale
        {
            get
            {
                if (mParent == null)
                {
                    return localScale;
                }
                Vector3 p = mParent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 position
        {
            get
            {
                if (mParent == null)
                {
                    return localPosition;
                }
                Vector3 s = mParent.lossyScale;
                Vector3 scaled = new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
                return mParent.position + mParent.rotation * scaled;
            }
            set
            {
                if (mParent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = mParent.lossyScale;
                Vector3 local = Quaternion.Inverse(mParent.rotation) * (value - mParent.position);
                localPosition = new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = newParent;
            if (newParent != null)
            {
                newParent.mChildren.Add(this);
                Vector3 s = newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            }
            else
            {
                localScale = worldScale;
            }
            position = worldPosition;
            rotation = worldRotation;
            if (gameObject.activeInHierarchy)
            {
                PlayerLoop.AwakeTree(gameObject);
            }
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Here it is just localPosition's x and y. In Unity it is measured from the anchors'
        /// reference point and matches localPosition only for some anchor and pivot setups.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
    }

    public class Coroutine
    {
        internal IEnumerator mRoutine;
        internal float mResumeTime;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal readonly List<PlayerLoop.Invocation> mInvokes = new List<PlayerLoop.Invocation>();

        public void Invoke(string methodName, float time)
        {
            mInvokes.Add(new PlayerLoop.Invocation { Method = methodName, Time = Time.time + time, Rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            mInvokes.Add(new PlayerLoop.Invocation { Method = methodName, Time = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke()
        {
            mInvokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            mInvokes.RemoveAll(i => i.Method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { mRoutine = routine };
            if (PlayerLoop.Step(c))
            {
                mCoroutines.Add(c);
            }
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)PlayerLoop.Find(GetType(), methodName).Invoke(this, null));
        }
    }
}
