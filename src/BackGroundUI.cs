/*
 * Shows the background sprite, scaled to the screen in Create, and redraws it whenever the shared
 * BackGround object notifies it. Once the sprite has an atlas, it hides the startup title and
 * destroys the launch background.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 背景
/// </summary>
public class BackGroundUI : UIController, IUIPrefab, IBackGroundListener
{
    private UISprite _spriteBackground;
    
	protected GameObject G01 = null;                    // 直放

    protected GameObject S00 = null;                    // 貼圖

	#region IUIPrefab 實作

	/// <summary>
	/// 接上從 unity 上連接好的 GameObject 陣列
	/// </summary>
	void IUIPrefab.Attach(GameObject[] go)
	{
        this.G01 = go[1];
        this.S00 = go[2];
	}

	#endregion IUIPrefab 實作

	#region IBackGroundListener 實作

    void IBackGroundListener.PicID()
    {
        // Relies on the sprite fetched in Create, so a notification arriving before Create would
        // reach a null sprite. The picture name always comes from the shared BackGround object,
        // not from an argument.
        string picName = CommonObject<BackGround>.Object.PicName;
        ImageManager imageManager = CommonObject<ImageManager>.Object;

        imageManager.GetPic(_spriteBackground, null);
        imageManager.GetPic(_spriteBackground, picName);
    }

	#endregion IBackGroundListener 實作

	#region Monobehavior 生命週期

    protected override void Create()
    {
        this._spriteBackground = this.S00.GetComponent<UISprite>();

        #region 裝置尺寸縮放
        // Each side is multiplied by the scale and rounded up. For example, width 101 at scale 1.5
        // gives 151.5, which is set as 152.
        float scale = App.FitScrrenScale;
        _spriteBackground.SetDimensions(
            Mathf.CeilToInt(_spriteBackground.width * scale),
            Mathf.CeilToInt(_spriteBackground.height * scale)
        );
        #endregion

        // Registers this UI as the shared BackGround's listener. OnDestroy clears it again so the
        // shared object stops calling a destroyed UI.
        CommonObject<BackGround>.Object.Listener = this;

        // 限定背景UI必須再遊戲開始標題被清除之後才開啟
        StartCoroutine(WaitHideStartupUI());
    }

	protected override void OnDestroy()
	{
		CommonObject<BackGround>.Object.Listener = null;
		base.OnDestroy();
	}

	/// <summary>
	/// 限定背景UI必須再遊戲開始標題被清除之後才作其它動作
	/// </summary>
	IEnumerator WaitHideStartupUI()
	{
		// 等待圖片真的有顯示後
		while(!_spriteBackground.atlas)
		{
			// Yielding 0 resumes on the next frame, so the atlas is rechecked once per frame until
			// it is assigned.
			yield return 0;
		}

        // 清除遊戲標題
        UIStation.Class<StartupUI>().Hide();

        // 清除標題條相關
        if (GameLaunchTask.Instance.StartBackGround != null)
        {
            GameLaunchTask.Instance.StartBackGround.SetActive(false);
            UnityEngine.Object.DestroyImmediate(GameLaunchTask.Instance.StartBackGround, true);
        }
    }

	#endregion Monobehavior 生命週期
}
