/*
 * Exercises the LZMA helpers of CompressProcess and the pack format of CompressBundle. Bytes are
 * encoded and decoded back, both from an array and from a stream, and foreign or truncated input
 * must make decoding return false. A pack is then written from files that are already encoded.
 * Unpacking it must write each relative path under the output folder, while the entry whose path
 * climbs out with ../ is neither written nor reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class CompressTests
{
    [Fact]
    public void LzmaRoundTripKeepsTheThirteenByteHeader()
    {
        // Forty copies of one line make the text compressible, which the length check below relies
        // on.
        byte[] source = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("挑戰問答|Atlas_00|UI_01\n", 40)));
        byte[] packed;
        Assert.True(CompressProcess.EncodeLzma(source, out packed));

        // 5 property bytes, then the original length as an 8-byte little-endian integer.
        Assert.Equal(source.Length, BitConverter.ToInt64(packed, 5));
        Assert.True(packed.Length < source.Length);

        byte[] unpacked;
        Assert.True(CompressProcess.DecodeLzma(packed, out unpacked));
        Assert.Equal(source, unpacked);

        byte[] fromStream;
        // The stream overload must give the same bytes as the array overload.
        Assert.True(CompressProcess.DecodeLzma(new MemoryStream(packed), out fromStream));
        Assert.Equal(source, fromStream);
    }

    [Fact]
    public void DecodeOfDataThatIsNotLzmaFails()
    {
        byte[] output;
        // Input that is not an LZMA stream makes decode return false and leave output null.
        Assert.False(CompressProcess.DecodeLzma(Encoding.ASCII.GetBytes("\xff not an lzma stream at all"), out output));
        Assert.Null(output);

        byte[] packed;
        CompressProcess.EncodeLzma(Encoding.UTF8.GetBytes("完整的資料內容"), out packed);
        // A real stream with its last four bytes cut off must fail too, not only foreign data.
        Assert.False(CompressProcess.DecodeLzma(packed.Take(packed.Length - 4).ToArray(), out output));
    }

    [Fact]
    public void PackWrittenByCompressBundleUnpacksToItsPaths()
    {
        // The staged files are already LZMA-encoded, as the pack stores them raw.
        string staged = TestEnv.NewFolder();
        string[] paths = { "Font/Arial.o", "Dat/head.bin", "../outside.txt" };
        foreach (string path in paths)
        {
            byte[] packed;
            CompressProcess.EncodeLzma(Encoding.UTF8.GetBytes("內容:" + path), out packed);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(staged, "src", "deep", path)));
            File.WriteAllBytes(Path.Combine(staged, "src", "deep", path), packed);
        }
        BundleInfo[] infos = Array.ConvertAll(paths, p => new BundleInfo { FilePath = p });
        CompressBundle bundle = new CompressBundle();
        string packPath = Path.Combine(staged, "0-FilePack.zip");
        // Write returns a sequence. The empty loop runs it to its end, so the pack file and
        // bundleText are complete afterwards.
        foreach (object entry in bundle.Write(Path.Combine(staged, "src", "deep") + "/", infos, packPath, 0))
        {
        }

        Dictionary<string, List<int>> counts = CompressBundle.GetZipBundleData(Encoding.UTF8.GetBytes(bundle.bundleText));
        // The index maps the pack's name to the list { 3 }, matching the three staged paths.
        Assert.Equal(new List<int> { 3 }, counts["0-FilePack.zip"]);

        string output = Path.Combine(staged, "out", "deep");
        // Decompress yields the relative paths it wrote: the two inside paths, but not
        // ../outside.txt.
        List<string> written = new List<string>(CompressProcess.Decompress(File.ReadAllBytes(packPath), output));
        Assert.Equal(new[] { "Dat/head.bin", "Font/Arial.o" }, written.OrderBy(p => p).ToArray());
        Assert.Equal("內容:Font/Arial.o", File.ReadAllText(Path.Combine(output, "Font/Arial.o")));
        Assert.False(File.Exists(Path.Combine(staged, "out", "outside.txt")));
    }
}
