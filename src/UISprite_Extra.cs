using UnityEngine;

/// <summary>
/// Loads a picture by name into a sprite or texture through ImageManager.
/// </summary>
public static class UISprite_Extra
{
    public static void LoadSprite(this UISprite sprite, string picName)
    {
        CommonObject<ImageManager>.Object.GetPic(sprite, picName);
    }

    /// <summary>
    /// ImageManager serves pictures only as sprite atlases, so a texture gets no image; the
    /// request is logged.
    /// </summary>
    public static void LoadSprite(this UITexture texture, string picName)
    {
        if (!texture)
        {
            return;
        }
        CommonFunction.DebugMsg(string.Format("UITexture {0} 圖片：{1}", texture.name, picName));
    }
}
