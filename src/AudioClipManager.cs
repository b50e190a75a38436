/*
 * Loads, caches and plays game sounds, with clips held by file name in _allClips. GetClip returns
 * a cached clip or queues the sound's R_Sound in the request list of its bundle. The first entry
 * in a list starts a load, from loose editor files or through ResourceStation with this object as
 * observer. When the load finishes, Callback or RETURN_TAG_GAME_SOUND drains that list into the
 * cache and starts background music for type-0 entries. PlayBGM and PlayAudio check the player's
 * option switches, and PlayAudio waits for the clip by polling the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 音效播放控制器
/// 
/// 目標：
/// 音效須與地圖場景載入時一同加載，播放時則呼叫相對應資源
/// </summary>
public class AudioClipManager : MonoBehaviour, IWWWObserver
{
    /// <summary>
    /// The music volume WaitChangeScene uses for BGM_LOBBY; every other music track gets
    /// BATTLE_VOLUME.
    /// </summary>
    private const float LOBBY_VOLUME = 0.8f;
    private const float BATTLE_VOLUME = 0.5f;

    private static AudioClipManager _instance;
    private Dictionary<string, AudioClip> _allClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// One list per sound bundle, indexed by SoundBundleInfo's bundle index; a non-empty list means
    /// a load for that bundle is in progress.
    /// </summary>
    private List<R_Sound>[] _requestSoundLists;
    /// <summary>
    /// Clips in this list survive ClearAllClips and are put back into the cache under their own
    /// names.
    /// </summary>
    private List<AudioClip> _dontClearClips = new List<AudioClip>();   //不清除的AudioClip，ClearAllClips時會保留此數量的AudioClip
    private TableField<R_Sound> _SoundDatas;

    private AudioSource m_BGMAudio = null;
    private AudioSource m_audio = null;
    private SoundBundleInfo m_soundBundleInfo = new SoundBundleInfo();
    private eSoundItem m_BGMSound;

    #region IWWWObserver 成員

    /// <summary>
    /// The tag is the bundle index passed to ResourceStation.RequestToRead, which selects the list
    /// to serve.
    /// </summary>
    void IWWWObserver.Callback(DownloadingProcess process, int tag)
    {
        if (process.error != null)
        {
            Debug.LogError(string.Format("音效檔載入失敗：{0}  錯誤訊息：{1}", process.url, process.error));
        }
        else if (process.assetBundle == null)
        {
            Debug.LogError(string.Format("音效檔載入失敗：{0}  錯誤訊息：空", process.url));
        }
        else
        {
            int count = 0;
            string fileName = null;
            AudioClip clip = null;
            List<R_Sound> soundDataList = _requestSoundLists[tag];
            // Drains from the end so that RemoveAt never shifts elements, and each queued request
            // is served once.
            while ((count = soundDataList.Count) > 0)
            {
                R_Sound soundData = soundDataList[count - 1];
                fileName = soundData.FileName;
                if (!_allClips.TryGetValue(fileName, out clip))
                {
                    clip = process.assetBundle.Load(fileName) as AudioClip;
                    _allClips.Add(fileName, clip);
                }
                //需要先行載入的BGM
                if (soundData.Type == 0 && soundData.FileName != "M006")
                {
                    CoroutinePool.Instance.StartCoroutineEx<AudioClip>(WaitChangeScene, clip);
                }
                soundDataList.RemoveAt(count - 1);
            }
        }

        // The bundle is unloaded with false, keeping the clips loaded from it; the list is cleared
        // even after an error so a later GetClip can request the bundle again.
        TCommon.UnloadAssetBundle(process.www, process.assetBundle, false);
        _requestSoundLists[tag].Clear();
    }

    #endregion

    public static AudioClipManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioClipManager");
                _instance = go.AddComponent<AudioClipManager>();
                // Needs App.Run to have run, because App.goObjects reads through App's instance.
                go.transform.parent = App.goObjects.transform;
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // One request list per bundle, with the count taken from SoundBundleInfo.
        _requestSoundLists = new List<R_Sound>[m_soundBundleInfo.BundleCount];
        for (int i = 0; i < _requestSoundLists.Length; i++)
        {
            _requestSoundLists[i] = new List<R_Sound>();
        }

        // Effects play through an AudioSource on the scene's listener; if there is none, one is
        // added to the main camera or else to any camera found.
        AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
        if (listener == null)
        {
            Camera cam = Camera.main;

            if (cam == null)
            {
                cam = FindObjectOfType(typeof(Camera)) as Camera;
            }

            if (cam != null)
            {
                listener = cam.gameObject.AddComponent<AudioListener>();
            }
        }

        m_audio = listener.audio;
        if (m_audio == null)
        {
            m_audio = listener.gameObject.AddComponent<AudioSource>();
        }

        // Music uses its own source on this object, so SwitchMusic and SwitchSoundEffect can mute
        // the two separately.
        m_BGMAudio = this.gameObject.AddComponent<AudioSource>();
        m_BGMAudio.rolloffMode = AudioRolloffMode.Linear;
        m_BGMAudio.maxDistance = GlobalConst.LAYER_DISTANCE[30];
        m_BGMAudio.volume = LOBBY_VOLUME;

        //預設的音效
        GetClip(eSoundItem.MAIN);
        // Like MAIN above, these calls only queue their bundles for loading; their return values
        // are ignored.
        GetClip(eSoundItem.STANDBY);
        GetClip(eSoundItem.BATTLE);
        GetClip(eSoundItem.CLICK);
        GetClip(eSoundItem.BACK);
        GetClip(eSoundItem.OPEN_PUBLIC);
        GetClip(eSoundItem.OPEN_PRIVATE);
        GetClip(eSoundItem.TOUCH_CHARACTER);
        GetClip(eSoundItem.TOUCH_COMPANION);
    }

    private void Update() 
    {
    }

    private void OnDestroy()
    {
        // Passing false clears the clips without queuing the clear event.
        ClearAllClips(false);
        _allClips = null;
        _requestSoundLists = null;

        _instance = null;
    }

    /// <summary>
    /// 依指定的eUISoundItem 取得音樂
    /// </summary>
    public AudioClip GetClip(eSoundItem sound)
    {
        R_Sound soundData = GetSoundData((ushort)sound);
        return GetClip(soundData);
    }

    /// <summary>
    /// 依指定的音樂資料 取得音樂
    /// </summary>
    public AudioClip GetClip(R_Sound iSoundData)
    {
        // An empty FileName or "0" means the entry has no sound.
        if (string.IsNullOrEmpty(iSoundData.FileName) || iSoundData.FileName == "0")
        {
            return null;
        }

        AudioClip clip;
        string clipName = iSoundData.FileName;
        if (_allClips.TryGetValue(clipName, out clip))
        {
            return clip;
        }
        else
        {
            int bundleIndex;
            string bundleName = m_soundBundleInfo.GetBundleName(clipName, out bundleIndex);
            if (bundleIndex < 0)
            {
                CommonFunction.DebugError(string.Format("音效不存在： {0}", iSoundData.FileName));
                return null;
            }

            // A sound already waiting in its bundle's list is not added twice.
            if (!string.IsNullOrEmpty(bundleName) && !_requestSoundLists[bundleIndex].Contains(iSoundData))
            {
                _requestSoundLists[bundleIndex].Add(iSoundData);
                // Only the first request for a bundle starts a load. For example, if CLICK and
                // BACK share a bundle, CLICK makes the count 1 and starts the read, while BACK
                // makes it 2 and waits for the same completion.
                if (_requestSoundLists[bundleIndex].Count <= 1)
                {
                    // In the editor, RequestToRead loads loose files; otherwise ResourceStation
                    // loads the bundle and hands bundleIndex back as Callback's tag.
                    if (GlobalDefine.LOAD_EDITOR_ASSET)
                    {
                        StartCoroutine(RequestToRead(bundleIndex));
                    }
                    else
                    {
                        ResourceStation.Instance.RequestToRead(ResourceType.Sound, "Sound/" + bundleName + ".unity3d", this, bundleIndex);
                    }
                }
            }
        }

        // While a load is pending the result is null, so callers either poll, as WaitForLoadSound
        // does, or rely on type-0 clips starting on their own when they arrive.
        return null;
    }

    private R_Sound GetSoundData(int idx)
    {
        if (_SoundDatas == null)
        {
            // The sound table is fetched on first lookup and cached for later calls.
            TableData.GetTable<R_Sound>(out _SoundDatas);
        }
        if (_SoundDatas == null)
        {
            return default(R_Sound);
        }

        // check data contain key
        return _SoundDatas.ContainsKey(idx) ? _SoundDatas[idx] : default(R_Sound);
    }

    private IEnumerator RequestToRead(int bundleIndex)
    {
        // Waits one frame, so the editor path also returns null from GetClip first and drains the
        // list afterwards.
        yield return 1;
        RETURN_TAG_GAME_SOUND(bundleIndex);
    }

    private void RETURN_TAG_GAME_SOUND(int soundBundleID)
    {
        int count = 0;        
        AudioClip clip = null;
        string fileName = null;
        List<R_Sound> soundDataList = _requestSoundLists[soundBundleID];
        while ((count = soundDataList.Count) > 0)
        {
            R_Sound soundData = soundDataList[count - 1];
            fileName = soundData.FileName;
            string bundleName = m_soundBundleInfo.GetBundleName(fileName);
            if (!_allClips.TryGetValue(fileName, out clip))
            {
                // Builds the loose-file path from the bundle and file names; for example, bundle
                // "SE" and file "C01" give "Assets/_ART/Sound/SE/C01.mp3".
                string path = "Assets/_ART/Sound/" + bundleName + "/" + fileName + ".mp3";
                clip = Resources.LoadAssetAtPath(path, typeof(AudioClip)) as AudioClip;

                _allClips.Add(fileName, clip);
            }
            //需要先行載入的BGM
            if (soundData.Type == 0 && soundData.FileName != "M006")
            {
                CoroutinePool.Instance.StartCoroutineEx<AudioClip>(WaitChangeScene, clip);
            }
            soundDataList.RemoveAt(count - 1);
        }
    }

    /// <summary>
    /// 清除遊戲所有記憶的聲音資料
    /// </summary>
    public void ClearAllClips(bool needSendEvent)
    {
        if (_allClips != null)
        {
            // Outside the editor, cached clips are destroyed. In the editor the cache is only
            // emptied, because destroying assets with true there would delete the project's asset
            // files.
            if (!Application.isEditor)
            {
                foreach (AudioClip clip in _allClips.Values)
                {
                    if (clip != null && !_dontClearClips.Contains(clip))
                    {
                        DestroyImmediate(clip, true);
                    }
                }
            }
            _allClips.Clear();
            foreach (AudioClip dontClearClip in _dontClearClips)
            {
                if (dontClearClip != null && !_allClips.ContainsKey(dontClearClip.name))
                {
                    _allClips.Add(dontClearClip.name, dontClearClip);
                }
            }

            if (needSendEvent)
            {
                // 事件：音效被清除
                UnitySingletonPersistent<GameEventManager>.Instance.QueueEvent(AudioClipClearEvent.Instance);
            }
        }
        // Pending requests are dropped as well, which ends any WaitForLoadSound loop that is
        // polling them.
        foreach (List<R_Sound> list in _requestSoundLists)
        {
            list.Clear();
        }
    }

    #region 須播放聲音控制

    /// <summary>
    /// 依指定的eUISoundItem 播放背景聲
    /// </summary>
    /// <param name="sound">{eSoundItem}</param>
    public void PlayBGM(eSoundItem sound)
    {
        // With no player control or with music switched off, nothing plays and m_BGMSound keeps
        // its previous value.
        if (PlayerControl.CurrentControl == null || !PlayerControl.CurrentControl.m_OptionSetting.m_BGMSwitch)
        {
            return;
        }

        m_BGMSound = sound;
        R_Sound soundData = GetSoundData((ushort)sound);
        // Only type-0 entries count as music. If the clip is still loading, the method returns
        // here, and the drain starts the clip once it arrives.
        if (soundData.Type == 0)
        {
            AudioClip clip = GetClip(soundData);
            if (clip == null)
            {
                // missing clip.
                return;
            }

            //播放背景聲
            if (m_BGMAudio.clip != null && m_BGMAudio.clip.name == clip.name)
            {
                return;
            }
            // Reached only when the clip differs by name from the one already set, so the same
            // track is not restarted.
            CoroutinePool.Instance.StartCoroutineEx<AudioClip>(WaitChangeScene, clip);
        }
    }

    /// <summary>
    /// 依指定的eUISoundItem 播放音效
    /// </summary>
    public void PlayAudio(eSoundItem sound)
    {
        if (PlayerControl.CurrentControl == null || !PlayerControl.CurrentControl.m_OptionSetting.m_SESwitch)
        {
            return;
        }
        R_Sound soundData = GetSoundData((ushort)sound);
        // A nonzero Type marks a sound effect, which is played only after its clip has loaded.
        if (soundData.Type != 0)
        {
            CoroutinePool.Instance.StartCoroutineEx<R_Sound>(WaitForLoadSound, soundData);
        }
    }

    public void SwitchMusic(bool iActive)
    {
        // Stores the player's option and the mute state together; this needs
        // PlayerControl.CurrentControl to be set.
        PlayerControl.CurrentControl.m_OptionSetting.m_BGMSwitch = iActive;
        m_BGMAudio.mute = !iActive;
        if (iActive && m_BGMAudio.clip != null && !m_BGMAudio.isPlaying)
        {
            m_BGMAudio.Play();
        }
    }

    public void SwitchSoundEffect(bool iActive)
    {
        PlayerControl.CurrentControl.m_OptionSetting.m_SESwitch = iActive;
        m_audio.mute = !iActive;
    }

    /// <summary>
    /// @accoding change the bgm music by scene ready.
    /// </summary>
    private IEnumerator WaitChangeScene(AudioClip ac)
    {
        if (ac == null)
        {
            yield break;
        }

        m_BGMAudio.clip = ac;
        m_BGMAudio.loop = true;
        // The volume follows the last PlayBGM sound, so music started by a drain uses whatever
        // m_BGMSound holds at that moment.
        m_BGMAudio.volume = (m_BGMSound == eSoundItem.BGM_LOBBY) ? LOBBY_VOLUME : BATTLE_VOLUME;

        // With music switched off the clip is still assigned but paused, so SwitchMusic(true) can
        // play it later.
        if (PlayerControl.CurrentControl.m_OptionSetting.m_BGMSwitch)
        {
            m_BGMAudio.Play();
        }
        else
        {
            m_BGMAudio.Pause();
        }
    }

    public void StopBGM()
    {
        if (m_BGMAudio != false)
        {
            m_BGMAudio.Stop();
        }
    }

    /// <summary>
    /// 直到要轉換的場景音效下載完成才撥放音效
    /// </summary>
    private IEnumerator WaitForLoadSound(R_Sound iSoundData)
    {
        if (string.IsNullOrEmpty(iSoundData.FileName))
        {
            yield break;
        }

        // Polls every 0.05 s until the clip is cached or its request ends. The first GetClip call queues the load.
        AudioClip ac = GetClip(iSoundData);
        int bundleIndex;
        m_soundBundleInfo.GetBundleName(iSoundData.FileName, out bundleIndex);
        // Ends when the clip appears in the cache or the sound leaves its request list. A clip
        // cached as null leaves ac null, and the Contains check then stops the loop.
        while (ac == null)
        {
            if (bundleIndex < 0 || !_requestSoundLists[bundleIndex].Contains(iSoundData))
            {
                yield break;
            }
            yield return new WaitForSeconds(0.05f);
            _allClips.TryGetValue(iSoundData.FileName, out ac);
        }

        if (PlayerControl.CurrentControl.m_OptionSetting.m_SESwitch)
        {
            // Passes a volume of 2.0 to NGUITools.PlaySound.
            NGUITools.PlaySound(ac, 2.0f);
        }
    }
    #endregion
}
