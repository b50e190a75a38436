/*
 * Reads and writes a flat entry format over a stream the caller supplies: a 4-byte name length,
 * the UTF-8 name, a 4-byte data length, then the data, with lengths in BitConverter's machine byte
 * order. Writers call PutNextEntry then Write for each entry; readers call GetNextEntry, which
 * stores the data length in _entryDataLength, then call Read until it returns 0.
 */
using System;
using System.IO;

/// <summary>
/// 封存的Buffer
/// </summary>
public class CompressBufferStream
{
    private Stream _stream;
    private byte[] _buffer;
    private int _entryDataLength;

    public CompressBufferStream(Stream stream)
    {
        _stream = stream;
    }

    /// <summary>
    /// 取得下一筆EntryData
    /// </summary>
    /// <returns></returns>
    public string GetNextEntry()
    {
        // An empty string is returned when fewer than 4 bytes remain or any header read comes back
        // short, which is how callers find the end; an entry with an empty name looks the same.
        string entry = string.Empty;
        _entryDataLength = 0;
        byte[] headLength = new byte[4];

        if (_stream.Length - _stream.Position >= headLength.Length)
        {
            int result = _stream.Read(headLength, 0, headLength.Length);
            if (result == headLength.Length)
            {
                // 取得Entry的檔名長度
                int fileNameScale = BitConverter.ToInt32(headLength, 0);
                // Grows the scratch array for names longer than 4 bytes, e.g. a 12-byte name gets
                // a new 12-byte array.
                if (headLength.Length < fileNameScale)
                {
                    headLength = new byte[fileNameScale];
                }

                // 取得Entry的檔名
                result = _stream.Read(headLength, 0, fileNameScale);
                if (result == fileNameScale)
                {
                    // Entry檔名
                    entry = System.Text.Encoding.UTF8.GetString(headLength, 0, fileNameScale);

                    // 取得此Entry的Data長度
                    byte[] entryDataLength = new byte[4];
                    result = _stream.Read(entryDataLength, 0, entryDataLength.Length);

                    if (result == entryDataLength.Length)
                    {
                        _entryDataLength = BitConverter.ToInt32(entryDataLength, 0);
                    }
                }
            }
        }

        return entry;
    }

    public void PutNextEntry(string name)
    {
        byte[] fileNameBytes = System.Text.Encoding.UTF8.GetBytes(name);
        byte[] headLength = BitConverter.GetBytes(fileNameBytes.Length);
        _stream.Write(headLength, 0, headLength.Length);
        _stream.Write(fileNameBytes, 0, fileNameBytes.Length);
    }

    public int Read(byte[] buffer, int offset, int count)
    {
        if (_entryDataLength <= 0 || buffer == null || offset < 0 || count < 0)
        {
            return 0;
        }

        // Caps the read at the bytes left in the stream, in the entry and in count; with 10000
        // entry bytes and a 4096 buffer, calls return 4096, 4096, 1808, then 0.
        int readNumber = (int)(_stream.Length - _stream.Position);
        readNumber = Math.Min(readNumber, Math.Min(_entryDataLength, count));

        _stream.Read(buffer, offset, readNumber);
        _entryDataLength -= readNumber;

        return readNumber;
    }

    /// <summary>
    /// Writes only the data length and the data; the name half of the header comes from
    /// PutNextEntry, which must run first.
    /// </summary>
    public void Write(byte[] buffer, int offset, int count)
    {
        if (_buffer == null || _buffer.Length < count)
        {
            _buffer = new byte[count];
        }

        byte[] lengthBuff = BitConverter.GetBytes(count);
        _stream.Write(lengthBuff, 0, lengthBuff.Length);
        _stream.Write(buffer, offset, count);
    }

    public void Flush()
    {
        _stream.Flush();
    }

    public void Close()
    {
        _stream.Close();
    }
}
