/*
 * Converts objects to and from Base64 text with BinaryFormatter, so types must be marked
 * Serializable. Any exception in either direction, including bad Base64, is logged. Serializing
 * then returns an empty string and deserializing returns default(T), so callers must check for
 * those results.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// 二进制序列化（按字段）并转为Base64字符串
/// </summary>
public static class SerializeHelper
{
    public static string BinarySerilizeToString<T>(T obj)
    {
        try
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
        catch (Exception e)
        {
            Debug.LogError("序列化失败:" + e);
            return "";
        }
    }

    public static T BinaryDeSerilalizeByString<T>(string str)
    {
        try
        {
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(str)))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("反序列化失败:" + e);
            return default(T);
        }
    }
}
