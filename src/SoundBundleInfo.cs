using System.Collections.Generic;

/// <summary>
/// Which sound bundle holds each clip, from GlobalData.SoundList ("bundle|clip|clip…").
/// </summary>
public class SoundBundleInfo
{
    private readonly string[] _bundleNames;
    private readonly Dictionary<string, int> _clipBundles = new Dictionary<string, int>();

    public SoundBundleInfo()
    {
        _bundleNames = new string[GlobalData.SoundList.Length];
        for (int i = 0; i < _bundleNames.Length; i++)
        {
            string[] names = GlobalData.SoundList[i].Split('|');
            _bundleNames[i] = names[0];
            for (int j = 1; j < names.Length; j++)
            {
                if (!_clipBundles.ContainsKey(names[j]))
                {
                    _clipBundles.Add(names[j], i);
                }
            }
        }
    }

    public int BundleCount
    {
        get { return _bundleNames.Length; }
    }

    /// <summary> Bundle of the clip, with its index; null and -1 for an unknown clip. </summary>
    public string GetBundleName(string clipName, out int bundleIndex)
    {
        if (clipName == null || !_clipBundles.TryGetValue(clipName, out bundleIndex))
        {
            bundleIndex = -1;
            return null;
        }
        return _bundleNames[bundleIndex];
    }

    public string GetBundleName(string clipName)
    {
        int bundleIndex;
        return GetBundleName(clipName, out bundleIndex);
    }
}
