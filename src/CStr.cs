/// <summary>
/// Texts shown to the player, kept in one place.
/// </summary>
public static class CStr
{
    public const string DefineBtn = "確定";

    #region 登入
    /// <summary> Indexed by the 1-1 login result code (Result); 0 is success. </summary>
    public static readonly string[] LoginResult = new string[] {
        "登入成功",
        "密碼錯誤",
        "目前無法登入",
        "登入中，請稍待",
        "目前密室內過於擁擠，請稍候再嘗試進入",
        "重覆登入",
        "帳號錯誤",
        "閒置過久，請重新登入",
        "請更新App",
        "您尚未登錄個人資訊。目前非個人資訊開放登錄時間，請於開放時間內進行登錄",
        "帳號不允許有特殊符號",
    };

    public static readonly string[] STR_AC_PW_ERROR = new string[] {
        "帳號長度至少需要4個字元",
        "密碼長度至少需要4個字元",
    };

    /// <summary>
    /// Indexed by the 2-1 disconnect reason (NETWORK_DISCONNECT); 0 has no text.
    /// </summary>
    public static readonly string[] NETWORK_BROKENMSG_001 = new string[] {
        "",
        "您已離開遊戲",
        "您的帳號已在其他裝置登入，連線已中斷",
        "您的帳號已被鎖定，請洽客服人員",
        "目前伺服器人數已滿，請稍候再試",
        "遊戲已關閉",
        "此裝置建立的角色數量已達上限",
        "您目前不具備測試資格，無法進入遊戲",
        "連線已中斷，請重新選擇伺服器",
    };
    #endregion

    #region 創建角色
    /// <summary> Indexed by the 1-3 create result code; 0 is success. </summary>
    public static readonly string[] CreateRoleResults = new string[] {
        "角色建立成功",
        "此名稱已被使用",
        "名稱含有不適當的文字",
        "名稱長度不符合規定",
        "性別資料錯誤",
        "年齡資料錯誤",
        "電話號碼格式錯誤",
        "居住地區資料錯誤",
        "此帳號已建立角色",
        "目前無法建立角色，請稍候再試",
        "名稱不可含有特殊符號",
    };

    /// <summary> Indexed by the 1-7 name check result code; 0 means the name is free. </summary>
    public static readonly string[] CreatCharacter013 = new string[] {
        "此名稱可以使用",
        "此名稱已被使用",
        "名稱含有不適當的文字",
        "名稱太短",
        "名稱太長",
        "名稱不可空白",
        "名稱不可含有特殊符號",
    };

    /// <summary> Indexed by CreateUI.CheckInput: 1 incomplete data, 2 name too short, 3 too long. </summary>
    public static readonly string[] NameCheckingStr = new string[] {
        "",
        "請完整填寫個人資料",
        "名稱至少需要2個字",
        "名稱最多只能8個字",
    };
    #endregion

    #region 郵件、技能、鑽石
    /// <summary> Mail reward names, indexed by MailRewardType; {0} is the amount or card name. </summary>
    public static readonly string[] HDSTR_0010 = new string[] {
        "無獎勵",
        "鑽石 x{0}",
        "金幣 x{0}",
        "經驗值 x{0}",
        "體力 x{0}",
        "簽到球 x{0}",
        "美女卡「{0}」",
        "高階探索 x{0}",
        "一般探索 x{0}",
    };

    public const string HDSTR_0013 = "鑽石不足";

    /// <summary> Indexed by UI_022.State; {0} is the required player level. </summary>
    public static readonly string[] SkillItemTips = new string[] {
        "玩家等級達到{0}級後開放此技能",
        "玩家等級達到{0}級後才能升級此技能",
        "此技能已達最高等級",
    };
    #endregion

    #region 任務
    public const string NotWork = "任務尚未開放";
    public const string NotWorkMessage = "任務資料讀取中，請稍候再試";

    /// <summary> Indexed by TableWorkAd.WorkKind (1 watch an ad, 2 download); 3 claims diamonds. </summary>
    public static readonly string[] AdmobBtnName = new string[] {
        "",
        "觀看廣告",
        "下載App",
        "領取鑽石",
    };

    /// <summary> Button background: 0 normal, 1 when diamonds can be claimed. </summary>
    public static readonly string[] AdmobBtnSpriteName = new string[] {
        "BTN01_N",
        "BTN01_U",
    };

    /// <summary> 0 coin reward, 1 diamond reward ({0} amount), 2 failure, 3 completion header. </summary>
    public static readonly string[] WorkRewardMessage = new string[] {
        "金幣 x{0}　",
        "鑽石 x{0}",
        "任務未完成，請稍候再試",
        "恭喜完成任務，獲得：",
    };
    #endregion

    #region 好友挑戰
    public const string ChanllengeFBTitle = "好友挑戰";
    public const string ChanllengeFBInvitation = "已向{0}發出挑戰邀請，等待對方回應…";
    public const string ChanllengeFBNotResponses = "{0}沒有回應你的挑戰邀請";
    public const string ChanllengeFBRefusal = "{0}拒絕了你的挑戰邀請";
    public const string ChanllengeFB_NotEnterClassromm = "對方目前不在教室內，無法進行挑戰";
    public const string ChanllengeFBInvite = "{0}向你發出挑戰！是否接受？（{1}秒內回應）";
    public const string ChanllengeFBDefineBtnName = "確定";
    public const string ChanllengeFBAcceptedBtnName = "接受";

    public const string Diamond_inadequate1 = "免費挑戰次數已用完";
    public const string Diamond_inadequate2 = "是否使用1顆鑽石進行挑戰？";
    public const string Diamond_inadequate3 = "鑽石不足";
    public const string Diamond_inadequateBtnName = "使用鑽石";
    #endregion
}
