/*
 * Writes one archive file, adding each file as a named entry through CompressBufferStream and
 * keeping the entry count and summed data bytes that CompressBundle uses to choose and describe
 * archives.
 */
using System.IO;

/// <summary>
/// 封存輸出端
/// </summary>
public class CompressOutStream
{
    private CompressBufferStream _zip;
    private int _totalEntry;
    private int _totalBytes;
    private string _filePath;

    public CompressOutStream(string aOutputPath)
    {
        _filePath = aOutputPath;
        // File.Create replaces any existing file at this path.
        _zip = new CompressBufferStream(File.Create(aOutputPath));
    }

    public void Write(string filePath, byte[] bytes)
    {
        // 檔案路徑
        _zip.PutNextEntry(filePath);

        // 壓縮後的檔案內容
        _zip.Write(bytes, 0, bytes.Length);

        _totalEntry++;
        _totalBytes += bytes.Length;
    }

    public void Close()
    {
        _zip.Flush();
        _zip.Close();
    }

    /// <summary>
    /// 檔案總數
    /// </summary>
    public int TotalEntry { get { return _totalEntry; } }

    /// <summary>
    /// 總使用空間
    /// </summary>
    public int TotalBytes { get { return _totalBytes; } }

    public string FilePath { get { return _filePath; } }
}
