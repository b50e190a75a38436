/*
 * Tracks every live instance of Persistant subclasses and estimates how many bytes each one's
 * fields take. The Persistant constructor registers an object under its runtime type in a map of
 * weak references, and its finalizer removes it again; both paths and the report share the map's
 * lock. FineObjectSizeOfAll walks the live entries and calls GetFields on each one, which clears
 * the shared seen-object set and sizes every field through GetFieldSize and the recursive
 * GetTypeSize. Sizes are estimates: primitives and structs use Marshal.SizeOf, strings count two
 * bytes per character, and references count pointer size plus their contents.
 */
using UnityEngine;

using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// 物件類，資料型態的尺寸統計
/// </summary>
public class ClassSize
{
    public string Name;                            // 類、資料型態的名稱
    /// <summary>
    /// Sum of the Size of every entry in Field, as FineObjectSizeOfAll fills it.
    /// </summary>
    public long TotalSize;                        // 類整體的大小，就是加總
    public List<PField> Field = new List<PField>();    // 真正的欄位和他的大小
}


/// <summary>
/// 這是擴充RunTimeType
/// </summary>
public static class RuntimeTypeEx
{
    /// <summary>
    /// 得到欄位內容<br/>
    /// 指標類型的欄位傳回null<br/>
    /// </summary>
    public static object GetFieldValue(this FieldInfo Field, object root)
    {
        //---------------------------------------------------
        // 特別的Type是：指標
        //---------------------------------------------------
        if (Field.FieldType.IsPointer)
        {
            // Pointer fields yield null, so GetFieldSize adds nothing for them.
            return null;
        }
        //---------------------------------------------------
        // 是其他的格式
        //---------------------------------------------------
        return (Field.GetValue(root));
    }


    /// <summary>
    /// 取得陣列的大小
    /// </summary>
    /// <param name="array"></param>
    /// <returns></returns>
    public static int GetArrayLength(this Array array)
    {
        int lenth = 0;
        // Rank 1 returns Length. Higher ranks return the sum of the dimension lengths, so a 3×4
        // array gives 3 + 4 = 7.
        int lenght = array.Rank;
        if (lenght == 1)
        {
            return array.Length;
        }
        for (; lenght > 0; lenght--)
        {
            lenth += array.GetLength(lenght - 1);
        }
        return lenth;
    }


    /// <summary>
    /// 取得物件中，所有欄位陣列<br/>
    /// 傳出來的是：共計有幾個欄位，而且每個欄位有幾個bytes來表示
    /// </summary>
    public static PField[] GetFields(this object Obj)
    {
        if (Obj == null)
        {
            return null;
        }
        
        // Because the seen set is cleared here, an object reached from two fields of this Obj is
        // sized once, but an object shared by two separately measured objects is counted for each.
        ObjectGatherer.Initial();
        // Static and non-public fields are included, so a static reference is sized again with
        // every instance.
        FieldInfo[] fields = Obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        PField[] result = new PField[fields.Length];
        for (int i = 0; i < result.Length; i++)
        {
            result[i].Field = fields[i];
            result[i].Size = ObjectGatherer.GetFieldSize(Obj, result[i].Field);
        }
        return result;
    }


    /// <summary>
    /// 取得物件尺寸大小
    /// </summary>
    /// <param name="Obj"></param>
    /// <returns></returns>
    public static long GetFieldSize(this object Obj)
    {
        // A null object sizes as 0. Otherwise the result is the sum of the sizes that GetFields
        // reports.
        if (Obj == null)
        {
            return 0;
        }
        long length = 0;
        foreach (PField Field in GetFields(Obj))
        {
            length += Field.Size;
        }
        return length;
    }


} // end class RuntimeTypeEx


/// <summary>
/// 物件收集
/// </summary>
public class ObjectGatherer : Persistant
{
    //---------------------------------------------------------
    // Map用來紀錄所有執行時生產出來的物件
    //---------------------------------------------------------
    private Dictionary<Type, HashSet<object>> _Map = new Dictionary<Type, HashSet<object>>();


    /// <summary>
    /// Private, so the static _Instance is the only instance.
    /// </summary>
    private ObjectGatherer()
    {
    }


    //--------------------------------------------------------- 
    // useSeendObject用來判斷一個物件是不是已經被幫忙計算過了 
    //--------------------------------------------------------- 
    private static HashSet<object> _SeendObject = new HashSet<object>();


    //--------------------------------------------------------- 
    // Instance是這個物件的唯一Instance 
    //--------------------------------------------------------- 
    private static ObjectGatherer _Instance = new ObjectGatherer();


    /// <summary>
    /// 如果傳入的PersistantObject為該Type的新成員，<br/>
    /// 會自動被記錄為屬於該Type。
    /// </summary>
    /// <param name="PersistantObject">物件</param>
    internal static void Register(Persistant PersistantObject)
    {
        // Objects created outside play mode are not recorded, and UnRegister skips them under the
        // same test.
        if (_Instance == null) return;
        if (!Application.isPlaying) return;

        // GetType gives the runtime type, so a subclass is recorded under its own type even though
        // registration runs in the Persistant constructor.
        Type type = PersistantObject.GetType().UnderlyingSystemType;
        HashSet<object> set;
        // UnRegister runs on the finalizer thread, so the map is changed only under its lock.
        lock (_Instance._Map)
        {
            if (_Instance._Map.TryGetValue(type, out set))
            {
                // Entries are weak references that stay readable during finalisation, so the map
                // does not keep the object alive.
                set.Add(new WeakReference(PersistantObject, true));
            }
            else
            {
                set = new HashSet<object>();
                set.Add(new WeakReference(PersistantObject, true));
                // The first instance of a type creates that type's set.
                _Instance._Map.Add(type, set);
            }
        }
    } // end Register


    /// <summary>
    /// 如果傳入的PersistantObject已經被記錄過，<br/>
    /// 則將PersistantObject從記錄中移除。<br/>
    /// 否則什麼都不做。
    /// </summary>
    /// <param name="PersistantObject">物件</param>
    internal static void UnRegister(Persistant PersistantObject)
    {
        if (_Instance == null) return;
        if (!Application.isPlaying) return;

        Type type = PersistantObject.GetType().UnderlyingSystemType;
        HashSet<object> set;
        lock (_Instance._Map)
        {
            if (!_Instance._Map.TryGetValue(type, out set))
                return;

            // Drops the entry whose target is this object, and in the same pass purges dead
            // entries of the same type.
            set.RemoveWhere(entry => ((WeakReference)entry).Target == PersistantObject || !((WeakReference)entry).IsAlive);

            // An emptied set is removed, so the report no longer lists that type.
            if (set.Count <= 0)
                _Instance._Map.Remove(type);
        }
    } //end UnRegister


    /// <summary>
    /// 計算物件佔有容量<br/>
    /// 真正的物件計算
    /// </summary>
    internal static long GetTypeSize(object root, Type type, object Value)
    {
        // Returns the estimated bytes of Value read as type. root is used only in the error log.
        long TotalSize = 0;
        try
        {
            //---------------------------------------------------
            // 是"值類型"
            //---------------------------------------------------
            if (type.IsValueType)
            {
                //---------------------------------------------------
                // 是"純值類型"
                //---------------------------------------------------
                if (type.IsPrimitive)
                {
                    // Primitives use their marshalled size, for example 4 for an int.
                    TotalSize += Marshal.SizeOf(type);
                }
                //---------------------------------------------------
                // 是"列舉類型"
                //---------------------------------------------------
                else if (type.IsEnum)
                {
                    // Enums count as their underlying integer type, so an enum based on byte adds
                    // 1.
                    TotalSize += Marshal.SizeOf(Enum.GetUnderlyingType(type));
                }
                //---------------------------------------------------
                // 是"結構類型"
                //---------------------------------------------------
                else
                {
                    //---------------------------------------------------
                    // 大部份結構都有SizeOf可以供計算，但是有一些是不可以的
                    // 這邊做一個保護動作避免例外
                    //---------------------------------------------------
                    try
                    {
                        // A struct that Marshal.SizeOf rejects adds 0 rather than failing the
                        // whole walk.
                        TotalSize += Marshal.SizeOf(type);
                    }
                    catch { }
                }
                // Value types return here, before the seen-set check, so each value is counted
                // every time it appears.
                return TotalSize;
            }
            //---------------------------------------------------
            // 是"字串類型"
            //---------------------------------------------------
            if (type == typeof(string))
            {
                string str = Value as string;
                // Two bytes per UTF-16 character with no object header, so a 5-character string
                // adds 10. Strings are not added to the seen set, so the same string held in two
                // fields counts twice.
                TotalSize += 2 * str.Length;
                return TotalSize;
            }
            //---------------------------------------------------
            // 是"物件或陣列類型"
            //---------------------------------------------------
            TotalSize += IntPtr.Size;

            //---------------------------------------------------
            // 如果計算過，就不要再繼續計算了，以免無限制遞迴呼叫 
            //---------------------------------------------------
            if (_SeendObject.Contains(Value))
                return 0;
            // An object that was already seen returns 0, which drops even the pointer size added
            // above. Otherwise it is marked before its contents are walked, and that marking stops
            // cycles.
            _SeendObject.Add(Value);

            //---------------------------------------------------
            // 是"陣列類型"
            //---------------------------------------------------
            if (type.IsArray)
            {
                Array array = Value as Array;
                // Elements are sized by their runtime type, so in an object[] each boxed int adds
                // 4 and each nested array or object recurses. Null slots add nothing.
                foreach (object obj in array)
                {
                    if (obj == null) continue;
                    type = obj.GetType();
                    TotalSize += GetTypeSize(root, type, obj);
                }
                return TotalSize;
            }
            //---------------------------------------------------
            // 是"物件類型"
            // 以下的迴圈會完成遞迴巡覽這個物件的所有Field
            //---------------------------------------------------
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            // Each field of a nested object, static ones included, is sized against that object
            // through GetFieldSize, which calls back into this method.
            foreach (FieldInfo field in fields)
            {
                TotalSize += GetFieldSize(Value, field);
            }
        }
        catch (Exception Ex)
        {
            // Any exception is logged and the total gathered so far is returned, so one bad field
            // shortens the estimate instead of stopping the report.
            Debug.LogError(string.Format("RTFL Exception!!  {0}  Root={1}  Type={2}  Value={3}",
                                         Ex.Message, root, type, Value));
        }
        return TotalSize;
    } // end GetTypeSize


    /// <summary>
    /// 得到傳入的物件Field的尺寸大小
    /// </summary>
    /// <param name="root">Root Object</param>
    /// <param name="field">FieldInfo</param>
    /// <returns>Field size in bytes</returns>
    internal static long GetFieldSize(object root, FieldInfo field)
    {
        long TotalSize = 0;
        Type type = field.FieldType;

        // A null field adds nothing. The runtime type of its value, not the field's declared type,
        // picks the sizing branch.
        object Value = field.GetFieldValue(root);
        if (Value != null)
            TotalSize += GetTypeSize(root, Value.GetType(), Value);
        return TotalSize;
    } // end GetFieldSize


    /// <summary>
    /// 初始化
    /// </summary>
    internal static void Initial()
    {
        // Resets only the seen set and leaves the registration map as it is. GetFields calls this
        // at the start of every measurement.
        _SeendObject.Clear();
    }


    /// <summary>
    /// 分析所有相簿類別的使用量
    /// </summary>
    public static List<ClassSize> FineObjectSizeOfAll()
    {
        // Produces one ClassSize per live instance, not per type, so three live objects of one
        // class give three entries with the same Name.
        var result = new List<ClassSize>();
        // The lock stops UnRegister, which the finalizer calls, from changing the sets during the
        // walk.
        lock (_Instance._Map)
        {
            foreach (KeyValuePair<Type, HashSet<object>> kv in _Instance._Map)
            {
                foreach (object entry in kv.Value)
                {
                    object obj = ((WeakReference)entry).Target;
                    // Skips entries whose object has already been collected.
                    if (obj == null) continue;
                    ClassSize size = new ClassSize();
                    size.Name = kv.Key.ToString();
                    foreach (PField field in obj.GetFields())
                    {
                        size.Field.Add(field);
                        size.TotalSize += field.Size;
                    }
                    result.Add(size);
                }
            }
        }
        return result;
    }


} // end class ObjectGatherer


/// <summary>
/// 物件基礎類，會自動記錄呼叫它的所有物件實體<br/>
/// 
/// 使用方式：<br/>
/// class End : Start<br/>
/// End自然就可以被自動記錄起來。
/// </summary>
public class Persistant
{
    public Persistant()
    {
        // Every subclass instance registers here, because C# always runs the base constructor.
        ObjectGatherer.Register(this);
    }

    /// <summary>
    /// Unregistration depends on the finalizer. The map holds only weak references, so the
    /// object can still be collected while it is registered.
    /// </summary>
    ~Persistant()
    {
        ObjectGatherer.UnRegister(this);
    }
} //end Persistant
