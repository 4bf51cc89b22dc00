// Stand-in for Unity's scene manager and JsonUtility (UnityEngine, .SceneManagement), written for this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>Public and [SerializeField] fields; nested structs and classes as objects; an empty text gives null.</summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)));

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : Write(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

        static JsonNode Write(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case Enum e: return JsonValue.Create(Convert.ToInt32(e));
                case IConvertible c when value.GetType().IsPrimitive: return JsonValue.Create(c.ToInt64(CultureInfo.InvariantCulture));
                // Any IEnumerable, including a top-level array or a dictionary, is written here as
                // a JSON array. Unity serializes only array and List<T> fields, and a top-level
                // array gives "{}".
                case IEnumerable items: return new JsonArray(items.Cast<object>().Select(Write).ToArray());
            }
            var node = new JsonObject();
            foreach (var f in Fields(value.GetType())) node[f.Name] = Write(f.GetValue(value));
            return node;
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            return (T)Read(JsonNode.Parse(json), typeof(T));
        }

        static object Read(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            if (node is JsonArray array) return Engine.Collection(type, array, (item, element) => Read((JsonNode)item, element));
            object obj = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type))
                if (node.AsObject().TryGetPropertyValue(f.Name, out var value)) f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>Loads the scenes of the build list that the host registers (Host.AddScene), at the end of the frame.</summary>
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int? pending;

        internal static void Add(string name, Action build) => scenes.Add((name, build));
        internal static void Clear() { scenes.Clear(); pending = null; active = new Scene { name = "", buildIndex = -1 }; }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: it is not in the build list");
            else pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));
        public static Scene GetActiveScene() => active;
        /// <summary>
        /// The index is ignored and the active scene always comes back, unlike Unity, which returns
        /// the loaded scene at that index.
        /// </summary>
        public static Scene GetSceneAt(int index) => active;

        /// <summary>Every root object not kept by DontDestroyOnLoad goes, then the scene is built.</summary>
        internal static void EndOfFrame()
        {
            if (pending == null) return;
            int index = pending.Value;
            pending = null;
            foreach (var root in Engine.roots.ToArray())
                if (!root.keepOnLoad) Engine.DestroyNow(root);
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Engine.Build(scenes[index].build);
        }
    }
}
