// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems). Nothing is drawn:
// the host prints what these hold and presses the buttons.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private class PersistentCall
        {
            public Object Target;
            public string Method;
            public object[] Arguments;
        }

        private readonly List<PersistentCall> mPersistent = new List<PersistentCall>();
        private readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => mListeners.Add(call);

        // Listeners added by code; those wired in the inspector stay.
        public void RemoveAllListeners() => mListeners.Clear();

        // A call wired in the inspector: kept by target and method name, so a clone calls into the clone.
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            mPersistent.Add(new PersistentCall { Target = target, Method = methodName, Arguments = arguments });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in mPersistent.ToArray())
            {
                MethodInfo method = call.Target.GetType().GetMethod(call.Method, BindingFlags.Instance | BindingFlags.Public);
                method.Invoke(call.Target, call.Arguments.Length == 0 ? null : call.Arguments);
            }
            foreach (UnityAction listener in mListeners.ToArray())
            {
                listener();
            }
        }

        internal UnityEvent CloneFor(Func<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in mPersistent)
            {
                copy.mPersistent.Add(new PersistentCall { Target = map(call.Target), Method = call.Method, Arguments = call.Arguments });
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Scrollbar : Selectable
    {
        public float size;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        private void Awake()
        {
            current = this;
        }

        // The stand-in makes no UI raycasts: UI presses come from the host.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
