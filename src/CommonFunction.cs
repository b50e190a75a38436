using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: logging, the store page, file writing for downloads and the binary table reader.
/// </summary>
public static class CommonFunction
{
    /// <summary>
    /// Store page opened when the installed version is too old. The code names no package id, so
    /// this is the store's app search for 密室.
    /// </summary>
    private const string GAME_URL = "https://play.google.com/store/search?q=%E5%AF%86%E5%AE%A4&c=apps";

    public static void DebugMsg(string message)
    {
        Debug.Log(message);
    }

    public static void DevelopMsg(string message)
    {
        Debug.Log(message);
    }

    public static void DebugError(string message)
    {
        Debug.LogError(message);
    }

    public static float MinuteToSecond(float minutes)
    {
        return minutes * 60f;
    }

    public static void OpenGameURL()
    {
        Application.OpenURL(GAME_URL);
    }

    /// <summary> Dialog callback form; any button opens the page. </summary>
    public static void OpenGameURL(int button)
    {
        OpenGameURL();
    }

    /// <summary> Closes the game so that the next launch fetches the updated files. </summary>
    public static void RestartGame(int button)
    {
        if (Client.Instance)
        {
            Client.Instance.Quit();
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Writes a downloaded file to disk in its plain form.
    /// </summary>
    public static void FileWriteUncompressAllBytes(string path, byte[] bytes)
    {
        // Files travel LZMA-alone wrapped like pack entries (which Decompress decodes before writing), so decode once here; anything not LZMA is written as received.
        byte[] output;
        if (!IsLzmaHeader(bytes) || !CompressProcess.DecodeLzma(bytes, out output))
        {
            output = bytes ?? new byte[0];
        }
        File.WriteAllBytes(path, output);
    }

    /// <summary>
    /// Checks the 13-byte LZMA-alone header: property byte, dictionary size and stored length.
    /// </summary>
    private static bool IsLzmaHeader(byte[] bytes)
    {
        if (bytes == null || bytes.Length < 13)
        {
            return false;
        }
        if (bytes[0] >= 9 * 5 * 5)
        {
            return false;
        }
        uint dictionarySize = BitConverter.ToUInt32(bytes, 1);
        if (dictionarySize == 0 || dictionarySize > (1u << 28))
        {
            return false;
        }
        long length = BitConverter.ToInt64(bytes, 5);
        return length >= -1 && length <= (1L << 31);
    }

    /// <summary>
    /// Reads records laid end to end: public instance fields in declaration order (base class
    /// first), little-endian numbers, ByValTStr strings as SizeConst UTF-16 chars, ByValArray
    /// arrays as SizeConst elements.
    /// </summary>
    public static T[] LoadTableData<T>(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
        {
            return new T[0];
        }
        List<T> list = new List<T>();
        int offset = 0;
        while (offset < bytes.Length)
        {
            list.Add((T)ReadValue(typeof(T), null, bytes, ref offset));
        }
        return list.ToArray();
    }

    private static object ReadValue(Type type, FieldInfo field, byte[] bytes, ref int offset)
    {
        if (type.IsEnum)
        {
            return Enum.ToObject(type, ReadValue(Enum.GetUnderlyingType(type), field, bytes, ref offset));
        }
        if (type == typeof(string))
        {
            int count = GetSizeConst(field);
            string text = Encoding.Unicode.GetString(Take(bytes, ref offset, count * 2));
            int end = text.IndexOf('\0');
            return end >= 0 ? text.Substring(0, end) : text;
        }
        if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            Array array = Array.CreateInstance(elementType, GetSizeConst(field));
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(ReadValue(elementType, null, bytes, ref offset), i);
            }
            return array;
        }
        if (type == typeof(byte)) return Take(bytes, ref offset, 1)[0];
        if (type == typeof(bool)) return Take(bytes, ref offset, 1)[0] != 0;
        if (type == typeof(sbyte)) return (sbyte)Take(bytes, ref offset, 1)[0];
        if (type == typeof(short)) return BitConverter.ToInt16(Take(bytes, ref offset, 2), 0);
        if (type == typeof(ushort)) return BitConverter.ToUInt16(Take(bytes, ref offset, 2), 0);
        if (type == typeof(int)) return BitConverter.ToInt32(Take(bytes, ref offset, 4), 0);
        if (type == typeof(uint)) return BitConverter.ToUInt32(Take(bytes, ref offset, 4), 0);
        if (type == typeof(float)) return BitConverter.ToSingle(Take(bytes, ref offset, 4), 0);
        if (type == typeof(long)) return BitConverter.ToInt64(Take(bytes, ref offset, 8), 0);
        if (type == typeof(ulong)) return BitConverter.ToUInt64(Take(bytes, ref offset, 8), 0);
        if (type == typeof(double)) return BitConverter.ToDouble(Take(bytes, ref offset, 8), 0);
        if (type.IsPrimitive)
        {
            throw new NotSupportedException("Unsupported table field type: " + type);
        }

        object record = Activator.CreateInstance(type, true);
        foreach (FieldInfo info in GetRecordFields(type))
        {
            info.SetValue(record, ReadValue(info.FieldType, info, bytes, ref offset));
        }
        return record;
    }

    private static List<FieldInfo> GetRecordFields(Type type)
    {
        List<Type> chain = new List<Type>();
        for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
        {
            chain.Insert(0, t);
        }
        List<FieldInfo> fields = new List<FieldInfo>();
        foreach (Type t in chain)
        {
            fields.AddRange(t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
        }
        return fields;
    }

    private static int GetSizeConst(FieldInfo field)
    {
        MarshalAsAttribute marshal = field == null ? null : field.GetCustomAttribute<MarshalAsAttribute>();
        if (marshal == null)
        {
            throw new NotSupportedException("Table field needs MarshalAs SizeConst: " + (field == null ? "array element" : field.Name));
        }
        return marshal.SizeConst;
    }

    private static byte[] Take(byte[] bytes, ref int offset, int count)
    {
        if (offset + count > bytes.Length)
        {
            throw new EndOfStreamException("Table data ends inside a record.");
        }
        byte[] part = new byte[count];
        Buffer.BlockCopy(bytes, offset, part, 0, count);
        offset += count;
        return part;
    }
}
