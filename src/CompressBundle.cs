/*
 * Packs files into one or more archive files in the CompressBufferStream entry format, splitting
 * them by a byte limit, and records how many entries each archive holds. Write is an iterator: it
 * measures and sorts the files largest first, then for each file yields its path, picks the first
 * archive with room through FindZip or opens a new one, and appends the file bytes as read from
 * disk. The archives are closed and zipFileList and bundleText filled only after the last file, so
 * callers must enumerate it to the end. GetZipBundleData parses lines in the bundleText format
 * back into counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Bundle封存列表
/// </summary>
public class CompressBundle
{
    // out->file
    public List<string> zipFileList = new List<string>();

    /// <summary>
    /// Count of files started so far, measured against maxProgress, the file count; both reset at
    /// the start of each run.
    /// </summary>
    public int progress { get; private set; }
    public int maxProgress { get; private set; }
    /// <summary>
    /// Set only when at least one archive was written: the output file name, '=', then the
    /// comma-separated entry count of each archive in creation order, e.g. bundle.dat=12,7.
    /// </summary>
    public string bundleText { get; private set; }

    /// <summary>
    /// 將所有檔案寫入封存層
    /// </summary>
    /// <param name="basePath">iOS, Android, StandaloneWindows的根路徑</param>
    /// <param name="bundleInfos">檔案路徑</param>
    /// <param name="outputPath">封存檔檔名及路徑</param>
    /// <param name="splitFileSize">大小限制(最小2MB, byte計算, 1073741824=1GB)</param>
    public System.Collections.IEnumerable Write(string basePath, BundleInfo[] bundleInfos, string outputPath, int splitFileSize)
    {
        progress = 0;
        maxProgress = bundleInfos.Length;
        zipFileList = new List<string>(bundleInfos.Length);

        //限制 >= 1GB && < 2MB
        int vSplitFileSize = splitFileSize;
        // Out-of-range limits are clamped: zero, negative or above 1073741824 become 1073741824,
        // and e.g. 500000 becomes 2097152.
        if (vSplitFileSize <= 0 || vSplitFileSize > 1073741824)
        {
            vSplitFileSize = 1073741824 - 0;
        }
        else if (vSplitFileSize < 2097152)
        {
            vSplitFileSize = 2097152;
        }

        string outputDir = Path.GetDirectoryName(outputPath);
        string outputFileName = Path.GetFileNameWithoutExtension(outputPath);
        string outputFileExt = Path.GetExtension(outputPath);

        //取得檔案大小
        for (int i = 0; i < bundleInfos.Length; ++i)
        {
            FileInfo fileInfo = new FileInfo(basePath + bundleInfos[i].FilePath);
            bundleInfos[i].FileSize = (int)fileInfo.Length;
        }

        //大檔案先排
        Array.Sort(bundleInfos, SortByFileSize);

        List<CompressOutStream> allZip = new List<CompressOutStream>();

        //開始封存
        for (int i = 0; i < bundleInfos.Length; ++i)
        {
            progress++;
            // The path is yielded before the file is read and written, so a caller that stops
            // enumerating here leaves this file out and the archives open.
            yield return bundleInfos[i].FilePath;

            // Because files arrive largest first, first-fit placement lets later small files fill
            // space the large ones leave; a file bigger than the limit still gets a fresh archive
            // of its own, which no later file can join.
            var bundle = bundleInfos[i];
            //根據檔案大小找到要寫入的封存
            CompressOutStream zip = FindZip(allZip, bundle.FileSize, vSplitFileSize);
            //如果已存在封存  則會由FindZip取得, 沒有則要建新的
            if (zip == null)
            {
                //第1個封存, 設定檔名 = basetext.xml //basetext01.xml, basetext02.xml ...等等
                string newOutputPath;
                if (allZip.Count == 0)
                {
                    newOutputPath = outputDir + "/" + outputFileName + outputFileExt;
                }
                else
                {
                    // Later archives take a two-digit suffix from the count so far, e.g. the
                    // second is name01.ext and the third name02.ext.
                    newOutputPath = outputDir + "/" + outputFileName + allZip.Count.ToString("00") + outputFileExt;
                }

                zip = new CompressOutStream(newOutputPath);
                allZip.Add(zip);
            }

            byte[] sourceBytes = File.ReadAllBytes(basePath + bundle.FilePath);
            zip.Write(bundle.FilePath, sourceBytes);
        }

        //完成封存

        if (allZip.Count > 0)
        {
            List<int> allEntrySum = new List<int>(allZip.Count);
            foreach (var item in allZip)
            {
                //封存檔案路徑
                zipFileList.Add(item.FilePath);
                allEntrySum.Add(item.TotalEntry);
                item.Close();
            }

            StringBuilder strs = new StringBuilder();
            foreach (var sum in allEntrySum)
            {
                strs.AppendFormat("{0},", sum);
            }

            // The ToString range drops the trailing comma left by the loop above.
            bundleText = String.Format("{0}={1}", Path.GetFileName(outputPath), strs.ToString(0, strs.Length - 1));
        }
    }

    /// <summary>
    /// 用檔案大小排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    int SortByFileSize(BundleInfo a, BundleInfo b)
    {
        if (a.FileSize < b.FileSize)
        {
            return 1;
        }
        else if (a.FileSize > b.FileSize)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// 尋找可以用的封存
    /// </summary>
    /// <param name="targetZips"></param>
    /// <param name="fileSize"></param>
    /// <param name="splitSize"></param>
    /// <returns></returns>
    CompressOutStream FindZip(List<CompressOutStream> targetZips, int fileSize, int splitSize)
    {
        foreach (CompressOutStream item in targetZips)
        {
            // TotalBytes counts entry data only; the name and length headers written for each
            // entry are not part of this sum.
            if ((item.TotalBytes + fileSize) <= splitSize)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 取得封存Bundle資料
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static Dictionary<string, List<int>> GetZipBundleData(byte[] bytes)
    {
        // Each line must look like name=3,5; a line without '=' or with a non-numeric count
        // throws, and a repeated name throws from Dictionary.Add.
        char[] sign = { '=' };
        char[] comma = { ',' };
        // key=封裝檔名，Value=封裝的Entry數量
        Dictionary<string, List<int>> allDatas = new Dictionary<string, List<int>>();
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            using (StreamReader reader = new StreamReader(memoryStream, Encoding.UTF8, true))
            {
                while (reader.EndOfStream == false)
                {
                    string line = reader.ReadLine();
                    // [封裝檔和Entry數量]
                    string[] lines = line.Split(sign);

                    // [Entry數量]
                    string[] entryCounts = lines[1].Split(comma);

                    List<int> entryList = new List<int>(entryCounts.Length);
                    foreach (var item in entryCounts)
                    {
                        int num = Convert.ToInt32(item);
                        entryList.Add(num);
                    }

                    allDatas.Add(lines[0], entryList);
                }
            }
        }

        return allDatas;
    }
}
