// Stand-in for the game server's side of the wire format that PlayerPacket speaks: frames and their fields.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

/// <summary>
/// A frame is header "女" (UTF-16LE 73 59), u32 length (= 2 + payload), main kind, sub kind, payload;
/// every byte of it is XOR-masked with 0xDA. Numbers are little-endian; a string is an int32 count
/// of UTF-16 chars and then the chars.
/// </summary>
public static class Wire
{
	public const byte Mask = 0xDA;
	public const int MaxStringChars = 4096;
	/// <summary>The client sends at most 8192 bytes a frame, prefix included.</summary>
	public const int MaxRequest = 8192;
	public static readonly byte[] Header = Encoding.Unicode.GetBytes("女");
	public const int PrefixSize = 6;
}

/// <summary>Builds one frame's payload, then the masked frame.</summary>
public class FrameWriter
{
	private readonly MemoryStream _payload = new MemoryStream();
	private readonly byte[] _scratch = new byte[8];

	public FrameWriter U8(byte value)
	{
		_payload.WriteByte(value);
		return this;
	}

	public FrameWriter U16(ushort value)
	{
		BinaryPrimitives.WriteUInt16LittleEndian(_scratch, value);
		_payload.Write(_scratch, 0, 2);
		return this;
	}

	public FrameWriter U32(uint value)
	{
		BinaryPrimitives.WriteUInt32LittleEndian(_scratch, value);
		_payload.Write(_scratch, 0, 4);
		return this;
	}

	public FrameWriter U64(ulong value)
	{
		BinaryPrimitives.WriteUInt64LittleEndian(_scratch, value);
		_payload.Write(_scratch, 0, 8);
		return this;
	}

	public FrameWriter Str(string value)
	{
		byte[] chars = Encoding.Unicode.GetBytes(value);
		BinaryPrimitives.WriteInt32LittleEndian(_scratch, value.Length);
		_payload.Write(_scratch, 0, 4);
		_payload.Write(chars, 0, chars.Length);
		return this;
	}

	public byte[] ToFrame(byte main, byte sub)
	{
		int payloadLength = (int)_payload.Length;
		byte[] frame = new byte[Wire.PrefixSize + 2 + payloadLength];
		frame[0] = Wire.Header[0];
		frame[1] = Wire.Header[1];
		BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(2), (uint)(2 + payloadLength));
		frame[6] = main;
		frame[7] = sub;
		_payload.Position = 0;
		_payload.Read(frame, 8, payloadLength);
		for (int i = 0; i < frame.Length; i++)
		{
			frame[i] ^= Wire.Mask;
		}
		return frame;
	}
}

/// <summary>Reads one request's payload; a field that is not all there throws FormatException.</summary>
public class FrameReader
{
	private readonly byte[] _data;
	private int _pos;

	public FrameReader(byte[] payload)
	{
		_data = payload;
	}

	private int Take(int count)
	{
		if (count < 0 || _data.Length - _pos < count)
		{
			throw new FormatException("payload too short");
		}
		int at = _pos;
		_pos += count;
		return at;
	}

	public byte U8()
	{
		return _data[Take(1)];
	}

	public ushort U16()
	{
		return BinaryPrimitives.ReadUInt16LittleEndian(_data.AsSpan(Take(2)));
	}

	public uint U32()
	{
		return BinaryPrimitives.ReadUInt32LittleEndian(_data.AsSpan(Take(4)));
	}

	public string Str()
	{
		int count = BinaryPrimitives.ReadInt32LittleEndian(_data.AsSpan(Take(4)));
		if (count < 0 || count > Wire.MaxStringChars)
		{
			throw new FormatException("string of " + count + " chars");
		}
		return Encoding.Unicode.GetString(_data, Take(count * 2), count * 2);
	}
}

/// <summary>Cuts the received byte stream into frames, whatever the reads' boundaries.</summary>
public class FrameSplitter
{
	private byte[] _buffer = new byte[4096];
	private int _count;

	public void Feed(byte[] data, int count)
	{
		if (_count + count > _buffer.Length)
		{
			Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _count + count));
		}
		for (int i = 0; i < count; i++)
		{
			_buffer[_count + i] = (byte)(data[i] ^ Wire.Mask);
		}
		_count += count;
	}

	/// <summary>The next whole frame, if one is buffered. A bad header or length throws FormatException.</summary>
	public bool Next(out byte main, out byte sub, out byte[] payload)
	{
		main = 0;
		sub = 0;
		payload = null;
		if (_count < Wire.PrefixSize)
		{
			return false;
		}
		if (_buffer[0] != Wire.Header[0] || _buffer[1] != Wire.Header[1])
		{
			throw new FormatException("bad frame header");
		}
		uint length = BinaryPrimitives.ReadUInt32LittleEndian(_buffer.AsSpan(2));
		if (length < 2 || length > Wire.MaxRequest - Wire.PrefixSize)
		{
			throw new FormatException("bad frame length " + length);
		}
		int total = Wire.PrefixSize + (int)length;
		if (_count < total)
		{
			return false;
		}
		main = _buffer[6];
		sub = _buffer[7];
		payload = new byte[length - 2];
		Array.Copy(_buffer, 8, payload, 0, payload.Length);
		Array.Copy(_buffer, total, _buffer, 0, _count - total);
		_count -= total;
		return true;
	}
}
