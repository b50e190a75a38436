/*
 * Shows the player's skills in a pooled scroll list and drives the skill-upgrade panels around it.
 * SkillItem rows read each skill's current and next level from the table data, pick one of three
 * states, and show upgrade costs, level-limit tips or a max-level note; clicking a row asks to
 * begin upgrading that skill. UI_022 owns the row pool and four sub-panels indexed by PageKind.
 * SwitchSubMenu changes the page, then UpdateData refreshes whichever panel is current from the
 * player's skill state. Panel buttons forward upgrade, speed-up and confirm requests to the
 * player's skill data or return to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pooled row of the skill list; Init must run once before SetData, which may be called again
/// with other indices when the row is reused.
/// </summary>
public class SkillItem : UIControl
{
    /// <summary>
    /// Each state also indexes m_Tips and CStr.SkillItemTips, and MAX is their length.
    /// </summary>
    enum State : int
    {
        OpenNotYet
        , CanUpgrade
        , MaxLevel
        , MAX
    };
    State m_State;
    UILabel m_Name;
    UILabel m_Description;
    UILabel[] m_Tips = new UILabel[(int)State.MAX];
    UILabel m_UpgradeNeedDiamond;
    UILabel m_UpgradeNeedCoin;
    UILabel m_UpgradeNeedTime;
    /// <summary>
    /// Diamond, coin and clock icons, in that order; they are shown together for upgradable rows
    /// and hidden together at max level.
    /// </summary>
    GameObject[] m_UpgradeCondIcons = new GameObject[3];
    GameObject m_LockedPic;
    UISprite m_Icon;
    /// <summary>
    /// Skill index for this row, -1 until SetData runs; it is sent with the upgrade request on
    /// click.
    /// </summary>
    int m_Index = -1;
    /// <summary>
    /// Clicking anywhere on the row asks to upgrade; every label is looked up by child path under
    /// the row.
    /// </summary>
    public void Init()
    {
        UIEventListener.Get(gameObject).onClick = AskToUpgradeSkill;
        
        GetObject<UILabel>(gameObject, "title", out m_Name);
        GetObject<UILabel>(gameObject, "L01", out m_Description);
        GetObject<UILabel>(gameObject, "diamond/L02", out m_UpgradeNeedDiamond);
        GetObject<UILabel>(gameObject, "coin/L03", out m_UpgradeNeedCoin);
        GetObject<UILabel>(gameObject, "time", out m_UpgradeNeedTime);
        GetObject<UILabel>(gameObject, "ICON_lock/L04", out m_Tips[(int)State.OpenNotYet]);
        GetObject<UILabel>(gameObject, "ICON_lock/L05", out m_Tips[(int)State.CanUpgrade]);
        GetObject<UILabel>(gameObject, "ICON_lock/L06", out m_Tips[(int)State.MaxLevel]);
        GetObject(gameObject, "ICON_lock/lock", out m_LockedPic);
        GetObject(gameObject, "diamond", out m_UpgradeCondIcons[0]);
        GetObject(gameObject, "coin", out m_UpgradeCondIcons[1]);
        GetObject(gameObject, "clock", out m_UpgradeCondIcons[2]);
        GetObject<UISprite>(gameObject, "icon", out m_Icon);
    }
    /// <summary>
    /// Resolves two table rows: the current level and the level shown. With a current ID, the next
    /// level is looked up through NextLevelID; if it is absent or not in the table, the row is
    /// MaxLevel and shows the current level. With no current ID, the base skill is shown as
    /// OpenNotYet. The title uses the shown level, so current LV2 with a LV3 next gives "LV3", and
    /// the description uses the current text with the shown level's effect.
    /// </summary>
    public void SetData(int index)
    {
        m_Index = index;
        SkillSimple simple = PlayerControl.CurrentControl.PlayerData.m_Skill.GetSkillSimple(m_Index);
        // Missing data returns early and leaves whatever the row showed before.
        if (simple == null) return;
        R_Skill skillData = null;
        R_Skill nextSkillData = null;
        if (simple.NowID != 0)
        {
            skillData= TableData.GetData<R_Skill>(simple.NowID);
            // 確認下一階技能是否為未開放的技能
            if (skillData != null && skillData.NextLevelID != 0)
            {
                nextSkillData = TableData.GetData<R_Skill>(skillData.NextLevelID);
            }
            if (nextSkillData == null)
            {
                m_State = State.MaxLevel;// 玩家抵達等級上限；沒有下一階技能
                nextSkillData = skillData;
            }
            else
            {
                m_State = State.CanUpgrade;// 可升級
            }
        }
        else
        {
            skillData = TableData.GetData<R_Skill>(simple.MainID);
            nextSkillData = skillData;
            m_State = State.OpenNotYet;//只有1 級技能尚未開放
        }
        if(skillData == null) return;
        m_Name.text = skillData.Name + " LV" +  nextSkillData.Level.ToString();
        m_Description.text = Skill.GetDescriptionWithEffect(skillData, nextSkillData.Effect, false);

        SetConditionsUI(nextSkillData);

        m_Icon.spriteName = skillData.PicName;
    }

    void SetConditionsUI(R_Skill nextSkillData) 
    {
        // Tips are hidden first so a reused row keeps none from its previous skill.
        for (int i = 0; i < m_Tips.Length; i++)
            m_Tips[i].gameObject.SetActive(false);
        switch (m_State)
        {
            case State.OpenNotYet:
            case State.CanUpgrade:
                if (nextSkillData == null)
                    break;
                // Costs and time come from the level the row is shown at; the icons are switched
                // back on because a reused row may have hidden them at MaxLevel.
                m_UpgradeNeedDiamond.text = nextSkillData.UpgradeNeedDiamond.ToString();
                m_UpgradeNeedCoin.text = nextSkillData.UpgradeNeedCoin.ToString();
                m_UpgradeNeedTime.text = Skill.SecondsToString(nextSkillData.UpgradeNeedSeconds);

                for (int i = 0; i < m_UpgradeCondIcons.Length; i++)
                    m_UpgradeCondIcons[i].SetActive(true);
                m_UpgradeNeedTime.gameObject.SetActive(true);

                // 玩家等級未達此技能升級到條件，顯示提示
                if (PlayerControl.CurrentControl.PlayerData.Lv < nextSkillData.PlayerLVLimit)
                {
                    // The tip is the state's format string filled with the required player level.
                    m_Tips[(int)m_State].text =  string.Format(CStr.SkillItemTips[(int)m_State], nextSkillData.PlayerLVLimit);
                    m_Tips[(int)m_State].gameObject.SetActive(true);
                }
                break;
            case State.MaxLevel:
                for (int i = 0; i < m_UpgradeCondIcons.Length; i++)
                    m_UpgradeCondIcons[i].SetActive(false);
                m_UpgradeNeedTime.gameObject.SetActive(false);
                // At max level the tip is shown unformatted, since there is no next level with a
                // limit.
                m_Tips[(int)m_State].gameObject.SetActive(true);
                break;
        }
        // The lock icon shows only for a not-yet-open skill that the player's level is too low
        // for.
        m_LockedPic.SetActive(m_State == State.OpenNotYet && PlayerControl.CurrentControl.PlayerData.Lv < nextSkillData.PlayerLVLimit);
    }

    void AskToUpgradeSkill(GameObject iObj)
    {
        PlayerControl.CurrentControl.PlayerData.m_Skill.AskToUpgradeBegin(m_Index);
    }
}

/// <summary>
/// Skill screen; m_NowPageKind is the single record of which panel UpdateData refreshes.
/// </summary>
public class UI_022 : UIControl
{
    const int SKILL_SV_ROW_NUM = 6;
    const int SKILL_SV_COL_NUM = 1;
    const int SKILL_GAP_Y = 200;
    /// <summary>
    /// Each value indexes m_SubMenu; MAX is its length and has no panel.
    /// </summary>
    public enum PageKind : int
    {
        Main,
        UpgradeCostSupply,
        UpgradeCutDownTime,
        UpgradeSuccess,
        MAX,
    }
    /// <summary>
    /// Starts as Main, the first value, until SwitchSubMenu changes it.
    /// </summary>
    PageKind m_NowPageKind;
    GameObject[] m_SubMenu = new GameObject[(int)PageKind.MAX];
    GameObject m_BackBtn;
    GameObject m_DragParent;
    GameObject m_DragItemTarget;
    UIScrollViewEx m_ScrollEXScript;
    bool m_IsScrollViewInit;
    List<SkillItem> m_SkillItems;
    UILabel m_ShortDiamond;
    UILabel m_ShortCoin;
    UILabel m_NeedCostDiamond;
    UILabel m_ConfirmText;
    UILabel m_SkillName;
    UILabel m_SkillDescription;
    UILabel m_CutDownTime;
    UILabel m_CutDownTimeCostDiamond;
    GameObject m_DescriptionUI; // 天賦升級時通告UI
    UILabel m_UpgradeFinishSkillName;
    UILabel m_OldLevel;
    UILabel m_NewLevel;
    UILabel m_OldDescription;
    UILabel m_NewDescription;

    /// <summary>
    /// The sub-panels must be fetched first, because the three Init*UI methods read their labels
    /// through m_SubMenu.
    /// </summary>
    protected override void Create()
    {
        PrefabControl prefabControl = GetComponent<PrefabControl>();
        Transform root = prefabControl.CloneObject.transform;

        GetObject(root, "DragUI", out m_SubMenu[(int)PageKind.Main]);
        GetObject(root, "G03" ,    out m_SubMenu[(int)PageKind.UpgradeCostSupply]);
        GetObject(root, "G04" ,    out m_SubMenu[(int)PageKind.UpgradeCutDownTime]);
        GetObject(root, "G05" ,    out m_SubMenu[(int)PageKind.UpgradeSuccess]);

        GetObject(root, "B00", out m_BackBtn);
        GetObject(root, "DragUI/G01", out m_DragParent);
        GetObject(root, "DragUI/G02", out m_DragItemTarget);

        InitScrollViewEX();
        RegisterEvents(root);
        InitCostSupplyUI();
        InitCutDownTimeUI();
        InitUpgradeSuccessUI();
    }

    /// <summary>
    /// m_IsScrollViewInit is false while Init fills m_SkillItems, so SetSkillItem ignores early
    /// callbacks; the data count is reset only once every row has run Init.
    /// </summary>
    private void InitScrollViewEX()
    {
        m_IsScrollViewInit = false;
        m_SkillItems = new List<SkillItem>();

        m_ScrollEXScript = m_DragParent.AddComponent<UIScrollViewEx>();

        int showNum = PlayerControl.CurrentControl.PlayerData.m_Skill.m_SkillShowNum;
        m_ScrollEXScript.Init<SkillItem>(
            SKILL_SV_COL_NUM, SKILL_SV_ROW_NUM, new Vector2(0, SKILL_GAP_Y)
            ,m_DragItemTarget.transform.localPosition, showNum, m_DragItemTarget.transform, SetSkillItem
            ,ref m_SkillItems, UIScrollViewEx.eScrollType.Forward);

        for (int i = 0; i < m_SkillItems.Count; i++)
        {
            m_SkillItems[i].Init();
        }

        m_IsScrollViewInit = true;
        m_ScrollEXScript.ReSetDataCount(showNum);
    }

    /// <summary>
    /// G03 buttons confirm or cancel an upgrade, G04 buttons speed it up or leave the whole skill
    /// screen, and the G05 button confirms a finished upgrade.
    /// </summary>
    void RegisterEvents(Transform parent) 
    {
        UIEventListener.Get(m_BackBtn).onClick = BackToMainMenu;
        GameObject obj;
        //升級資訊
        GetObject(parent, "G03/B01", out obj);
        UIEventListener.Get(obj).onClick = AskToUpgradeBegin;
        GetObject(parent, "G03/B02", out obj);
        UIEventListener.Get(obj).onClick = CancelUpgrade;
        //加速升級
        GetObject(parent, "G04/B01", out obj);
        UIEventListener.Get(obj).onClick = AskToUpgradeCutDownTime;
        GetObject(parent, "G04/B02", out obj);
        UIEventListener.Get(obj).onClick = BackToMainMenu;
        // 升級成功
        GetObject(parent, "G05/UpgradeDesc/Button", out obj);
        UIEventListener.Get(obj).onClick = UpgradeFinish;
    }
    // 天賦花費條件不足
    void InitCostSupplyUI() 
    {
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCostSupply].gameObject, "diamond/L02", out m_ShortDiamond);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCostSupply].gameObject, "coin/L03", out m_ShortCoin);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCostSupply].gameObject, "diamond2/L02", out m_NeedCostDiamond);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCostSupply].gameObject, "B01/Label", out m_ConfirmText);
    }
    // 天賦升級加速
    void InitCutDownTimeUI() 
    {
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCutDownTime].gameObject, "L04", out m_SkillName);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCutDownTime].gameObject, "L02", out m_SkillDescription);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCutDownTime].gameObject, "L03", out m_CutDownTime);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeCutDownTime].gameObject, "diamond/L02", out m_CutDownTimeCostDiamond);
    }
    // 天賦升級完成
    void InitUpgradeSuccessUI() 
    {
        GetObject(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "UpgradeDesc", out m_DescriptionUI);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "UpgradeDesc/L01", out m_UpgradeFinishSkillName);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "UpgradeDesc/G01/G01/L_lv", out m_OldLevel);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "UpgradeDesc/G01/G02/L_lv2", out m_NewLevel);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "UpgradeDesc/G02/G01/L02", out m_OldDescription);
        GetObject<UILabel>(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "UpgradeDesc/G02/G02/L03", out m_NewDescription);

        Transform t;
        GetObject<Transform>(m_SubMenu[(int)PageKind.UpgradeSuccess].gameObject, "Effect_LV_UP", out t);
        foreach (Transform child in t)
        {
            SetRenderDepth child_rd = child.gameObject.AddComponent<SetRenderDepth>();
            child_rd.renderDepth = 50;
        }
    }
    /// <summary>
    /// Refreshes only the current page; MAX matches no case and does nothing.
    /// </summary>
    public void UpdateData()
    {
        switch (m_NowPageKind)
        {
            case PageKind.Main:
                SetMainUI();
                break;
            case PageKind.UpgradeCostSupply:
                SetCostSupplyUI();
                break;
            case PageKind.UpgradeCutDownTime:
                SetCutDownTimeUI();
                break;
            case PageKind.UpgradeSuccess:
                SetUpgradeSuccessUI();
                break;
        }
    }
    /// <summary>
    /// Switching to the same page returns at once without refreshing. Going from Main to
    /// UpgradeCostSupply leaves Main active underneath, and going back only hides the overlay, so
    /// the list stays shown across that pair; every other switch hides the old panel and shows the
    /// new one.
    /// </summary>
    public void SwitchSubMenu(PageKind pageKind)
    {
        if (m_NowPageKind == pageKind) return;
        if (!(m_NowPageKind == PageKind.Main && pageKind == PageKind.UpgradeCostSupply))
            m_SubMenu[(int)m_NowPageKind].gameObject.SetActive(false);
        if (!(m_NowPageKind == PageKind.UpgradeCostSupply && pageKind == PageKind.Main))
            m_SubMenu[(int)pageKind].gameObject.SetActive(true);
        // The success panel plays the skill-up sound now and reveals its description after one
        // second; Invoke finds DescriptionUIShow by name, so renaming that method breaks the
        // reveal.
        if (pageKind == PageKind.UpgradeSuccess)
        {
            Invoke("DescriptionUIShow", 1);
            AudioClipManager.Instance.PlayAudio(eSoundItem.SE_SkillUp);
        }
        // The page is stored before UpdateData runs, because UpdateData dispatches on it.
        m_NowPageKind = pageKind;
        UpdateData();
        // The back button follows Main's active state, so it stays visible beneath the cost
        // overlay.
        m_BackBtn.gameObject.SetActive(m_SubMenu[(int)PageKind.Main].gameObject.activeSelf);
    }
    void SetMainUI()
    {
        // Rebuilds the list for the current number of shown skills.
        m_ScrollEXScript.RsInit(PlayerControl.CurrentControl.PlayerData.m_Skill.m_SkillShowNum);
    }
    /// <summary>
    /// Shows what is short for the requested upgrade and the total diamonds needed: the short
    /// diamonds plus the diamonds that cover the short coin. For example, 10 short diamonds and a
    /// coin shortfall that Diamond2CoinForShortCoin prices at 5 give 15; a player holding 15 or
    /// more sees the first button text, anyone else the second.
    /// </summary>
    void SetCostSupplyUI()
    {
        R_Skill selecteSkillData = TableData.GetData<R_Skill>(PlayerControl.CurrentControl.PlayerData.m_Skill.m_AskToUpgradeSkillID);
        if (selecteSkillData == null)
            return;
        uint shortDiamond = (uint)PlayerControl.CurrentControl.PlayerData.
            m_Skill.GetUpgradeShortAmount(selecteSkillData, Skill.UpgradeCost.Diamond);
        ulong shortCoin = PlayerControl.CurrentControl.PlayerData.m_Skill.GetUpgradeShortAmount(selecteSkillData, Skill.UpgradeCost.Coin);
        m_ShortDiamond.text = shortDiamond.ToString();
        m_ShortCoin.text = shortCoin.ToString();
        uint needCostDiamond = shortDiamond + Skill.Diamond2CoinForShortCoin(shortCoin);
        m_NeedCostDiamond.text = needCostDiamond.ToString();
        m_ConfirmText.text = PlayerControl.CurrentControl.PlayerData.Diamond >= needCostDiamond? "馬上來換": "補充鑽石";
    }
    void SetCutDownTimeUI()
    {
        R_Skill upgradingSkillData = TableData.GetData<R_Skill>(PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradingID);
        // The labels keep their old text if the upgrading skill is not in the table, but the
        // countdown is refreshed either way.
        if (upgradingSkillData != null)
        {
            m_SkillName.text = upgradingSkillData.Name + " LV" + upgradingSkillData.Level.ToString();
            m_SkillDescription.text = Skill.GetDescriptionWithEffect(upgradingSkillData, upgradingSkillData.Effect, false);
        }
        // 中途離開頁面重新載入時需刷新倒數時間
        UpdateCutDownTime();
    }
    /// <summary>
    /// Reads the remaining seconds held by the main menu UI and shows them with their diamond
    /// price. Once they reach zero with the upgrade marked finished, it leaves the skill screen.
    /// </summary>
    public void UpdateCutDownTime() 
    {
        uint cutDwonTime = UIStation.Class<MainMenuUI>().m_UI.m_SkillUpgradingSeconds;
        m_CutDownTime.text = Skill.SecondsToString(cutDwonTime);
        m_CutDownTimeCostDiamond.text = Skill.CutDownTimeCostDiamond(cutDwonTime).ToString();
        if(cutDwonTime == 0 && PlayerControl.CurrentControl.PlayerData.m_Skill.m_UpgradeState == Skill.UpgradeState.UpgradeFinish)
            BackToMainMenu(null);
    }
    /// <summary>
    /// Old level 0 also stands in when the old ID is not found in the table. Both descriptions use
    /// the new skill's text filled with the old and the new effect value, so the two differ only in
    /// that number.
    /// </summary>
    void SetUpgradeSuccessUI()
    {
        R_Skill newSkillData = TableData.GetData<R_Skill>(PlayerControl.CurrentControl.PlayerData.m_Skill.m_NewSkillID);
        if (newSkillData == null)
            return;
        m_UpgradeFinishSkillName.text = newSkillData.Name;
        byte oldLv = 0;// 天賦等級從1開始 若oldLv=0則為解鎖該天賦
        ushort oldEffectData = 0;
        if (PlayerControl.CurrentControl.PlayerData.m_Skill.m_OldSkillID != 0)
        {
            R_Skill oldSkillData = TableData.GetData<R_Skill>(PlayerControl.CurrentControl.PlayerData.m_Skill.m_OldSkillID);
            if (oldSkillData != null) 
            {
                oldLv = oldSkillData.Level;
                oldEffectData = oldSkillData.Effect;
            }
        }
        m_OldLevel.text = oldLv.ToString();
        m_NewLevel.text = newSkillData.Level.ToString();
        m_OldDescription.text = Skill.GetDescriptionWithEffect(newSkillData, oldEffectData, true);
        m_NewDescription.text = Skill.GetDescriptionWithEffect(newSkillData, newSkillData.Effect, true);
    }
    /// <summary>
    /// Called by name through Invoke from SwitchSubMenu.
    /// </summary>
    void DescriptionUIShow()
    {
        m_DescriptionUI.SetActive(true);
    }


    /// <summary>
    /// Binds skill index iDataIndex to pooled row iObjIndex; indices at or past m_SkillShowNum hide
    /// the row.
    /// </summary>
    void SetSkillItem(int iDataIndex, int iObjIndex)
    {
        if (m_IsScrollViewInit == false)
        {
            return;
        }
        if (iDataIndex < PlayerControl.CurrentControl.PlayerData.m_Skill.m_SkillShowNum)
        {
            m_SkillItems[iObjIndex].SetData(iDataIndex);
        }
        else
        {
            m_SkillItems[iObjIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignores its argument, so UpdateCutDownTime can pass null; it hides the whole skill screen,
    /// not only a sub-panel.
    /// </summary>
    void BackToMainMenu(GameObject iObj) 
    {
        UIStation.Class<MainMenuUI>().Show();
        UIStation.Class<SkillUI>().Hide();
    }

    /// <summary>
    /// Confirms from the cost panel and is called without an index, unlike a row click, which
    /// passes its row index.
    /// </summary>
    void AskToUpgradeBegin(GameObject iObj) 
    {
        PlayerControl.CurrentControl.PlayerData.m_Skill.AskToUpgradeBegin();
    }

    void CancelUpgrade(GameObject iObj)
    {
        SwitchSubMenu(PageKind.Main);
    }
    // 天賦花費加速鍵點下
    void AskToUpgradeCutDownTime(GameObject iObj)
    {
        PlayerControl.CurrentControl.PlayerData.m_Skill.AskToUpgradeCutDownTime();
    }

    /// <summary>
    /// Hides the main menu UI, sets m_ConfirmUpgrade to 1 on the skill data, then returns to the
    /// list, which hides the success panel and shows Main.
    /// </summary>
    void UpgradeFinish(GameObject iObj)
    {
        UIStation.Class<MainMenuUI>().Hide();
        PlayerControl.CurrentControl.PlayerData.m_Skill.m_ConfirmUpgrade = 1;
        SwitchSubMenu(PageKind.Main);
    }
}
