/*
 * Creates scene objects in the shape the scene loaders need. Make is the base: it constructs a
 * GameObject with the given component types, parents it, then sets its local position and a local
 * scale of one. Sprite, Text, Image, Button, Panel and Camera call it and then fill in the
 * component it made. Collider and Component add to an object that already exists, and Button hands
 * its target to Wire, which adds a persistent onClick listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Helpers that make scene objects the way the Unity editor would: named, parented, with their components.
    internal static class Build
    {
        public static GameObject Make(string name, Transform parent, Vector2 position, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            // Position and scale are set after parenting because SetParent keeps the world
            // position and divides localScale by the parent's scale, so setting them afterwards
            // makes both local to the new parent. A Vector2 position lands at z 0.
            go.transform.localPosition = position;
            go.transform.localScale = Vector3.one;
            return go;
        }

        public static SpriteRenderer Sprite(string name, Transform parent, Vector2 position, float scale = 1f)
        {
            SpriteRenderer renderer = Make(name, parent, position, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            renderer.sprite = new Sprite { name = name };
            // Replaces Make's scale of one in x and y only; a scale of 0.9 gives (0.9, 0.9, 1).
            renderer.transform.localScale = new Vector3(scale, scale, 1f);
            return renderer;
        }

        public static CircleCollider2D Collider(GameObject go, int layer, float radius)
        {
            go.layer = layer;
            CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            return collider;
        }

        public static T Component<T>(GameObject go, Action<T> set) where T : Component
        {
            // On an active object the stub's AddComponent has already passed a new behaviour to
            // PlayerLoop.TryAwake, before set has filled its fields.
            T component = go.AddComponent<T>();
            set(component);
            return component;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Make(name, parent, Vector2.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent)
        {
            Image image = Make(name, parent, Vector2.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            image.sprite = new Sprite { name = name };
            return image;
        }

        // A button; with a target, the call that the inspector would wire.
        public static Button Button(string name, Transform parent, UnityEngine.Object target = null, string method = null, params object[] arguments)
        {
            Button button = Make(name, parent, Vector2.zero, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
            Wire(button, target, method, arguments);
            return button;
        }

        public static void Wire(Button button, UnityEngine.Object target, string method, params object[] arguments)
        {
            // Object's == treats a destroyed target as null, so such a button is left without a
            // listener.
            if (target != null)
            {
                button.onClick.AddPersistentListener(target, method, arguments);
            }
        }

        public static GameObject Panel(string name, Transform parent, bool active)
        {
            GameObject go = Make(name, parent, Vector2.zero, typeof(RectTransform));
            go.SetActive(active);
            return go;
        }

        public static Camera Camera(int pixelWidth, int pixelHeight)
        {
            Camera camera = Make("Main Camera", null, Vector2.zero, typeof(Camera)).GetComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.pixelWidth = pixelWidth;
            camera.pixelHeight = pixelHeight;
            return camera;
        }
    }
}
