/*
 * Keeps the state of a Facebook challenge battle against one opponent and drives its prompt
 * dialogs. Outgoing challenges store the opponent in ChanllengeFB and are sent by
 * OnClick_PlayerInvitation or ChanllengeFBBattleAgain. Incoming ones arrive through the
 * ChanllengeFBInvite coroutine and are answered by Accept_invitation_Battle. ChangeIP and IsAccept
 * together form IsFBBattle, the three answer flags gate ShowAnswerFB, and Player_ExitFBBattle
 * resets the state.
 */
using System;
using System.Collections;
using ProtoBuf;
using ProtoBuf.Meta;

public class FBBattleFight : UnityEngine.MonoBehaviour {

    private PlayerData _PlayerData;

    /// <summary>
    /// Opponent, set by ChanllengeFB or built from the sender in ChanllengeFBInvite. Its CardID and
    /// mName feed invites and messages.
    /// </summary>
    public RankingInfo fbData = null;


    /// <summary>
    /// 回應臉書約架
    /// </summary>
    public bool Isnot_Responses_Invite = false;
    /// <summary>
    /// 等待被選擇
    /// </summary>
    public Action _Wait = null;
    /// <summary>
    /// 進入約架
    /// </summary>
    public bool ChangeIP = false;
    /// <summary>
    /// 約架
    /// </summary>
    public bool IsAccept = false;
    /// <summary>
    /// Player when this client sent the invite, Enemy when it received one, nono when none is
    /// pending.
    /// </summary>
    public enum Rival
    {
        nono,
        Player,
        Enemy
    }
    public Rival _Rival = Rival.nono;
    /// <summary>
    /// 自己已經回答
    /// </summary>
    public bool IsPlayerAnswer = false;
    /// <summary>
    /// 敵人已經回答
    /// </summary>
    public bool IsEnemyAnswer = false;
    /// <summary>
    /// 敵人結算資訊
    /// </summary>
    public bool IsEnemyFraction = false;

    public bool IsFBBattle
    {
        get { return ChangeIP && IsAccept; }
    }
    /// <summary>
    /// True when the player cannot pay. While StaticSignCount entry 201 is below 2 the price is
    /// SpendCoin, and from 2 on it is SpendDiamond. For example, count 1 with 50 coins and a
    /// SpendCoin of 80 gives true.
    /// </summary>
    public bool IsFBBattlePlay
    {
        get {
            _PlayerData = PlayerControl.CurrentControl.PlayerData;
            int num= _PlayerData.StaticSignCount.GetCount(201);
            if (num < 2)
            {
                if (_PlayerData.Coin < MyFBStageData.SpendCoin)
                {
                    return true;
                }
                else return false;
                
            }
            if (_PlayerData.Diamond < MyFBStageData.SpendDiamond)
            {
                return true;
            }
            return false;
        }
    }
    public int FBBattleCount
    {
        get {
            _PlayerData = PlayerControl.CurrentControl.PlayerData;
            int num = _PlayerData.StaticSignCount.GetCount(201);
            return num;
        }
    }
    /// <summary>
    /// Resets the fields set here; Isnot_Responses_Invite and IsStartFight keep their values.
    /// </summary>
    public void Player_ExitFBBattle()
    {
        fbData = null;
        _Wait = null;
        ChangeIP = false;
        IsAccept = false;
        _Rival = Rival.nono;
        /// <summary>
        /// 自己已經回答
        /// </summary>
        IsPlayerAnswer = false;
        /// <summary>
        /// 敵人已經回答
        /// </summary>
        IsEnemyAnswer =false;
        /// <summary>
        /// 敵人結算資訊
        /// </summary>
        IsEnemyFraction =false;

        
    }
    /// <summary>
    /// First R_Stage row with Kind 5, or null if none; it is looked up on every read.
    /// </summary>
    public R_Stage MyFBStageData
    {
        get{
            System.Collections.Generic.List<R_Stage> list = TableData.GetList<R_Stage>();
	        foreach(R_Stage data in list)
	        {
		        if(data.Kind==5)
                {
                    return data;
                }
	        }
            return null;
        }
    }

    #region 開始挑戰
    public void ChanllengeFB(RankingInfo _fbData)
    {
        _PlayerData = PlayerControl.CurrentControl.PlayerData;
        fbData = _fbData;
    }
    /// <summary>
    /// Only button 1 acts: with at least one diamond it opens the coin exchange, otherwise it shows
    /// the Diamond_inadequate3 message.
    /// </summary>
    public void OnClickUseDiamond(int i)
    {
        _PlayerData = PlayerControl.CurrentControl.PlayerData;
        if (i == 1)
        {
            if (_PlayerData.Diamond < 1)
            {
                UIStation.Class<MessageUI>().MessageShow(CStr.Diamond_inadequate3, eMessageUIType.Move);
            }
            else
            {
                UIStation.Class<ChangeCoinUI>().Show();
            }
        }
    }
    /// <summary>
    /// 發出要求對戰
    /// </summary>
    public void OnClick_PlayerInvitation(int i)
    {
        // Button 1 sends the challenge as the inviter. _Wait is invoked directly, so it must be
        // set beforehand, and the 20-second dialog runs the no-response coroutine. Button 2 drops
        // the wait callback and the rival.
        if (i == 1)
        {
            _Rival = Rival.Player;
            PlayerControl.CurrentControl.InviteFB_Battle(fbData.CardID);
            string txt =string.Format(CStr.ChanllengeFBInvitation, fbData.mName);
            _Wait();
            PromptDialog.Instance.ShowMessageAsk_Windows(CStr.ChanllengeFBTitle, txt,Enter_Isnot_Responses_Invite_UI(),20f);
        } 
        if(i==2)
        {
            _Wait = null;
            _Rival = Rival.nono;
        }
        
    }

    /// <summary>
    /// One second after starting, switches to the no-response message if Isnot_Responses_Invite is
    /// set by then.
    /// </summary>
    private IEnumerator Enter_Isnot_Responses_Invite_UI()
    {
        yield return new UnityEngine.WaitForSeconds(1);
        if (Isnot_Responses_Invite)
        {
            Responses_Invite();
        }
    }

    /// <summary>
    /// The message's button 0 clears the no-response flag, and an open result screen loses its
    /// play-again button.
    /// </summary>
    private void Responses_Invite()
    {
        PromptDialog.Instance.HideMessageAsk_Windows();
        string txt =string.Format(CStr.ChanllengeFBNotResponses, fbData.mName);
        PromptDialog.Instance.ShowMessageAsk_Windows(CStr.ChanllengeFBTitle, txt, CStr.ChanllengeFBDefineBtnName, Responses_Invite_OnClick);
        if (UIStation.Exist<FightResultUI>())
        {
            UIStation.Class<FightResultUI>().NotPlayAgainButton();
        }
    }

    private void Responses_Invite_OnClick(int i)
    {
        if (i == 0)
        {
            Isnot_Responses_Invite = false;
        }
    }
    #endregion
    /// <summary>
    /// 挑戰者回應
    /// </summary>
    public void ChanllengeFBRefusal()
    {
        // The refusal shows only while the no-response flag is clear; the rival resets either way.
        if (!Isnot_Responses_Invite)
        {
            PromptDialog.Instance.HideMessageAsk_Windows();
            string txt =string.Format(CStr.ChanllengeFBRefusal, fbData.mName);
            PromptDialog.Instance.ShowMessageAsk_Windows(CStr.ChanllengeFBTitle, txt, CStr.ChanllengeFBDefineBtnName);
            if (UIStation.Exist<FightResultUI>())
            {
                UIStation.Class<FightResultUI>().NotPlayAgainButton();
            }
        }
        _Rival = Rival.nono;
    }
    /// <summary>
    /// 對家沒有進教室
    /// </summary>
    public void ChanllengeFB_NotEnterClassroom()
    {
        PromptDialog.Instance.HideMessageAsk_Windows();
        string txt =string.Format(CStr.ChanllengeFB_NotEnterClassromm);
        PromptDialog.Instance.ShowMessageAsk_Windows(CStr.ChanllengeFBTitle, txt, CStr.ChanllengeFBDefineBtnName);
        _Rival = Rival.nono;
    }
    #region 收到對戰請求
    public void OnClick_Hide(int i)
    {
        PromptDialog.Instance.HideMessageAsk_Windows();
    }
    /// <summary>
    /// While IsStartFight is true, the challenge is declined at once with 0. Otherwise, after half
    /// a second, fbData is replaced by the sender's name and card ID. An accept dialog then opens
    /// with Wait_Cancel_invitation as its 20-second timeout.
    /// </summary>
    public IEnumerator ChanllengeFBInvite(string FB_Name, uint CardID)
    {
        if (IsStartFight)
        {
            Accept_invitation_Battle(0);
        }
        else
        {
            yield return new UnityEngine.WaitForSeconds(.5f);
            PromptDialog.Instance.HideMessageAsk_Windows();
            fbData = new RankingInfo();
            fbData.CardID = CardID;
            fbData.mName = FB_Name;
            Action<int> Accept_invitation = Accept_invitation_Battle;
            PromptDialog.Instance.ShowMessageAsk_Windows(CStr.ChanllengeFBTitle, string.Format(CStr.ChanllengeFBInvite, FB_Name, 20), CStr.ChanllengeFBAcceptedBtnName, Accept_invitation, Wait_Cancel_invitation());
        }
    }
    /// <summary>
    /// 等待回應
    /// </summary>
    private IEnumerator Wait_Cancel_invitation()
    {
        // After 20 seconds, answers with 2, which goes out as a refusal, then hides the prompt.
        yield return new UnityEngine.WaitForSeconds(20f);
        Accept_invitation_Battle(2);
        OnClick_Hide(0);
    }

    /// <summary>
    /// 拒絕接受
    /// </summary>
    private void Accept_invitation_Battle(int Accept)
    {
        // Only 1 means accepted, and the receiver marks the opponent as the inviter. A 2 is sent
        // as 0 and removes the play-again button, so Accept 2 gives IsAccept false and sends byte
        // 0.
        IsAccept = Accept == 1 ? true : false;
        _Rival = Rival.Enemy;
        if (Accept == 2)
        {
            Accept = 0;
            if (UIStation.Exist<FightResultUI>())
            {
                UIStation.Class<FightResultUI>().NotPlayAgainButton();
            }
        }
        PlayerControl.CurrentControl.InviteFB_Is_Accepted((byte)Accept);
    }
    /// <summary>
    /// 等待回應
    /// </summary>
    public IEnumerator Wait_Define_invitation()
    {
        // Twenty seconds after starting, clears both flags, so IsFBBattle becomes false.
        yield return new UnityEngine.WaitForSeconds(20f);
        ChangeIP = false;
        IsAccept = false;
    }
    #endregion
    /// <summary>
    /// Rematch with the same fbData. If affordable, it resends as in OnClick_PlayerInvitation. If
    /// not, below a FBBattleCount of 2 it offers the diamond dialog handled by OnClickUseDiamond,
    /// otherwise it shows a message, and in both cases it restores the play-again button. _Rival is
    /// Player either way.
    /// </summary>
    public void ChanllengeFBBattleAgain()
    {
        _Rival = Rival.Player;
        if(!IsFBBattlePlay)
        {
            PlayerControl.CurrentControl.InviteFB_Battle(fbData.CardID);
            string txt = string.Format(CStr.ChanllengeFBInvitation, fbData.mName);
            PromptDialog.Instance.ShowMessageAsk_Windows(CStr.ChanllengeFBTitle, txt, Enter_Isnot_Responses_Invite_UI(), 20f);
        }
        else 
        {
            if (FBBattleCount < 2)
            {
                PromptDialog.Instance.ShowMessageAsk_Windows(CStr.Diamond_inadequate1, CStr.Diamond_inadequate2, CStr.Diamond_inadequateBtnName, OnClickUseDiamond);
            }
            else
            {
                UIStation.Class<MessageUI>().MessageShow(CStr.Diamond_inadequate3, eMessageUIType.Move);
            }
            UIStation.Class<FightResultUI>().PlayAgainButton();
        }
    }

    public void Enemy_Exit()
    {
        UIStation.Class<FightResultUI>().Enemy_Exit();
    }
    /// <summary>
    /// 約架正式顯示結果
    /// </summary>
    public void ShowAnswerFB()
    {
        // Shows the result only when own answer, enemy answer and enemy score are all flagged;
        // other calls do nothing.
        if (IsPlayerAnswer&&IsEnemyAnswer&&IsEnemyFraction)
        {
            CommonObject<Fight>.Object.AnswerResult();
        }
    }
    /// <summary>
    /// 送下一題
    /// </summary>

    public void Send_Next_Question()
    {
        // Clears Fight's per-question fields; only the inviter then requests the next question
        // through PlayerControl.
        _fight = CommonObject<Fight>.Object;
        _fight.EnemyAnswer = 0;
        _fight.EnemyObtainScore = 0;
        _fight.PlayerIsCorrect = false;
        _fight.CorrectAnswer = 0;
        _fight.PlayerObtainScore = 0;
        
        if (_Rival == Rival.Player)
        {
            //當自己時送下一題
            PlayerControl.CurrentControl.Send_Next_Question();
        }
        
    }
    Fight _fight;
    Stage _stage;
    /// <summary>
    /// Clears the no-response flag, caches Fight and Stage, and closes the prompt and the last
    /// result, then starts the versus stage.
    /// </summary>
    public void EnterStageVsUI()
    {
        UIStation.Class<CommonUI>().ShowFacebookMessageLabel(false, null);
        Isnot_Responses_Invite = false;
        _fight = CommonObject<Fight>.Object;
        _stage = CommonObject<Stage>.Object;
        OnClick_Hide(1);
        _fight.CloseResult();
        _stage.StartVersusFB();
        _stage.ShowMessage();
    }
    public void StartQuestionFB()
    {
        // Needs _fight to have been cached by EnterStageVsUI or Send_Next_Question beforehand.
        _fight.StartQuestionFB();
    }
    /// <summary>
    /// When true, ChanllengeFBInvite declines incoming challenges at once.
    /// </summary>
    public bool IsStartFight = false;
}
