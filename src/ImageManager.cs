/*
 * Loads named images on demand into one ImageAtlas each so NGUI sprites can show them, and
 * downloads Facebook profile pictures the same way. Init reads two LZMA-packed manifests. The
 * image list makes an ImageData per name under its bundle, and the image data fills in each
 * entry's byte range inside the bundle's .bin file and its size. GetPic and GetFBPic bind a sprite
 * and queue the image; Update drains the queues, and each texture is applied through its atlas
 * material. Each ImageData records the sprites using it in SpriteRefs, which UnloadUnusedAssets
 * uses to destroy atlases that nothing shows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Text;


public class ImageManager : MonoBehaviour
{
    private const ushort FB_PICTURE_WIDTH = 105;
    private const ushort FB_PICTURE_HEIGHT = 105;
    private const string FB_PICTURE_URL = "https://graph.facebook.com/{0}/picture?width={1}&height={2}";

    /// <summary>
    /// These are the editor defaults; Init replaces them with paths relative to the persistent data
    /// folder when editor assets are off.
    /// </summary>
    public string ImageListPath = "Assets/_ART/Manifest/ImageList.txt";
    public string ImageDataPath = "Assets/_ART/Manifest/ImageData.txt";
    public string ImageDirectory = "Assets/_ART/UI/Sprites/";

    public class ImageData
    {
        public string BundleName;
        public string ImageName;
        public int ImageOffset;
        public int ImageLength;
        public int ImageWidth;
        public int ImageHeight;
        public string ImageExt;
        public List<UISpriteData> SpriteList;
        public ImageAtlas Atlas;
        public List<UISprite> SpriteRefs;
    }

    private Dictionary<string, ImageData> _dictImage = new Dictionary<string, ImageData>();

    /// <summary>
    /// Images queued by GetPic; all of them are loaded in the next Update.
    /// </summary>
    private List<ImageData> _volumeRequestImages = new List<ImageData>();
    /// <summary>
    /// Images queued by PreparatoryPics; one is loaded per Update, and _OnSingleRequestsDone runs
    /// once the list empties.
    /// </summary>
    private List<ImageData> _singleRequestImages = new List<ImageData>();
    private Action _OnSingleRequestsDone = null;

    private DateTime _volumeRequestTime;
    private DateTime _singleRequestTime;


    public void Init()
    {
        if (!GlobalDefine.LOAD_EDITOR_ASSET)
        {
            ImageListPath = "Manifest/ImageList.bin";
            ImageDataPath = "Manifest/ImageData.bin";
            ImageDirectory = "Image/";
        }

        // Cleared first so that calling Init again doesn't report every name as a duplicate.
        _dictImage.Clear();

        ReadImageList();
        ReadImageData();
    }

    private void ReadImageList()
    {
		byte[] bytes = null;

		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
		}
		else
		{
            string persistentDirectory = Application.persistentDataPath;
            string path = Path.Combine(persistentDirectory, ImageListPath);

			// A read error is swallowed here, leaving bytes null for the decode check below.
			try
			{
				bytes = CFile.ReadAllBytes(path);
			}
			catch { }

			if (CompressProcess.DecodeLzma(ref bytes) == false)
			{
				Debug.LogError("圖片資料載入失敗(#1)：" + path);
				return;
			}
		}

        List<string> lines = new List<string>();
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            // Reads as UTF-8 by default; a byte order mark switches the encoding when present.
            using (StreamReader reader = new StreamReader(ms, Encoding.UTF8, true))
            {
                while (!reader.EndOfStream)
                {
                    lines.Add(reader.ReadLine());
                }
                reader.Close();
                ms.Close();
            }
        }

        string imageExt = null;
        for (int i = 0; i < lines.Count; i++)
        {
            // Each line is a bundle name followed by its image names, e.g.
            // "common|btn_ok|btn_close" yields two entries in bundle "common".
            string[] names = lines[i].Split('|');

            for (int k = 1; k < names.Length; k++)
            {
                // Editor entries carry a file extension, which is kept for the file path and
                // removed from the lookup name; otherwise imageExt stays null.
                if (GlobalDefine.LOAD_EDITOR_ASSET)
                {
                    imageExt = Path.GetExtension(names[k]);
                    names[k] = Path.GetFileNameWithoutExtension(names[k]);
                }

                UISpriteData spriteData = new UISpriteData();
                spriteData.name = names[k];

                ImageData imageData = new ImageData();
                imageData.BundleName = names[0];
                imageData.ImageName = names[k];
                imageData.ImageExt = imageExt;
                imageData.SpriteList = new List<UISpriteData>(1);
                imageData.SpriteList.Add(spriteData);
                imageData.SpriteRefs = new List<UISprite>();

                // Names are unique across all bundles; a later duplicate is logged and the first
                // entry is kept.
                if (!_dictImage.ContainsKey(names[k]))
                {
                    _dictImage.Add(names[k], imageData);
                }
                else
                {
                    Debug.LogError("命名重複：" + names[k]);
                }
            }
        }
    }

    private void ReadImageData()
    {
        List<string> lines = new List<string>();

		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			return;
		}

        string persistentDirectory = Application.persistentDataPath;
        string path = Path.Combine(persistentDirectory, ImageDataPath);

        byte[] bytes = null;
        try
        {
            bytes = CFile.ReadAllBytes(path);
        }
		catch { }

        if (CompressProcess.DecodeLzma(ref bytes) == false)
        {
            Debug.LogError("圖片資料載入失敗(#2)：" + path);
            return;
        }

        MemoryStream ms = new MemoryStream(bytes);
        StreamReader reader = new StreamReader(ms, Encoding.UTF8, true);
        while (!reader.EndOfStream)
        {
            lines.Add(reader.ReadLine());
        }
        reader.Close();
        ms.Close();

        // Each line is name,offset,length,width,height. For example, "btn_ok,1024,2048,64,32"
        // means 2048 bytes starting at byte 1024 of the bundle file, shown as a 64x32 sprite at
        // 0,0. A line with fewer than five fields, or a field that isn't a number, throws out of
        // this method.
        char[] separator = new char[] { ',' };
        for (int i = 0; i < lines.Count; i++)
        {
            string[] tokens = lines[i].Split(separator);
            string imageName = tokens[0];
            int offset = Convert.ToInt32(tokens[1]);
            int length = Convert.ToInt32(tokens[2]);
            int x = 0;
            int y = 0;
            int width = Convert.ToInt32(tokens[3]);
            int height = Convert.ToInt32(tokens[4]);

            ImageData imageData;
            // Names absent from the image list are ignored.
            if (_dictImage.TryGetValue(imageName, out imageData))
            {
                UISpriteData data = imageData.SpriteList[0];
                data.name = imageName;
                data.SetRect(x, y, width, height);

                imageData.ImageOffset = offset;
                imageData.ImageLength = length;
                imageData.ImageWidth = width;
                imageData.ImageHeight = height;
            }
        }
    }

    private void SetTexture(Texture2D texture, ImageData imageData)
    {
        if (texture == null)
        {
            return;
        }

        if (imageData == null)
        {
            return;
        }

        if (imageData.SpriteRefs == null)
        {
            return;
        }

        if (imageData.Atlas == null)
        {
            return;
        }

		// The data manifest isn't read in editor mode, so the sprite rect is taken from the
		// decoded texture instead.
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			imageData.SpriteList[0].SetRect(0, 0, texture.width, texture.height);
		}

        imageData.Atlas.spriteMaterial.mainTexture = texture;

        // The Unity bool test skips sprites that have been destroyed; the rest are marked changed
        // so they redraw with the new texture.
        for (int i = 0; i < imageData.SpriteRefs.Count; i++)
        {
            if (imageData.SpriteRefs[i])
            {
                imageData.SpriteRefs[i].MarkAsChanged();
            }
        }
    }

    public void GetPic(UISprite aSprite, string aSpriteName)
    {
        if (!aSprite)
        {
            return;
        }

        ImageData imageData;

        // Drops the sprite from the references of the image it showed before, so each sprite
        // counts only under its current name.
        string preSpriteName = aSprite.spriteName;
        if (!string.IsNullOrEmpty(preSpriteName))
        {
            if (_dictImage.TryGetValue(preSpriteName, out imageData))
            {
                imageData.SpriteRefs.Remove(aSprite);
            }
        }

        if (string.IsNullOrEmpty(aSpriteName))
        {
            aSprite.atlas = null;
            aSprite.spriteName = string.Empty;
            return;
        }

        // An unknown name is still stored on the sprite, but with no atlas, so the sprite shows
        // nothing.
        if (!_dictImage.TryGetValue(aSpriteName, out imageData))
        {
            Debug.LogError(string.Format("圖名不存在：{0}", aSpriteName));
            aSprite.atlas = null;
            aSprite.spriteName = aSpriteName;
            return;
        }

        // An existing atlas is reused and no new load is queued.
        if (imageData.Atlas)
        {
            aSprite.atlas = imageData.Atlas;
            aSprite.spriteName = aSpriteName;

            if (!imageData.SpriteRefs.Contains(aSprite))
            {
                imageData.SpriteRefs.Add(aSprite);
            }
        }
        else
        {
            // On first use, builds an empty atlas under this object and queues the image; the next
            // Update fills in the texture.
            imageData.Atlas = NGUITools.AddChild<ImageAtlas>(this.gameObject);
            imageData.Atlas.name = imageData.ImageName;
            imageData.Atlas.Init(null, imageData.SpriteList);
            imageData.SpriteRefs.Add(aSprite);

            aSprite.atlas = imageData.Atlas;
            aSprite.spriteName = aSpriteName;

            _volumeRequestImages.Add(imageData);
        }
    }

    /// <summary>
    /// Queues known, non-empty names for one-per-frame loading. With nothing queued the callback
    /// runs at once. Otherwise it is stored and runs after the last queued image, replacing any
    /// callback stored by an earlier call.
    /// </summary>
    public void PreparatoryPics(List<string> picNameList, System.Action callback)
    {
        if (picNameList != null)
        {
            for (int i = 0; i < picNameList.Count; i++)
            {
                if (string.IsNullOrEmpty(picNameList[i]))
                {
                    continue;
                }

                ImageData imageData;
                if (_dictImage.TryGetValue(picNameList[i], out imageData))
                {
                    _singleRequestImages.Add(imageData);
                }
            }
        }

        if (_singleRequestImages.Count <= 0)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            _OnSingleRequestsDone = callback;
        }
    }

    private void Update()
    {
        if (_volumeRequestImages.Count > 0)
        {
            RequestVolumeImage();
        }

        if (_singleRequestImages.Count > 0)
        {
            RequestSingleImage();
        }

        if (_facebookRequestImages.Count > 0)
        {
            RequestFacebookImage();
        }
    }

    private void RequestVolumeImage()
    {
        // Each load runs in its own try, so one failure is logged without stopping the rest; the
        // list is cleared after the loop.
        int count = _volumeRequestImages.Count;

        for (int i = 0; i < count; i++)
        {
            try
            {
                RequestImage(_volumeRequestImages[i]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        _volumeRequestImages.Clear();
    }

    private void RequestSingleImage()
    {
        if (_singleRequestImages.Count > 0)
        {
            try
            {
                RequestImage(_singleRequestImages[0]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            // The head is removed even when loading it threw, so a bad image can't stall the
            // queue.
            _singleRequestImages.RemoveAt(0);
        }

        if (_singleRequestImages.Count <= 0 && _OnSingleRequestsDone != null)
        {
            // The callback is cleared before it runs, so a callback that calls PreparatoryPics
            // again can store a new one.
            Action onDone = _OnSingleRequestsDone;
            _OnSingleRequestsDone = null;
            onDone();
        }
    }

    private void RequestImage(ImageData imageData)
    {
        // An atlas that already has a texture needs no reload.
        if (imageData.Atlas && imageData.Atlas.texture)
        {
            return;
        }

        CommonFunction.DebugMsg(string.Format("圖片載入要求：{0}/{1}", imageData.BundleName, imageData.ImageName));

        String directory = Application.persistentDataPath + "/";

		string path;
		byte[] bytes;
		if (GlobalDefine.LOAD_EDITOR_ASSET)
		{
			// Editor mode reads the whole file at ImageDirectory/bundle/name plus its extension.
			path = string.Format("{0}{1}/{2}{3}", ImageDirectory, imageData.BundleName, imageData.ImageName, imageData.ImageExt);
			bytes = File.ReadAllBytes(path);
		}
		else
		{
            // Otherwise reads ImageLength bytes starting at ImageOffset from the bundle's .bin
            // file under the persistent data Image folder; a short read discards the buffer.
            path = string.Format("{0}{1}{2}", directory + "Image/", imageData.BundleName, ".bin");
	        bytes = new byte[imageData.ImageLength];
	        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
	        {
	            fs.Seek(imageData.ImageOffset, SeekOrigin.Begin);
	            if (fs.Read(bytes, 0, bytes.Length) != bytes.Length)
	            {
	                bytes = null;
	                Debug.LogError(string.Format("圖片讀取資料長度錯誤：{0}/{1}", imageData.BundleName, imageData.ImageName));
	            }
	            fs.Close();
	        }
		}

        // LoadImage decodes PNG or JPG data and resizes this empty texture to the image's size.
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);

        if (bytes == null || !texture.LoadImage(bytes))
        {
            Debug.LogError(string.Format("圖片載入資料失敗：{0}/{1}", imageData.BundleName, imageData.ImageName));
        }
        else
        {
            SetTexture(texture, imageData);

            CommonFunction.DebugMsg(string.Format("圖片載入完成：{0}/{1}", imageData.BundleName, imageData.ImageName));
        }
    }

    public void UnloadUnusedAssets()
    {
        foreach (var it in _dictImage.Values)
        {
            var rs = it.SpriteRefs;

            // Walks backward so RemoveAt doesn't skip entries, dropping sprites that Unity reports
            // as destroyed.
            for (int k = rs.Count - 1; k >= 0; k--)
            {
                if (!rs[k])
                {
                    rs.RemoveAt(k);
                }
            }

            // With no sprite left, the texture (outside editor mode), the material and the atlas
            // object are destroyed. Atlas keeps pointing at the destroyed object, which Unity's
            // bool test treats as false, so a later GetPic builds a new atlas.
            if (rs.Count <= 0)
            {
                var atlas = it.Atlas;
                if (atlas)
                {
					if (!GlobalDefine.LOAD_EDITOR_ASSET)
					{
						DestroyImmediate(atlas.texture, true);
					}
                    DestroyImmediate(atlas.spriteMaterial, true);
                    DestroyImmediate(atlas.gameObject, true);
                }
            }
        }
    }


    #region Entry

    /// <summary>
    /// Facebook pictures keyed by user ID, kept apart from the manifest images and not released by
    /// UnloadUnusedAssets.
    /// </summary>
    private Dictionary<string, ImageData> _dictFBImage = new Dictionary<string, ImageData>();

    private List<ImageData> _facebookRequestImages = new List<ImageData>();


    private GameObject _GoFBPic;
    private IEnumerator _coDownloadFacebookPicture;
    /// <summary>
    /// The single download in flight; only one Facebook picture is fetched at a time.
    /// </summary>
    private WWW _facebookLoader;


    public void GetFBPic(UISprite aSprite, string fbUserID)
    {
        GetFBPic(aSprite, fbUserID, FB_PICTURE_WIDTH, FB_PICTURE_HEIGHT);
    }

    /// <summary>
    /// Works like GetPic but is keyed by Facebook user ID, which also becomes the sprite name. A
    /// new ID is added to the dictionary at once, so later calls for it share the same atlas while
    /// the download is still pending.
    /// </summary>
    public void GetFBPic(UISprite aSprite, string fbUserID, int width, int height)
    {
        if (!aSprite)
        {
            return;
        }

        ImageData imageData;

        string preSpriteName = aSprite.spriteName;
        if (!string.IsNullOrEmpty(preSpriteName))
        {
            if (_dictFBImage.TryGetValue(preSpriteName, out imageData))
            {
                imageData.SpriteRefs.Remove(aSprite);
            }
        }

        if (string.IsNullOrEmpty(fbUserID))
        {
            aSprite.atlas = null;
            aSprite.spriteName = string.Empty;
            return;
        }

        if (_dictFBImage.TryGetValue(fbUserID, out imageData))
        {
            aSprite.atlas = imageData.Atlas;
            aSprite.spriteName = fbUserID;

            if (!imageData.SpriteRefs.Contains(aSprite))
            {
                imageData.SpriteRefs.Add(aSprite);
            }
        }
        else
        {
            // All Facebook atlases sit under one child object, created on first use.
            if (!_GoFBPic)
            {
                _GoFBPic = new GameObject("--FB Head Pic--");
                _GoFBPic.transform.parent = this.transform;
                _GoFBPic.transform.localPosition = Vector3.zero;
                _GoFBPic.transform.localEulerAngles = Vector3.zero;
                _GoFBPic.transform.localScale = Vector3.one;
            }

            UISpriteData spriteData = new UISpriteData();
            imageData = new ImageData();
            imageData.ImageName = fbUserID;
            imageData.ImageWidth = width;
            imageData.ImageHeight = height;
            imageData.SpriteList = new List<UISpriteData>(1);
            imageData.SpriteRefs = new List<UISprite>();
            imageData.SpriteList.Add(spriteData);
            spriteData.name = imageData.ImageName;
            _dictFBImage.Add(fbUserID, imageData);

            imageData.Atlas = NGUITools.AddChild<ImageAtlas>(_GoFBPic);
            imageData.Atlas.name = string.Format("FB${0}", imageData.ImageName);
            imageData.Atlas.Init(null, imageData.SpriteList);
            imageData.SpriteRefs.Add(aSprite);

            aSprite.atlas = imageData.Atlas;
            aSprite.spriteName = fbUserID;

            _facebookRequestImages.Add(imageData);
        }
    }

    private void RequestFacebookImage()
    {
        if (_facebookRequestImages.Count <= 0)
        {
            return;
        }

        RequestFacebookImage(_facebookRequestImages[0]);
    }

    /// <summary>
    /// Called on each Update for the head of the queue: starts the download once, then returns
    /// until it is done. Entries that are null or already have a texture are dropped without
    /// downloading.
    /// </summary>
    private void RequestFacebookImage(ImageData imageData)
    {
        if (imageData == null)
        {
            _facebookRequestImages.RemoveAt(0);
            return;
        }

        if (imageData.Atlas && imageData.Atlas.texture)
        {
            _facebookRequestImages.RemoveAt(0);
            return;
        }

        if (_facebookLoader == null)
        {
            string fbid = imageData.ImageName;
            int width = imageData.ImageWidth;
            int height = imageData.ImageHeight;
            // Fills the picture URL template with the user ID, width and height, e.g. 105 and 105
            // from the default overload.
            string url = string.Format(FB_PICTURE_URL, fbid, width, height);
            _facebookLoader = new WWW(url);
        }

        if (!_facebookLoader.isDone)
        {
            return;
        }

        if (_facebookLoader.error != null)
        {
            Debug.LogError(string.Format("FB圖片抓取失敗：{0}\n{1}", _facebookRequestImages[0], _facebookLoader.error));
        }
        else
        {
            SetFBTexture(_facebookLoader.texture, imageData);
        }

        // The loader is disposed and cleared whether the download failed or succeeded, so the next
        // Update starts the next entry.
        _facebookLoader.Dispose();
        _facebookLoader = null;
        _facebookRequestImages.RemoveAt(0);
    }

    private void SetFBTexture(Texture2D texture, ImageData imageData)
    {
        if (texture == null)
        {
            return;
        }

        if (imageData == null)
        {
            return;
        }

        if (imageData.SpriteRefs == null)
        {
            return;
        }

        if (imageData.Atlas == null)
        {
            return;
        }

        // The rect comes from the downloaded texture, whose size may differ from the requested
        // size.
        imageData.SpriteList[0].SetRect(0, 0, texture.width, texture.height);
        imageData.Atlas.spriteMaterial.mainTexture = texture;

        for (int i = 0; i < imageData.SpriteRefs.Count; i++)
        {
            if (imageData.SpriteRefs[i])
            {
                imageData.SpriteRefs[i].MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// Builds a standalone atlas named "FB-&lt;id&gt;" with the given texture, or with a zero rect
    /// when the texture is null. It is in neither dictionary, so the caller owns it and
    /// UnloadUnusedAssets never destroys it.
    /// </summary>
    public ImageAtlas CreateFacebookImageAtlas(string fbid, Texture2D texture)
    {
        string spriteName = string.Format("FB-{0}", fbid);

        List<UISpriteData> spriteList = new List<UISpriteData>(1);
        UISpriteData spriteData = new UISpriteData();
        spriteData.name = spriteName;
        if (texture == null)
        {
            spriteData.SetRect(0, 0, 0, 0);
        }
        else
        {
            spriteData.SetRect(0, 0, texture.width, texture.height);
        }
        spriteList.Add(spriteData);

        ImageAtlas atlas = NGUITools.AddChild<ImageAtlas>(this.gameObject);
        atlas.name = spriteName;
        atlas.Init(texture, spriteList);

        return atlas;
    }

    #endregion
}
