/*
 * Static pass-through to Unity's PlayerPrefs, plus SetObject and GetObject, which store a whole
 * object as one string made by SerializeHelper. Getters without a default return PlayerPrefs' own
 * defaults for a missing key: 0, 0f or the empty string.
 */
using UnityEngine;
public class PlayerPrefsEx
{
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }
    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void SetObject<T>(string key, T obj)
    {
        string serialized = SerializeHelper.BinarySerilizeToString(obj);
        // An empty serialization result writes nothing, so any previously stored value stays in
        // place.
        if (serialized == "")
        {
            return;
        }
        PlayerPrefs.SetString(key, serialized);
    }

    public static T GetObject<T>(string key)
    {
        string serialized = PlayerPrefs.GetString(key);
        // A missing key reads as the empty string, which gives default(T), e.g. null for a class
        // type.
        if (string.IsNullOrEmpty(serialized))
        {
            return default(T);
        }
        return SerializeHelper.BinaryDeSerilalizeByString<T>(serialized);
    }

    /// <summary>
    /// 如果反序列化失败，则返回默认值
    /// </summary>
    public static T GetObject<T>(string key, T defaultValue)
    {
        string serialized = PlayerPrefs.GetString(key);
        if (string.IsNullOrEmpty(serialized))
        {
            return defaultValue;
        }
        T obj = SerializeHelper.BinaryDeSerilalizeByString<T>(serialized);
        // defaultValue is also used when the stored string deserializes to null.
        if (obj == null)
        {
            return defaultValue;
        }
        return obj;
    }

    /// <summary>
    /// Writes pending changes to disk; none of the setters here call it.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
