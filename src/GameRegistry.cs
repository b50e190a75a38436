using System;
using UnityEngine;

/// <summary> 註冊表 </summary>
public static class GameRegistry {
    /// <summary> 介面類別順序 </summary>
    public static Type[] UI = new Type[]
	{
		null,
		typeof(LoginUI),				//  1
		typeof(CreateUI),				//  2
		typeof(SelectEntryUI),			//  3
		typeof(BackGroundUI),			//  4
		typeof(CommonUI),				//  5
		typeof(LoadingUI),				//  6
		typeof(StartupUI),				//  7 沒有使用
		typeof(FtpLoadingUI),			//  8 沒有使用
		typeof(StartConfigUI),			//  9 寫死
		typeof(QueenLoadingUI),			// 10
		typeof(ChamberTicketUI),		// 11 沒有使用
		typeof(SimulateUI),				// 12 沒有使用
		typeof(ChamberUI),				// 13 沒有使用
		typeof(MainMenuUI),				// 14
		typeof(MainTitleUI),			// 15
		typeof(ShopUI),					// 16
        typeof(StageUI),				// 17
        typeof(FightUI),				// 18
        typeof(MailBoxUI),				// 19
        typeof(PlayerInfoUI),			// 20 沒有使用
        typeof(OptionUI),				// 21
        typeof(SkillUI),				// 22
        typeof(TitleNameUI),			// 23
        typeof(ChangeCoinUI),			// 24
        typeof(FightResultUI),			// 25
        typeof(RankingUI),				// 26
        typeof(MaskUI),					// 27
        typeof(LevelUpUI),				// 28
        typeof(ObtainTitleUI),			// 29
        typeof(ProvokeUI),				// 30
        typeof(MessageUI),				// 31
        typeof(SignupFeeLackUI),        // 32
        typeof(ChallengeKeeperUI),      // 33
        typeof(OutSideUI),              // 34
        typeof(ChangeHeadIconUI),        // 35
	};

    #region 遊戲表格

    /// <summary> 表格 </summary>
    public static IGameTableLoadStrategy[] TableSet = new IGameTableLoadStrategy[] {
        new TableField<BackGroundData>("background"),
        new TableField<R_Sound>("sound"),
        new TableField<R_Banner>("banner"),
        new TableField<R_FBFeed>("fbfeed"),
        new TableField<R_Marquee>("marquee"),
        new TableField<R_MailMsg>("mailmsg"),
        new TableField<R_Level>("level"),
        new TableField<R_ShopItem>("store"),
        new TableField<R_Stage>("stage"),
        new TableField<R_TitleName>("name"),
        new TableField<R_Skill>("skill"),
        new TableField<R_ProvokeTalk>("talk"),
        new TableField<R_Company>("company"),
        new TableField<R_GKBulletin>("GKBulletin"),
        new TableField<R_FightGuideQA>("FightGuideQA"),
        new TableField<R_HeadIcon>("head"),
    };
    #endregion
}
