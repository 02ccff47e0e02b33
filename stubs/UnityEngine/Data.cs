// Plain stand-in for the Unity engine (data): PlayerPrefs in a JSON file, JsonUtility, Resources.Load of JSON prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    sealed class Store
    {
        public Dictionary<string, int> ints = new Dictionary<string, int>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, string> strings = new Dictionary<string, string>();
    }

    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static Store store;

    static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");
    static Store Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();

    internal static void Reload() => store = null;

    public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
    public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;

    /// <summary>
    /// Every setter writes the whole file to disk at once. Unity keeps changes in memory until Save
    /// is called or the application quits.
    /// </summary>
    public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
    public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
    public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
    public static void DeleteKey(string key) { Remove(key); Save(); }
    public static void DeleteAll() { store = new Store(); Save(); }
    public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));

    static void Remove(string key)
    {
        Data.ints.Remove(key);
        Data.floats.Remove(key);
        Data.strings.Remove(key);
    }
}

// Public and [SerializeField] instance fields of int, long, float, double, bool, string, enums, arrays/Lists and [Serializable] classes.
public static class JsonUtility
{
    const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static string ToJson(object obj)
    {
        using var stream = new MemoryStream();
        using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            WriteObject(w, obj);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    public static T FromJson<T>(string json)
    {
        // Any type is created here, Component subclasses included. Unity's FromJson rejects types
        // derived from UnityEngine.Object, such as MonoBehaviour, with an ArgumentException.
        object obj = Activator.CreateInstance(typeof(T), true);
        FromJsonOverwrite(json, obj);
        return (T)obj;
    }

    public static void FromJsonOverwrite(string json, object objectToOverwrite)
    {
        using var doc = JsonDocument.Parse(json);
        Fill(doc.RootElement, objectToOverwrite);
    }

    internal static void Fill(JsonElement e, object target)
    {
        foreach (var f in Fields(target.GetType()))
            if (e.TryGetProperty(f.Name, out var v)) f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
    }

    static IEnumerable<FieldInfo> Fields(Type t) => t == null || t == typeof(object) ? Enumerable.Empty<FieldInfo>() :
        Fields(t.BaseType).Concat(t.GetFields(Declared).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Supported(f.FieldType)));

    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
    static bool Supported(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string)
        || ((t.IsArray && t.GetArrayRank() == 1 || IsList(t)) && Supported(Element(t)))
        || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);

    static void WriteObject(Utf8JsonWriter w, object obj)
    {
        w.WriteStartObject();
        foreach (var f in Fields(obj.GetType()))
        {
            w.WritePropertyName(f.Name);
            Write(w, f.GetValue(obj), f.FieldType);
        }
        w.WriteEndObject();
    }

    static void Write(Utf8JsonWriter w, object v, Type t)
    {
        if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
        else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
        else if (t == typeof(float)) w.WriteNumberValue((float)v);
        else if (t == typeof(double)) w.WriteNumberValue((double)v);
        else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
        else if (t.IsArray || IsList(t))
        {
            w.WriteStartArray();
            if (v != null) foreach (var x in (IList)v) Write(w, x, Element(t));
            w.WriteEndArray();
        }
        else WriteObject(w, v ?? Activator.CreateInstance(t, true));
    }

    static object Read(JsonElement e, Type t, object old)
    {
        if (t == typeof(string)) return e.ValueKind == JsonValueKind.Null ? null : e.GetString();
        if (t == typeof(bool)) return e.GetBoolean();
        if (t == typeof(float)) return e.GetSingle();
        if (t == typeof(double)) return e.GetDouble();
        if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
        if (t.IsPrimitive) return Convert.ChangeType(e.TryGetInt64(out var n) ? (object)n : e.GetDouble(), t);
        if (t.IsArray || IsList(t))
        {
            var items = e.EnumerateArray().Select(x => Read(x, Element(t), null)).ToArray();
            var list = t.IsArray ? Array.CreateInstance(Element(t), items.Length) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < items.Length; i++)
            {
                if (t.IsArray) list[i] = items[i];
                else list.Add(items[i]);
            }
            return list;
        }
        var obj = old ?? Activator.CreateInstance(t, true);
        Fill(e, obj);
        return obj;
    }
}

public static class Resources
{
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    // A JSON object whose keys name component types, each filled as FromJsonOverwrite would; the result is a prefab.
    public static Object Load(string path)
    {
        var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        if (!File.Exists(file)) return null;
        // Each call parses the file again and builds a new prefab object. Unity returns the
        // already loaded asset when the same path is loaded again.
        var prefab = new GameObject(Path.GetFileName(path), true, typeof(Transform));
        using var doc = JsonDocument.Parse(File.ReadAllText(file));
        foreach (var p in doc.RootElement.EnumerateObject())
        {
            var type = ComponentType(p.Name);
            if (type == null) Debug.LogWarning("Resources.Load: unknown component " + p.Name + " in " + path);
            else JsonUtility.Fill(p.Value, Engine.AddComponent(prefab, type, false));
        }
        return prefab;
    }

    public static T Load<T>(string path) where T : Object => Load(path) as T;

    static Type ComponentType(string name)
    {
        if (!types.TryGetValue(name, out var type))
        {
            type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            if (type != null) types[name] = type;
        }
        return type;
    }

    static IEnumerable<Type> Types(Assembly a)
    {
        try { return a.GetTypes(); }
        catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
    }
}
