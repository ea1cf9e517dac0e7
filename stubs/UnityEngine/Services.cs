// Stand-in for Unity's services: PlayerPrefs, JsonUtility, Resources, Debug, Gizmos, attributes, yield
// instructions and the SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, whereas Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    // Editor drawing: nothing to do in a player.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // Kept in PlayerPrefs.json beside the program.
    public static class PlayerPrefs
    {
        private static readonly string sPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, string> sValues;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = File.Exists(sPath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(sPath))
                        : new Dictionary<string, string>();
                }
                return sValues;
            }
        }

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>
        /// Values stay in memory until Save or DeleteAll writes the file, while Unity also writes
        /// them when the application quits.
        /// </summary>
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() => File.WriteAllText(sPath, JsonSerializer.Serialize(Values));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    // Public and [SerializeField] fields, nested classes and lists; enums as numbers.
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                if (!(info.Properties[i].AttributeProvider is FieldInfo))
                {
                    info.Properties.RemoveAt(i);
                }
            }
            // GetFields without public flags returns no private fields of base classes, so
            // inherited [SerializeField] fields are left out, unlike Unity.
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (f.IsDefined(typeof(SerializeField)))
                {
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), sOptions);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, sOptions);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Reads the Resources folders shipped beside the program.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            // Each match is read as a TextAsset, so asking for any other type gives null, unlike
            // Unity, which loads assets of any type.
            return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText(files[0]) } as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = PlayerLoop.ActiveScene };

        // At the end of the frame the scene's objects are destroyed and the scene is built again.
        public static void LoadScene(int sceneBuildIndex) => PlayerLoop.RequestLoad(sceneBuildIndex);
    }
}
