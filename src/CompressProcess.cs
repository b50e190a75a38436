/*
 * Wraps the 7-Zip LZMA encoder and decoder for byte arrays and streams, and extracts archives in
 * the CompressBufferStream format. Encoded data is laid out as the coder's 5 property bytes, the
 * original length as an 8-byte Int64, then the compressed stream; the decoders read that same
 * header back, so both sides must match. Every encode and decode catches all exceptions and
 * reports failure as false with a null output. Decompress expects each entry's data in that
 * encoded layout.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class CompressProcess
{
    /// <summary>
    /// 壓縮檔案
    /// </summary>
    /// <param name="sourceBytes">需壓縮的bytes</param>
    /// <returns></returns>
    public static bool EncodeLzma(byte[] sourceBytes, out byte[] outputBytes)
    {
        try
        {
            SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
            MemoryStream inStream = new MemoryStream(sourceBytes);
            MemoryStream outStream = new MemoryStream();
            coder.WriteCoderProperties(outStream);
            // Stores the uncompressed length so the decoder knows how many bytes to produce.
            outStream.Write(BitConverter.GetBytes(inStream.Length), 0, 8);
            coder.Code(inStream, outStream, inStream.Length, -1, null);
            outStream.Flush();

            outputBytes = outStream.ToArray();
            outStream.Close();
            inStream.Close();
        }
        catch
        {
            outputBytes = null;
        }

        return outputBytes != null;
    }

    /// <summary>
    /// 壓縮檔案(會直接取代原本的bytes)
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static bool EncodeLzma(ref byte[] bytes)
    {
        // On failure the caller's array reference becomes null rather than staying unchanged.
        return EncodeLzma(bytes, out bytes);
    }

    /// <summary>
    /// 解壓縮檔案
    /// </summary>
    /// <param name="sourceBytes"></param>
    /// <param name="outputBytes"></param>
    /// <returns></returns>
    public static bool DecodeLzma(byte[] sourceBytes, out byte[] outputBytes)
    {
        try
        {
            SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
            MemoryStream inStream = new MemoryStream(sourceBytes);
            MemoryStream outStream = new MemoryStream();
            byte[] properties = new byte[5];
            // The header must be read in the order EncodeLzma wrote it: 5 property bytes, then 8
            // length bytes.
            inStream.Read(properties, 0, 5);

            byte[] fileLengthBytes = new byte[8];
            inStream.Read(fileLengthBytes, 0, 8);
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            coder.SetDecoderProperties(properties);
            coder.Code(inStream, outStream, inStream.Length, fileLength, null);
            outStream.Flush();

            outputBytes = outStream.ToArray();
            outStream.Close();
            inStream.Close();
        }
        catch
        {
            outputBytes = null;
        }

        return outputBytes != null;
    }

    /// <summary>
    /// 解壓縮(會直接取代原本的bytes)
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static bool DecodeLzma(ref byte[] bytes)
    {
        // As with the encode form, a failed decode sets the caller's array to null.
        return DecodeLzma(bytes, out bytes);
    }

    /// <summary>
    /// 解壓縮檔案
    /// </summary>
    /// <param name="sourceStream"></param>
    /// <param name="outputBytes"></param>
    /// <returns></returns>
    public static bool DecodeLzma(Stream sourceStream, out byte[] outputBytes)
    {
        try
        {
            SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
            MemoryStream outStream = new MemoryStream();
            byte[] properties = new byte[5];
            // Reads from the stream's current position, so the stream must sit at the start of the
            // encoded data, as Decompress ensures by resetting entryStream.Position.
            sourceStream.Read(properties, 0, 5);

            byte[] fileLengthBytes = new byte[8];
            sourceStream.Read(fileLengthBytes, 0, 8);
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            coder.SetDecoderProperties(properties);
            coder.Code(sourceStream, outStream, sourceStream.Length, fileLength, null);
            outStream.Flush();

            outputBytes = outStream.ToArray();
            outStream.Close();
        }
        catch
        {
            outputBytes = null;
        }

        return outputBytes != null;
    }

    /// <summary>
    /// 解壓縮Bundle
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="outputDir"></param>
    /// <returns></returns>
    public static IEnumerable<string> Decompress(byte[] bytes, string outputDir)
    {
        // The trailing separator makes the prefix test below match only paths inside outputDir,
        // not a sibling folder such as outputDir2.
        string basePath = Path.GetFullPath(outputDir + Path.DirectorySeparatorChar);
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            CompressBufferStream vZipStream = new CompressBufferStream(memoryStream);
            byte[] buffer = new byte[4096];
            string vFileName;
            // Loops until GetNextEntry returns an empty name; each entry's data is copied whole
            // into memory and decoded from there.
            while ((vFileName = vZipStream.GetNextEntry()) != string.Empty)
            {
                using (MemoryStream entryStream = new MemoryStream())
                {
                    int readCount;
                    while ((readCount = vZipStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        entryStream.Write(buffer, 0, readCount);
                    }
                    entryStream.Position = 0;

                    byte[] outputBytes;
                    if (!CompressProcess.DecodeLzma(entryStream, out outputBytes))
                    {
                        // A decode failure ends the whole extraction, and later entries are not
                        // written.
                        break;
                    }

                    string fullPath = Path.GetFullPath(outputDir + Path.DirectorySeparatorChar + vFileName);
                    // Entries that resolve outside outputDir, e.g. a name starting with ../, are
                    // skipped without being written.
                    if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    string dir = Path.GetDirectoryName(fullPath);
                    if (dir.Length == 0)
                    {
                        continue;
                    }
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    using (var fs = File.Open(fullPath, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(outputBytes, 0, outputBytes.Length);
                    }

                    // The name is yielded only after its file is written, so each yielded value is
                    // a finished file.
                    yield return vFileName;
                }
            }

            // Reached only when the loop ends; if the caller stops enumerating early, the using
            // block still disposes the memory stream.
            vZipStream.Close();
            memoryStream.Close();
        }
    }
}
