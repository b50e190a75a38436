using System;
using System.Reflection;
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// Protocol Coder

public class PlayerPacket
{
    /// <summary>
    /// Dimensions of the callback table; valid main and sub kind indices run from 0 to 254.
    /// </summary>
    private const int PROTOCAL_KIND_MAX = 255;
    private const int PROTOCAL_SUBKIND_MAX = 255;
    /// <summary>
    /// Handlers take no arguments; they read the current message through the Decode* methods while
    /// HandleAllProtocals is dispatching it.
    /// </summary>
    public delegate void ProtocolCallback();

    /// <summary>
    /// Holds one encoded value before it is XORed and written. ExtractBuffer(MemoryStream,
    /// MemoryStream) also uses it, so that overload moves at most 8192 bytes per call.
    /// </summary>
    private byte[] _encodeBuffer = new byte[8192];
    /// <summary>
    /// Holds decoded values; its 8192 bytes cap DecodeString at 4096 characters.
    /// </summary>
    private byte[] _decodeBuffer = new byte[8192];
    /// <summary>
    /// Payload of the outgoing message, filled by the Encode* methods and wrapped in place by
    /// EncodeProtocol.
    /// </summary>
    private MemoryStream _encodeStream = new MemoryStream();
    /// <summary>
    /// Body of the message being dispatched; HandleAllProtocals replaces it with each queued
    /// stream, and the decoders consume it from the front.
    /// </summary>
    private MemoryStream _decodeStream = new MemoryStream();
    /// <summary>
    /// Marker that starts every packet; GetPacketLength compares it byte by byte after incoming
    /// data has been un-XORed.
    /// </summary>
    private readonly byte[] _headerID = Encoding.Unicode.GetBytes("女");
    private ProtocolCallback[,] _handleProtocalCallbacks = new ProtocolCallback[PROTOCAL_KIND_MAX, PROTOCAL_SUBKIND_MAX];
    private Queue<MemoryStream> _protocolQueue = new Queue<MemoryStream>();
    /// <summary>
    /// Receives packet headers and bodies; its size is the largest packet body GetPacketLength
    /// accepts.
    /// </summary>
    private byte[] _receiveBuffer = new byte[1048576];

    public PlayerPacket()
    {
    }

    /// <summary>
    /// Only the first handler registered for a kind pair is kept; later registrations are ignored
    /// until ClearProtocolEvent empties the table.
    /// </summary>
    public void AddProtocolCallback(int iKind1, int iKind2, ProtocolCallback iEvt)
    {
        if (_handleProtocalCallbacks[iKind1, iKind2] == null)
        {
            _handleProtocalCallbacks[iKind1, iKind2] = iEvt;
        }
    }

    public void ClearProtocolEvent()
    {
        Array.Clear(_handleProtocalCallbacks, 0, _handleProtocalCallbacks.Length);
    }

    /// <summary>
    /// The Message argument is not passed on; the handler reads _decodeStream, which
    /// HandleAllProtocals has set to the same stream.
    /// </summary>
    private void HandleProtocal(int iMainKind, int iSubKind, MemoryStream Message)
    {
        if (_handleProtocalCallbacks[iMainKind, iSubKind] != null)
        {
            _handleProtocalCallbacks[iMainKind, iSubKind]();
        }
        else
        {
            Debug.LogError(string.Format("沒有設定協定接口 Protocol_{0}_{1}()", iMainKind, iSubKind));
        }
    }
    /// <summary>
    /// Drains the queue in arrival order. The first two bytes of each popped stream are the main
    /// and sub kind, and they are consumed before the handler runs. If a handler throws, the
    /// exception is logged and the loop continues with the next message.
    /// </summary>
    public void HandleAllProtocals()
    {
        while ((_decodeStream = PopMessage()) != null)
        {
            byte iKind1 = DecodeUInt8();
            byte iKind2 = DecodeUInt8();
            try
            {
                HandleProtocal(iKind1, iKind2, _decodeStream);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("{0}\n{1}", e.Message, e.StackTrace));
            }
        }
    }

    /// <summary>
    /// Drops only messages not yet dispatched; registered callbacks and the current decode stream
    /// stay.
    /// </summary>
    public void Clear()
    {
        _protocolQueue.Clear();
    }

    public MemoryStream PopMessage()
    {
        if (_protocolQueue.Count < 1)
        {
            return null;
        }
        return _protocolQueue.Dequeue();
    }

    /// <summary>
    /// Fills buf from the front of Message and consumes those bytes; if Message holds fewer, the
    /// tail of buf keeps its old contents.
    /// </summary>
    public void DecodeBytes(MemoryStream Message, ref byte[] buf)
    {
        ExtractBuffer(Message, buf, buf.Length);
    }
    #region 解封包
    #region -Decode

    /// <summary>
    /// The decoders check Length, which equals the unread byte count because ExtractBuffer removes
    /// consumed bytes. Any nonzero byte reads as true; an empty stream returns false without
    /// consuming anything.
    /// </summary>
    public bool DecodeBoolean()
    {
        if (_decodeStream.Length < 1)
        {
            return false;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 1);
        return _decodeBuffer[0] > 0;
    }

    /// <summary>
    /// Returns the raw byte minus 127, so a byte of 127 decodes as 0 and 130 as 3; an empty stream
    /// yields sbyte.MinValue.
    /// </summary>
    public sbyte DecodeInt8()
    {
        if (_decodeStream.Length < 1)
        {
            return sbyte.MinValue;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 1);
        return (sbyte)(_decodeBuffer[0] - 127);
    }

    public byte DecodeUInt8()
    {
        if (_decodeStream.Length < 1)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 1);
        return _decodeBuffer[0];
    }

    /// <summary>
    /// Multi-byte values use BitConverter, so they follow the machine's byte order, as the Encode*
    /// methods do; if too few bytes remain, the method returns 0 and leaves the stream untouched.
    /// </summary>
    public ushort DecodeUInt16()
    {
        if (_decodeStream.Length < 2)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 2);
        return BitConverter.ToUInt16(_decodeBuffer, 0);
    }

    public uint DecodeUInt32()
    {
        if (_decodeStream.Length < 4)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 4);
        return BitConverter.ToUInt32(_decodeBuffer, 0);
    }

    public short DecodeInt16()
    {
        if (_decodeStream.Length < 2)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 2);
        return BitConverter.ToInt16(_decodeBuffer, 0);
    }

    public int DecodeInt32()
    {
        if (_decodeStream.Length < 4)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 4);
        return BitConverter.ToInt32(_decodeBuffer, 0);
    }

    public ulong DecodeUInt64()
    {
        if (_decodeStream.Length < 8)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 8);
        return BitConverter.ToUInt64(_decodeBuffer, 0);
    }

    public long DecodeInt64()
    {
        if (_decodeStream.Length < 8)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 8);
        return BitConverter.ToInt64(_decodeBuffer, 0);
    }

    public float DecodeFloat()
    {
        if (_decodeStream.Length < 4)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 4);
        return BitConverter.ToSingle(_decodeBuffer, 0);
    }

    public double DecodeDouble()
    {
        if (_decodeStream.Length < 8)
        {
            return 0;
        }
        ExtractBuffer(_decodeStream, _decodeBuffer, 8);
        return BitConverter.ToDouble(_decodeBuffer, 0);
    }

    /// <summary>
    /// The wire form is a 4-byte character count followed by UTF-16 bytes; a count of 3 reads 6
    /// more bytes.
    /// </summary>
    public string DecodeString()
    {
        if (_decodeStream.Length < 4)
        {
            return string.Empty;
        }

        uint length = DecodeUInt32();

        // Rejects a zero count, a count larger than the remaining stream length, or a count over
        // 4096 characters; the count's four bytes stay consumed.
        if (length == 0 || _decodeStream.Length < length || length > _decodeBuffer.Length / 2)
        {
            return string.Empty;
        }

        length *= 2;
        ExtractBuffer(_decodeStream, _decodeBuffer, (int)length);
        // Trims leading and trailing NUL characters, since new char[1] holds a single '\0'.
        return Encoding.Unicode.GetString(_decodeBuffer, 0, (int)length).Trim(new char[1]);

    }

    public bool DecodeType<T>(ref T data)
    {
        // Fills the fields of data; a struct is decoded as a boxed copy and stored back into data.
        object obj = data;
        bool ret = DecodeObject(ref obj);
        data = (T)obj;
        return ret;
    }

    /// <summary>
    /// Decodes one field if its type is a supported primitive, a string or a primitive array, and
    /// returns false otherwise so callers can recurse into arrays and nested objects. Exceptions
    /// are swallowed and also reported as false. The field type must match exactly, so an enum or
    /// long[] field is not handled here.
    /// </summary>
    private bool DecodeField(ref object obj, FieldInfo Info)
    {
        try
        {
            if (obj == null)
            {
                return false;
            }

            if (Info.FieldType == typeof(byte))
            {
                Info.SetValue(obj, DecodeUInt8());
                return true;
            }

            if (Info.FieldType == typeof(bool))
            {
                Info.SetValue(obj, DecodeBoolean());
                return true;
            }

            if (Info.FieldType == typeof(sbyte))
            {
                Info.SetValue(obj, DecodeInt8());
                return true;
            }

            if (Info.FieldType == typeof(ushort))
            {
                Info.SetValue(obj, DecodeUInt16());
                return true;
            }

            if (Info.FieldType == typeof(short))
            {
                Info.SetValue(obj, DecodeInt16());
                return true;
            }

            if (Info.FieldType == typeof(uint))
            {
                Info.SetValue(obj, DecodeUInt32());
                return true;
            }

            if (Info.FieldType == typeof(int))
            {
                Info.SetValue(obj, DecodeInt32());
                return true;
            }

            if (Info.FieldType == typeof(float))
            {
                Info.SetValue(obj, DecodeFloat());
                return true;
            }

            if (Info.FieldType == typeof(double))
            {
                Info.SetValue(obj, DecodeDouble());
                return true;
            }

            if (Info.FieldType == typeof(ulong))
            {
                Info.SetValue(obj, DecodeUInt64());
                return true;
            }

            if (Info.FieldType == typeof(long))
            {
                Info.SetValue(obj, DecodeInt64());
                return true;
            }

            // Strings inside objects are fixed width with no count prefix. The first custom
            // attribute must be a MarshalAs, and its SizeConst gives the character count, so
            // SizeConst 16 reads 32 bytes. Without an attribute the size is 0 and the result is an
            // empty string; padding NULs are not trimmed.
            if (Info.FieldType == typeof(string))
            {
                int size = 0;
                var Attributes = Info.GetCustomAttributes(false);
                if (Attributes.Length > 0)
                {
                    size = ((System.Runtime.InteropServices.MarshalAsAttribute)Attributes[0]).SizeConst;
                }
                size *= 2;
                ExtractBuffer(_decodeStream, _decodeBuffer, size);
                Info.SetValue(obj, Encoding.Unicode.GetString(_decodeBuffer, 0, size));
                return true;
            }

            // Arrays carry no length on the wire: the field must already hold an array of the
            // expected length, which is filled in place element by element.
            if (Info.FieldType == typeof(byte[]))
            {
                var dst = (byte[])Info.GetValue(obj);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst[i] = DecodeUInt8();
                }
                Info.SetValue(obj, dst);
                return true;
            }

            if (Info.FieldType == typeof(bool[]))
            {
                var dst = (bool[])Info.GetValue(obj);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst[i] = DecodeBoolean();
                }
                Info.SetValue(obj, dst);
                return true;
            }

            if (Info.FieldType == typeof(ushort[]))
            {
                var dst = (ushort[])Info.GetValue(obj);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst[i] = DecodeUInt16();
                }
                Info.SetValue(obj, dst);
                return true;
            }

            if (Info.FieldType == typeof(short[]))
            {
                var dst = (short[])Info.GetValue(obj);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst[i] = DecodeInt16();
                }
                Info.SetValue(obj, dst);
                return true;
            }

            if (Info.FieldType == typeof(uint[]))
            {
                var dst = (uint[])Info.GetValue(obj);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst[i] = DecodeUInt32();
                }
                Info.SetValue(obj, dst);
                return true;
            }

            if (Info.FieldType == typeof(int[]))
            {
                var dst = (int[])Info.GetValue(obj);
                for (int i = 0; i < dst.Length; i++)
                {
                    dst[i] = DecodeInt32();
                }
                Info.SetValue(obj, dst);
                return true;
            }

            return false;
        }
        catch
        {
            return false;
        }
    }
    #endregion


    #region -Encode
    /// <summary>
    /// XORs each byte in place with a fixed key; applying it twice restores the data, which is why
    /// DecodeBuffer performs the same operation.
    /// </summary>
    public void EncodeBuffer(byte[] buffer)
    {
        EncodeBuffer(buffer, buffer.Length);
    }

    public void EncodeBuffer(byte[] buffer, int size)
    {
        if (buffer == null)
        {
            return;
        }
        if (buffer.Length < size)
        {
            throw new IndexOutOfRangeException();
        }
        const byte key = 0xDA;
        for (int i = 0; i < size; i++)
        {
            buffer[i] ^= key;
        }
    }

    /// <summary>
    /// Same XOR as EncodeBuffer, applied to received bytes before the framing is parsed.
    /// </summary>
    public void DecodeBuffer(byte[] buffer, int size)
    {
        if (buffer == null)
        {
            return;
        }
        if (buffer.Length < size)
        {
            throw new IndexOutOfRangeException();
        }

        const byte key = 0xDA;
        for (int i = 0; i < size; i++)
        {
            buffer[i] ^= key;
        }
    }

    /// <summary>
    /// Writes only the first byte of the 2-byte short; with little-endian BitConverter output, that
    /// is the low byte.
    /// </summary>
    public void EncodeInt8(sbyte value)
    {
        int length = 1;
        Array.Copy(BitConverter.GetBytes((short)value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeUInt8(byte value)
    {
        int length = 1;
        Array.Copy(BitConverter.GetBytes((short)value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    /// <summary>
    /// Each numeric encoder copies the value's BitConverter bytes into the scratch buffer, XORs
    /// them and appends them to the payload stream.
    /// </summary>
    public void EncodeInt16(short value)
    {
        int length = 2;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeUInt16(ushort value)
    {
        int length = 2;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeUInt32(uint value)
    {
        int length = 4;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeInt32(int value)
    {
        int length = 4;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeUInt64(ulong value)
    {
        int length = 8;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeInt64(long value)
    {
        int length = 8;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeFloat(float value)
    {
        int length = 4;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    public void EncodeDouble(double value)
    {
        int length = 8;
        Array.Copy(BitConverter.GetBytes(value), 0, _encodeBuffer, 0, length);
        EncodeBuffer(_encodeBuffer, length);
        _encodeStream.Write(_encodeBuffer, 0, length);
    }

    /// <summary>
    /// Writes the character count as an Int32, then the XORed UTF-16 bytes; "hi" becomes a count of
    /// 2 followed by 4 bytes, matching DecodeString.
    /// </summary>
    public void EncodeString(string value)
    {
        UnicodeEncoding encoding = new UnicodeEncoding();
        var bytes = encoding.GetBytes(value);
        var length = bytes.Length;

        EncodeInt32(value.Length);
        EncodeBuffer(bytes, length);
        _encodeStream.Write(bytes, 0, length);
    }

    /// <summary>
    /// Matches on the field type's simple name rather than on the Type itself. Returns false for an
    /// unsupported type, so that EncodeType recurses into the value's fields, and also returns
    /// false on any exception.
    /// </summary>
    private bool EncodeField(object obj, FieldInfo Info)
    {
        try
        {
            if (Info.FieldType.Name.Equals("Byte"))
            {
                EncodeUInt8((byte)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("Boolean"))
            {
                // Booleans go out as a single 1 or 0 byte, which DecodeBoolean reads back.
                EncodeUInt8((bool)Info.GetValue(obj) ? (byte)1 : (byte)0);
                return true;
            }

            if (Info.FieldType.Name.Equals("UInt16"))
            {
                EncodeUInt16((ushort)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("UInt32"))
            {
                EncodeUInt32((uint)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("UInt64"))
            {
                EncodeUInt64((ulong)Info.GetValue(obj));
                return true;
            }

            // Mirrors the fixed-width string read: the text is cut or zero-padded to SizeConst
            // characters and all bytes are XORed. With SizeConst 4, "abcdef" becomes "abcd", and
            // "ab" becomes 2 characters plus 4 zero bytes.
            if (Info.FieldType.Name.Equals("String"))
            {
                int size = 0;
                var Attributes = Info.GetCustomAttributes(false);
                if (Attributes.Length > 0)
                {
                    size = ((System.Runtime.InteropServices.MarshalAsAttribute)Attributes[0]).SizeConst;
                }
                var text = (string)Info.GetValue(obj) ?? string.Empty;
                var bytes = new byte[size * 2];
                Encoding.Unicode.GetBytes(text, 0, Math.Min(text.Length, size), bytes, 0);
                EncodeBuffer(bytes, bytes.Length);
                _encodeStream.Write(bytes, 0, bytes.Length);
                return true;
            }

            // Array elements are written back to back with no length, relying on the reader having
            // a preallocated array of the same size.
            if (Info.FieldType.Name.Equals("Byte[]"))
            {
                foreach (var value in (byte[])Info.GetValue(obj))
                {
                    EncodeUInt8(value);
                }
                return true;
            }

            if (Info.FieldType.Name.Equals("Boolean[]"))
            {
                foreach (var value in (bool[])Info.GetValue(obj))
                {
                    var number = value ? (byte)1 : (byte)0;
                    EncodeUInt8(number);
                }
                return true;
            }

            if (Info.FieldType.Name.Equals("UInt16[]"))
            {
                foreach (var value in (ushort[])Info.GetValue(obj))
                {
                    EncodeUInt16(value);
                }
                return true;
            }

            if (Info.FieldType.Name.Equals("UInt32[]"))
            {
                foreach (var value in (uint[])Info.GetValue(obj))
                {
                    EncodeUInt32(value);
                }
                return true;
            }

            if (Info.FieldType.Name.Equals("Int16"))
            {
                EncodeInt16((short)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("Int32"))
            {
                EncodeInt32((int)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("Int64"))
            {
                EncodeInt64((long)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("Single"))
            {
                EncodeFloat((float)Info.GetValue(obj));
                return true;
            }

            if (Info.FieldType.Name.Equals("Double"))
            {
                EncodeDouble((double)Info.GetValue(obj));
                return true;
            }

            return false;

        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Decodes each non-null element of an array field in place. Struct elements come back from
    /// GetValue as boxed copies, so each element is stored back with SetValue after its fields are
    /// filled.
    /// </summary>
    private System.Array DecodeArray(object obj, FieldInfo info)
    {
        var value = (Array)info.GetValue(obj);

        for (int i = 0; i < value.Length; i++)
        {
            var array_value = value.GetValue(i);
            if (array_value == null)
            {
                continue;
            }

            FieldInfo[] array_infos = array_value.GetType().GetFields();

            for (int j = 0; j < array_infos.Length; j++)
            {
                // A field that DecodeField cannot handle is either a nested array, decoded
                // recursively, or a nested object, decoded through DecodeObject and stored back.
                if (!DecodeField(ref array_value, array_infos[j]))
                {
                    if (array_infos[j].FieldType.IsArray == true)
                    {
                        Array t = DecodeArray(array_value, array_infos[j]);
                        array_infos[j].SetValue(array_value, t);
                    }
                    else
                    {
                        var _val = array_infos[j].GetValue(array_value);
                        this.DecodeObject(ref _val);
                        array_infos[j].SetValue(array_value, _val);
                    }
                }
            }
            value.SetValue(array_value, i);
        }
        return value;
    }

    /// <summary>
    /// Decodes the public fields of obj in the order GetFields reports them, the same order
    /// EncodeType uses to write them. Nested arrays go through DecodeArray. Other unsupported
    /// fields are decoded recursively and written back, which matters for struct fields returned as
    /// boxed copies. A null nested field is skipped and consumes no bytes, matching EncodeType,
    /// which writes nothing for null.
    /// </summary>
    private bool DecodeObject(ref object obj)
    {
        if (obj == null)
        {
            return false;
        }
        FieldInfo[] infos = obj.GetType().GetFields();

        for (int i = 0; i < infos.Length; i++)
        {
            try
            {
                if (!DecodeField(ref obj, infos[i]))
                {
                    if (null == infos[i])
                        continue;

                    if (infos[i].FieldType.IsArray == true)
                    {
                        Array _val = DecodeArray(obj, infos[i]);
                        if (null == _val)
                            continue;
                        infos[i].SetValue(obj, _val);
                    }
                    else
                    {
                        var _val = infos[i].GetValue(obj);
                        if (_val == null)
                            continue;

                        this.DecodeObject(ref _val);
                        infos[i].SetValue(obj, _val);
                    }


                }
            }
            catch (System.Exception e)
            {
                // An exception stops decoding at this point: the remaining fields are left unread
                // and false is returned.
                Debug.LogError(e.Message);
                return false;
            }

        }
        return true;

    }

    /// <summary>
    /// Serializes the public fields of obj in GetFields order. A field EncodeField cannot handle is
    /// encoded recursively as an object of its own, and a null value writes nothing.
    /// </summary>
    public void EncodeType(object obj)
    {
        if (obj == null)
        {
            return;
        }
        FieldInfo[] Infos = obj.GetType().GetFields();
        for (int i = 0; i < Infos.Length; i++)
        {
            try
            {
                if (!EncodeField(obj, Infos[i]))
                {
                    var val = Infos[i].GetValue(obj);
                    EncodeType(val);
                }
            }
            catch
            {
                // After a failure, the remaining fields of this object are not written.
                Debug.Log(string.Format("{0} GetTypeString error", Infos[i].Name));
                break;
            }
        }
    }
    #endregion
    #endregion

    #region Buffer處理
    /// <summary>
    /// 讀取Data, 移除已讀的Buffer, Buffer部分資料移動 (由 前方 move 到 buffer 的 第 0等等 長度)
    /// </summary>
    public int ExtractBuffer(MemoryStream sourceStream, MemoryStream outputStream)
    {
        // Moves up to 8192 bytes from the front of sourceStream into outputStream through the
        // encode scratch buffer and returns the number of bytes moved.
        int ret = ExtractBuffer(sourceStream, _encodeBuffer, _encodeBuffer.Length);
        outputStream.Write(_encodeBuffer, 0, ret);
        return ret;
    }

    /// <summary>
    /// 讀取Data, 移除已讀的Buffer, Buffer部分資料移動 (由 前方 move 到 buffer 的 第 0等等 長度)
    /// </summary>
    public int ExtractBuffer(MemoryStream stream, byte[] Data, int length)
    {
        if (length <= 0)
        {
            return -1;
        }

        // Reads from the start of the stream, so its current position does not matter; a
        // non-positive length returns -1 without touching the stream.
        stream.Seek(0, SeekOrigin.Begin);

        int ret = stream.Read(Data, 0, length);
        int rem = (int)stream.Length - ret;
        if (rem == 0)
        {
            stream.Seek(0, SeekOrigin.Begin);
            stream.SetLength(0);
        }
        else
        {
            // Copies out the unread remainder and writes it back from offset 0, so afterwards the
            // stream holds only unread bytes; with 10 bytes and length 4, 6 remain. GetBuffer
            // needs a stream whose buffer is exposable, such as one built with the parameterless
            // constructor.
            var buffer = new byte[rem];
            Array.Copy(stream.GetBuffer(), ret, buffer, 0, buffer.Length);
            stream.Seek(0, SeekOrigin.Begin);
            stream.SetLength(0);
            stream.Write(buffer, 0, buffer.Length);
        }
        return ret;
    }

    public void InsertBuffer(MemoryStream stream, uint offset, byte[] Data)
    {
        InsertBuffer(stream, offset, Data, Data.Length);
    }
    /// <summary>
    /// 保留offset前的Buffer, 加 Data 到此位置, 之後的 Buffer 接在新 Data 之後
    /// </summary>
    public void InsertBuffer(MemoryStream stream, uint offset, byte[] data, int length)
    {
        // Example: stream A B C, offset 1 and data X Y give A X Y B C. An offset past the end
        // first extends the stream with zero bytes. The position ends at the end of the stream.
        byte[] tempBuffer = null;
        if (offset >= 0 && offset < stream.Length)
        {
            tempBuffer = new byte[stream.Length - offset];
            stream.Position = offset;
            stream.Read(tempBuffer, 0, tempBuffer.Length);
        }

        stream.Position = offset;
        stream.SetLength(offset);

        stream.Write(data, 0, length);

        if (tempBuffer != null)
            {
            stream.Write(tempBuffer, 0, tempBuffer.Length);
    }
    }
    #endregion

    #region PACKET協定編解碼
    /// <summary>
    /// Call this after each EncodeProtocol once its stream has been sent; otherwise the next
    /// message's payload is appended to the old packet.
    /// </summary>
    public void ClearEncodeBuffer()
    {
        _encodeStream.SetLength(0);
    }
    #region 解協定

    /// <summary>
    /// 從傳來的資料流切協定
    /// </summary>
    /// <param name="receiveStream">目前接收到的資料</param>
    /// <param name="data">要解的封包</param>
    /// <param name="dataCount">封包大小</param>
    public void DecodeProtocol(MemoryStream receiveStream, byte[] data, int dataCount)
    {
        // data is un-XORed in place, so the caller's buffer holds plain bytes afterwards.
        DecodeBuffer(data, dataCount);
        receiveStream.Write(data, 0, dataCount);

        int length = 0;

        // Each pass consumes one header, then a body of the announced length, and queues that body
        // (main kind, sub kind, payload) as a new stream positioned at 0. The loop stops once no
        // complete packet remains.
        while ((length = GetPacketLength(receiveStream)) > 0)
        {
            ExtractBuffer(receiveStream, _receiveBuffer, length);
            MemoryStream stream = new MemoryStream();
            stream.Write(_receiveBuffer, 0, length);
            stream.Seek(0, SeekOrigin.Begin);
            _protocolQueue.Enqueue(stream);
        }
    }

    /// <summary>
    /// Consumes the header (marker plus a 4-byte length) and returns the body length once the whole
    /// body has arrived. If the body is incomplete, the header is reinserted at the front and -1 is
    /// returned, so the next call re-reads it. A length beyond the receive buffer, or one above
    /// int.MaxValue that turns negative, discards all buffered data.
    /// </summary>
    private int GetPacketLength(MemoryStream receiveStream)
    {
        int headerLength = _headerID.Length + 4;

        if (receiveStream.Length < headerLength)
        {
            return -1;
        }

        ExtractBuffer(receiveStream, _receiveBuffer, headerLength);

        int packetLength = int.MaxValue;

        for (int i = 0; i < _headerID.Length; i++)
        {
            if (_receiveBuffer[i] != _headerID[i])
            {
                return -1;
            }
        }

        try
        {
            // The length starts at offset 2, the byte length of the marker.
            packetLength = (int)BitConverter.ToUInt32(_receiveBuffer, 2);
        }
        catch
        {
            receiveStream.Write(_receiveBuffer, 0, headerLength);
            return -1;
        }

        if (packetLength < 0 || packetLength > _receiveBuffer.Length)
        {
            receiveStream.SetLength(0);
            return -1;
        }

        if (receiveStream.Length < packetLength)
        {
            InsertBuffer(receiveStream, 0, _receiveBuffer, headerLength);
            return -1;
        }
        return packetLength;
    }

    #endregion

    /// <summary>
    /// 編碼封包 封包大小 + 封包頭 + 協定Mainkind Subkind
    /// </summary>
    /// <param name="protocolID">Main協定編號</param>
    /// <param name="protocolSubID">Sub協定編號</param>
    /// <returns>編碼</returns>
    public MemoryStream EncodeProtocol(byte protocolID, byte protocolSubID)
    {
        // Each part is XORed and inserted at the front, giving the final layout marker, length,
        // main kind, sub kind, payload. The returned stream is the shared payload stream itself.
        byte[] protocolIDBuffer = new byte[2] { protocolID, protocolSubID };
        EncodeBuffer(protocolIDBuffer);
        InsertBuffer(_encodeStream, 0, protocolIDBuffer);

        // Measured after the kind bytes are inserted and before the length and marker, so it
        // counts the kind bytes plus payload: a 10-byte payload gives 12 and an 18-byte packet.
        int packetLength = (int)_encodeStream.Length;
        byte[] packetLengthBuffer = BitConverter.GetBytes(packetLength);
        EncodeBuffer(packetLengthBuffer);
        InsertBuffer(_encodeStream, 0, packetLengthBuffer);

        byte[] header = new byte[_headerID.Length];
        Array.Copy(_headerID, 0, header, 0, header.Length);
        EncodeBuffer(header);
        InsertBuffer(_encodeStream, 0, header);

        return _encodeStream;
    }
    #endregion
}
