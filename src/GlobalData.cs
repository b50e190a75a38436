/// <summary>
/// Two static tables of asset names, where each entry is one string whose names are separated by
/// '|'. In SoundList the first name of an entry is a group (BGM, SE or sound1) and the rest are the
/// sounds under it. In AtlasList the first name is a UI screen and the rest are the atlases listed
/// for it, so one atlas such as Atlas_00 appears under many screens. Splitting the strings is left
/// to the reading code. The arrays are public, static and not readonly, so any code can replace
/// them or change an entry.
/// </summary>
internal class GlobalData
{
    //---------------------------------------------------------------------------------------------
    public static string[] SoundList = new string[]{

    #region // [BGM][SE][Voice]
    		"BGM|BGM_BATTLE|BGM_LOBBY"
    	   ,"SE|SE_1788|SE_Count|SE_GetCoin|SE_LvUp|SE_NoCoin|SE_SkillUp|SE_VS"
    	   ,"sound1|answer01|answer02|answer03|CLICK01|DIALOG01|sound-07|sound-08|sound-09|sound-10"
    #endregion
};

    //---------------------------------------------------------------------------------------------
    public static string[] AtlasList = new string[]{

	#region // [GUI-Atlas]
    		"ChallengeKeeperUI|Atlas_00|UI_01|UI_02"
    	   ,"ChamberTicketUI|Atlas_00|Atlas_AD|UI_01"
    	   ,"ChamberUI|Atlas_00|Atlas_AD|UI_01|UI_02"
    	   ,"ChangeCoinUI|Atlas_00|UI_01"
    	   ,"ChangeHeadIconUI|Atlas_00|UI_01|UI_02"
    	   ,"CommonUI|Atlas_00|UI_01"
    	   ,"CreateUI|Atlas_00|Atlas_AD|UI_01"
    	   ,"FightResultUI|UI_01|UI_02"
    	   ,"FightUI|Atlas_AD|UI_01|UI_02"
    	   ,"FtpLoadingUI|Atlas_00|Atlas_01"
    	   ,"LevelUpUI|Atlas_00|UI_01"
    	   ,"LoadingUI|Atlas_00|Atlas_01"
    	   ,"LoginUI|Atlas_00|UI_01"
    	   ,"MailBoxUI|Atlas_00|UI_01"
    	   ,"MainMenuUI|Atlas_00|UI_01|UI_02"
    	   ,"MainTitleUI|Atlas_00|UI_01"
    	   ,"MaskUI|Atlas_Mask|UI_01"
    	   ,"MessageUI|Atlas_00|UI_01"
    	   ,"ObtainTitleUI|Atlas_00|UI_01|UI_02"
    	   ,"OptionUI|Atlas_00|UI_01"
    	   ,"OutSideUI|UI_01"
    	   ,"PlayerInfoUI|Atlas_00|UI_01|UI_02"
    	   ,"ProvokeUI|Atlas_00|UI_01|UI_02"
    	   ,"QueenLoadingUI|UI_01"
    	   ,"RankingUI|Atlas_00|UI_01|UI_02"
    	   ,"SelectEntryUI|Atlas_00|Atlas_AD|UI_01"
    	   ,"ShopUI|UI_01|UI_02"
    	   ,"SignupFeeLackUI|Atlas_00|UI_01"
    	   ,"SimulateUI|Atlas_00|Atlas_AD|UI_01"
    	   ,"SkillUI|Atlas_00|UI_01|UI_02"
    	   ,"StageUI|Atlas_00|UI_01|UI_02"
    	   ,"StartConfigUI|Atlas_00"
    	   ,"TitleNameUI|Atlas_00|UI_01|UI_02"
    #endregion
};

}
