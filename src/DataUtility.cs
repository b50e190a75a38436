/*
 * Converts objects to and from strings, as XML through XmlSerializer or as JSON through LitJson.
 * The public overloads only pick a format. JSON selects the JSON path, and every other
 * SerializableType value, Binary included, falls back to XML. Byte input is first decoded as
 * UTF-8. The private core methods catch every exception, log it and return a fallback instead of
 * throwing, and each one times itself with Time.realtimeSinceStartup.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using LitJson;

public class DataUtility
{
    public DataUtility()
    {

    }

    #region Public 序列化方法
    /// <summary>
    /// 序列化物件.
    /// Default是Xml格式.
    /// </summary>
    /// <param name="pObject">物件資料</param>
    /// <returns>回傳字串</returns>
    public static string SerializeObject(object pObject)
    {
        return XMLSerializeObject(pObject);
    }

    /// <summary>
    /// 根據不同序列化格式來序列化物件
    /// </summary>
    /// <param name="pObject"></param>
    /// <param name="mType"></param>
    /// <returns></returns>
    public static string SerializeObject(object pObject, SerializableType mType)
    {
        return SerializeObject(pObject, mType, string.Empty);
    }

    public static string SerializeObject(object pObject, SerializableType mType, string filename)
    {
        switch (mType)
        {
            case SerializableType.JSON:
                return JSONSerializeObject(pObject);
            case SerializableType.Binary:
            case SerializableType.XML:
            default:
                return XMLSerializeObject(pObject);
        }
    }


    // 解序列化
    // ------------------------------------
    public static T DeserializeObject<T>(byte[] bytes)
    {
        // A null array becomes a null string, which XMLDeserializeObject does not treat as empty.
        // Encoding that string then throws inside its try, so the call logs an error and returns
        // default(T).
        return DeserializeObject<T>(bytes == null ? null : UTF8ByteArrayToString(bytes), SerializableType.Binary, bytes);
    }

    /// <summary>
    /// 解序列化物件.
    /// </summary>
    /// <param name="pXmlizedString">要被解序列化的字串資料</param>
    /// <returns>回傳泛型的資料</returns>
    public static T DeserializeObject<T>(string pXmlizedString)
    {
        return XMLDeserializeObject<T>(pXmlizedString);
    }

    /// <summary>
    /// 根據不同解序列化格式來解序列化物件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pXmlizedString"></param>
    /// <param name="mType"></param>
    /// <returns></returns>
    public static T DeserializeObject<T>(string pXmlizedString, SerializableType mType)
    {
        return DeserializeObject<T>(pXmlizedString, mType, null);
    }
    public static T DeserializeObject<T>(string pXmlizedString, SerializableType mType, byte[] bytes)
    {
        switch (mType)
        {
            case SerializableType.JSON:
                // Passing true is what lets JSONDeserializeObject actually parse the string.
                return JSONDeserializeObject<T>(pXmlizedString, true);
            case SerializableType.Binary:
            case SerializableType.XML:
            default:
                return XMLDeserializeObject<T>(pXmlizedString);
        }
    }

    // 轉換方法
    // -------------------------------
    public static string UTF8ByteArrayToString(byte[] characters)
    {
        // Decodes the whole array. A null array throws here, because Length is read first.
        return Encoding.UTF8.GetString(characters, 0, characters.Length);
    }

    public static byte[] StringToUTF8ByteArray(string pXmlString)
    {
        return Encoding.UTF8.GetBytes(pXmlString);
    }
    #endregion
    #region XML Serialize 核心方法

    /// <summary>
    /// XML序列化物件.
    /// </summary>
    /// <param name="pObject">物件資料.</param>
    /// <returns>回傳XML序列化內容</returns>
    private static string XMLSerializeObject(object pObject)
    {
        if (pObject == null) return string.Empty;

        string XmlizedString = null;
        float t1 = Time.realtimeSinceStartup;

        try
        {
            System.Xml.XmlWriterSettings settings = new XmlWriterSettings();
            // With CheckCharacters off, the writer does not reject characters outside the XML
            // character range.
            settings.CheckCharacters = false;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (System.Xml.XmlWriter xmlWriter = XmlWriter.Create(memoryStream, settings))
                {
                    // The serializer is built from the runtime type, so a derived object is
                    // written with its own members.
                    System.Xml.Serialization.XmlSerializer xs = new XmlSerializer(pObject.GetType());

                    xs.Serialize(xmlWriter, pObject);
                    // XmlWriter writes UTF-8 by default, so the buffer is decoded as UTF-8.
                    XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());

                    return XmlizedString;
                }
            }
        }
        catch (Exception e)
        {
            CommonFunction.DebugError(string.Format("XMLSerializeObject<{0}>() Error!\n{1}\n{2}", pObject.GetType().ToString(), e.Message, e.StackTrace));
            // XmlizedString is assigned only after Serialize returns, so a failure yields null,
            // whereas the JSON path yields an empty string.
            return XmlizedString;
        }
        finally
        {
            float t2 = Time.realtimeSinceStartup;

            // Unlike the other core methods, this one logs elapsed time on every call. For
            // example, a start of 2.000 s and an end of 2.015 s report 15 ms.
            CommonFunction.DebugMsg(string.Format("XMLSerializeObject<{0}> 花費時間 {1} ms", pObject.GetType().ToString(), ((t2 - t1) * 1000f)));
        }
    }

    /// <summary>
    /// XML解序列化物件.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="pXmlizedString">要被解序列化的XML字串資料</param>
    /// <returns>回傳泛型資料</returns>
    private static T XMLDeserializeObject<T>(string pXmlizedString)
    {
        // Only the empty string returns early. A null string fails in StringToUTF8ByteArray and
        // ends in the catch with default(T).
        if (pXmlizedString == string.Empty) return default(T);

        float t1 = Time.realtimeSinceStartup;

        try
        {
            System.Xml.XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = false;

            using (MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString)))
            {
                using (XmlReader xmlReader = XmlReader.Create(memoryStream, settings))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));

                    return (T)xs.Deserialize(xmlReader);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("XMLDeserializeObject<{0}>() Error!\n{1}\n{2}", typeof(T).ToString(), e.Message, e.StackTrace));
            return default(T);
        }
        finally
        {
            // Clearing the parameter affects only this local copy, not the caller's string.
            pXmlizedString = null;
            float t2 = Time.realtimeSinceStartup;
            float t3 = (t2 - t1) * 1000f;
            // The duration is logged only when it exceeds 1000 ms, that is, more than one second.
            if (t3 > 1000)
            {
                Debug.Log(string.Format("XMLDeserializeObject<{0}> 花費時間 {1} ms", typeof(T).ToString(), t3));
            }
        }
    }
    #endregion
    #region JSON Serialize 核心方法

    /// <summary>
    /// JSON序列化物件.
    /// </summary>
    /// <param name="pObject">物件資料.</param>
    /// <returns>回傳JSON序列化內容</returns>
    private static string JSONSerializeObject(object pObject)
    {
        if (pObject == null) return string.Empty;

        float t1 = Time.realtimeSinceStartup;

        try
        {
            string JsonizedString = JsonMapper.ToJson(pObject);
            return JsonizedString;
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("JSONSerializeObject<{0}> error!\n{1}\n{2}", pObject.GetType().ToString(), e.Message, e.StackTrace));
            // Any exception from ToJson is logged here and turned into string.Empty.
            return string.Empty;
        }
        finally
        {
            float t2 = Time.realtimeSinceStartup;
            float t3 = (t2 - t1) * 1000f;
            if (t3 > 1000)
            {
                Debug.Log(string.Format("JSONSerializeObject<{0}> 花費時間 {1} ms", pObject.GetType().ToString(), t3));
            }
        }
    }

    /// <summary>
	/// JSON解序列化物件.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="pXmlizedString">要被解序列化的JSON字串資料</param>
	/// <returns>回傳泛型資料</returns>
    private static T JSONDeserializeObject<T>(string pXmlizedString)
    {
        // Passing false means that for any non-empty input this overload returns default(T)
        // without parsing.
        return JSONDeserializeObject<T>(pXmlizedString, false);
    }
    private static T JSONDeserializeObject<T>(string pXmlizedString, bool noLimit)
    {
        if (pXmlizedString == string.Empty)
        {
            CommonFunction.DebugMsg("pXmlizedString=string.empty");
            return default(T);
        }

        float t1 = Time.realtimeSinceStartup;

        try
        {
            // When noLimit is false, nothing is parsed and default(T) is returned. The public
            // DeserializeObject passes true.
            if (!noLimit)
            {
                return default(T);
            }
            else
            {
                T obj = JsonMapper.ToObject<T>(pXmlizedString);
                return obj;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("JSONDeserializeObject<{0}> error! {1}{2} ", typeof(T).ToString(), e.Message, e.StackTrace));
            return default(T);
        }
        finally
        {
            float t2 = Time.realtimeSinceStartup;

            // The elapsed time is logged only above 1000 ms.
            if ((t2 - t1) * 1000f > 1000)
                CommonFunction.DebugMsg(string.Format("JSONDeserializeObject<{0}> 花費時間 {1} ms", typeof(T).ToString(), ((t2 - t1) * 1000f)));
        }
    }

    #endregion
}
