/*
 * Runs a loaded scene from text commands. The constructor registers both scene loaders with
 * PlayerLoop, loads the chosen build index and plays one frame. Execute then turns each line into
 * device state on the Input stub, followed by one or more PlayerLoop.Frame calls. Key and
 * mouse-button state is set just before its frame and cleared right after, so each press is seen
 * by one frame only, while each touch point gets a frame of its own. Click and Show look only at
 * objects that are active in the hierarchy, and a malformed number or unknown key name gets the
 * not-a-command reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Does Unity's part: loads a scene, runs its frames and turns typed commands into touches, clicks and keys.
    public class Session
    {
        public const int GameScene = 0;
        public const int MapEditorScene = 1;

        /// <summary>
        /// Becomes true only through the quit command, and Program stops reading lines once it is
        /// set.
        /// </summary>
        public bool Quit { get; private set; }

        // Loads the scene and plays its first frame, as the player sees it before any input.
        public Session(int buildIndex)
        {
            PlayerLoop.AddScene(GameScene, Host.GameScene.Load);
            PlayerLoop.AddScene(MapEditorScene, Host.MapEditorScene.Load);
            PlayerLoop.Load(buildIndex);
            PlayerLoop.Frame();
        }

        // Runs one command line; returns what it prints.
        public string Execute(string line)
        {
            // Empty entries are dropped, so runs of spaces count as one: "tap  1  2" still has
            // three words.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            // Only FormatException is turned into the not-a-command reply; any other exception
            // from a command reaches the caller.
            try
            {
                // A case whose word-count guard fails falls out of the switch, so "tap 1" gets the
                // not-a-command reply.
                switch (words[0])
                {
                    case "wait" when words.Length == 2:
                        Wait(Number(words[1]));
                        return string.Empty;
                    case "tap" when words.Length == 3:
                        Touches(new[] { World(words[1], words[2]) });
                        return string.Empty;
                    case "swipe" when words.Length == 5:
                        Vector2 from = World(words[1], words[2]);
                        Vector2 to = World(words[3], words[4]);
                        // This makes eleven points at t = 0, 0.1 … 1. A swipe from (0, 0) to (2,
                        // 0) passes x = 0, 0.2, …, 2, and Touches adds a twelfth frame that lifts
                        // the finger.
                        Touches(Enumerable.Range(0, 11).Select(i => Vector2.Lerp(from, to, i / 10f)).ToArray());
                        return string.Empty;
                    case "click" when words.Length == 2 || words.Length == 3:
                        // The optional index is 1-based and defaults to 1; a word that is not a
                        // number throws FormatException from int.Parse.
                        return Click(words[1], words.Length == 3 ? int.Parse(words[2]) : 1);
                    case "mouse" when words.Length == 3 || words.Length == 4:
                        // Moves the mouse to the screen point of the world position and presses
                        // the button for one frame. An optional fourth word names a key held in
                        // that frame, as in "mouse 1 2 LeftControl". The mouse position is not
                        // reset afterwards.
                        Input.mousePosition = Camera.main.WorldToScreenPoint(World(words[1], words[2]));
                        Input.SetMouseButtonDown(true);
                        Frame(new KeyCode[0], words.Length == 4 ? new[] { Key(words[3]) } : new KeyCode[0]);
                        Input.SetMouseButtonDown(false);
                        return string.Empty;
                    case "key" when words.Length == 2:
                        Frame(new[] { Key(words[1]) }, new KeyCode[0]);
                        return string.Empty;
                    case "pause" when words.Length == 1:
                        PlayerLoop.Broadcast("OnApplicationPause", true);
                        return string.Empty;
                    case "resume" when words.Length == 1:
                        PlayerLoop.Broadcast("OnApplicationPause", false);
                        return string.Empty;
                    case "show" when words.Length == 1:
                        return Show();
                    case "quit" when words.Length == 1:
                        PlayerLoop.Broadcast("OnApplicationQuit");
                        Quit = true;
                        return string.Empty;
                }
            }
            catch (FormatException)
            {
            }
            return "not a command: " + line;
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        static Vector2 World(string x, string y)
        {
            return new Vector2(Number(x), Number(y));
        }

        static KeyCode Key(string word)
        {
            // Case is ignored, so "space" gives KeyCode.Space; Enum.TryParse also accepts a
            // numeric string as a raw KeyCode value.
            if (!Enum.TryParse(word, true, out KeyCode key))
            {
                throw new FormatException();
            }
            return key;
        }

        static void Wait(float seconds)
        {
            // Frames run while Time.time is below the end time, so a wait of zero or less runs
            // none.
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                PlayerLoop.Frame();
            }
        }

        static void Frame(KeyCode[] pressed, KeyCode[] held)
        {
            Input.SetKeys(pressed, held);
            PlayerLoop.Frame();
            // Clearing after the frame means GetKey and GetKeyDown see these keys in that one
            // frame only.
            Input.SetKeys(new KeyCode[0], new KeyCode[0]);
        }

        // One finger through the given world points, a frame each, then lifted; the mouse follows it.
        static void Touches(Vector2[] points)
        {
            // Runs points.Length + 1 frames: Began on the first point, Moved on the rest, then one
            // more on the last point with Ended. A tap's single point gives Began then Ended, and
            // a swipe's eleven points give 12 frames.
            for (int i = 0; i <= points.Length; i++)
            {
                Vector2 screen = Camera.main.WorldToScreenPoint(points[Math.Min(i, points.Length - 1)]);
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == points.Length ? TouchPhase.Ended : TouchPhase.Moved;
                Input.mousePosition = screen;
                Input.SetTouches(new Touch { fingerId = 0, position = screen, phase = phase });
                PlayerLoop.Frame();
            }
            Input.SetTouches();
        }

        // Presses the Nth active, interactable button of that name (a clone's "(Clone)" may be left out).
        static string Click(string name, int index)
        {
            // Buttons are taken in the order of PlayerLoop.Objects, and "TileItem" also matches a
            // clone named "TileItem(Clone)".
            Button[] buttons = PlayerLoop.Objects
                .Where(go => go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)"))
                .Select(go => go.GetComponent<Button>())
                .Where(b => b != null && b.interactable)
                .ToArray();
            if (index < 1 || index > buttons.Length)
            {
                return "no active button " + name;
            }
            buttons[index - 1].onClick.Invoke();
            // One frame is played after the click, so the next command or show sees the scene
            // after it.
            PlayerLoop.Frame();
            return string.Empty;
        }

        // What the screen shows: texts, sprites and images of the active objects, buttons and bars.
        static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in PlayerLoop.Objects.Where(o => o.activeInHierarchy))
            {
                Text text = go.GetComponent<Text>();
                if (text != null)
                {
                    sb.AppendLine("text " + go.name + ": " + text.text);
                }
                TextMesh mesh = go.GetComponent<TextMesh>();
                if (mesh != null)
                {
                    sb.AppendLine("textmesh " + go.name + ": " + mesh.text);
                }
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                if (sprite != null)
                {
                    Vector3 s = go.transform.lossyScale;
                    float turn = go.transform.rotation.eulerZ;
                    // A sample line is "sprite Tile T at (1.5, 0.5) scale (1, 1)". The turn is
                    // printed only between 0.01 and 359.99 degrees, and a tint only when the
                    // colour is not pure white.
                    sb.AppendLine("sprite " + go.name + " " + (sprite.sprite == null ? "-" : sprite.sprite.name) + " at " + (Vector2)go.transform.position
                        + " scale " + new Vector2(s.x, s.y) + (turn > 0.01f && turn < 359.99f ? " turned " + turn.ToString("0.#", CultureInfo.InvariantCulture) : "") + Tint(sprite.color));
                }
                Image image = go.GetComponent<Image>();
                if (image != null)
                {
                    sb.AppendLine("image " + go.name + " " + (image.sprite == null ? "-" : image.sprite.name) + Tint(image.color));
                }
                Button button = go.GetComponent<Button>();
                if (button != null)
                {
                    sb.AppendLine("button " + go.name + (button.interactable ? "" : " (disabled)"));
                }
                Scrollbar bar = go.GetComponent<Scrollbar>();
                if (bar != null)
                {
                    sb.AppendLine("bar " + go.name + ": " + bar.size.ToString("0.##", CultureInfo.InvariantCulture));
                }
            }
            // TrimEnd drops the last newline. With nothing active the result is empty, and Program
            // prints nothing.
            return sb.ToString().TrimEnd();
        }

        static string Tint(Color c)
        {
            // The comparison is exact, so (1, 1, 1, 0.99) is printed as " RGBA(1, 1, 1, 0.99)".
            return c.r == 1f && c.g == 1f && c.b == 1f && c.a == 1f ? "" : " " + c;
        }
    }
}
