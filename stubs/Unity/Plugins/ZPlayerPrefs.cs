// Replacement for the ZPlayerPrefs plug-in (PlayerPrefs kept in a file): typed values with
// defaults, saved at each change in prefs.json in persistentDataPath. A value read as another type
// than it was stored gives the default.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ZPlayerPrefs
{
    static string loadedFrom;
    static Dictionary<string, string> values;

    static Dictionary<string, string> Values()
    {
        string file = Path.Combine(Application.persistentDataPath, "prefs.json");
        if (loadedFrom != file)
        {
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            loadedFrom = file;
        }
        return values;
    }

    static void Set(string key, string typed)
    {
        Values()[key] = typed;
        File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
    }

    static string Get(string key, string type) =>
        Values().TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(type.Length) : null;

    public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
    public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString(CultureInfo.InvariantCulture));
    public static void SetString(string key, string value) => Set(key, "s:" + value);
    public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f:") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
}
