/*
 * Builds the detail panel for a Daren stage. Create finds the widgets in the cloned prefab and
 * fills in the stage name, the stage winner and the highest score. It wires the cancel, challenge,
 * charts, reward and three prop buttons to DarenStage and DarenPurchase. Prop counts come from
 * item bag slots 1 to 3 and are drawn by three UIDarenStageInfoProp wrappers, and
 * UIDarenStageInfoHead draws the winner's name and avatar. UpdateItem is also handed to
 * DarenStageInfoUI so that object can trigger a later refresh of the counts.
 */
using UnityEngine;
using FenvoTec;
using LitJson;
using System.Collections.Generic;

public class UI_Daren : UIControl
{ 
    private DarenStage _darenStage;
    private DarenPurchase _darenPurchase;

    private UILabel _topic;

    #region 道具
    private UnityEngine.GameObject[] _GoProps = new UnityEngine.GameObject[3];
    private UIDarenStageInfoProp[] _PropObjs =  new UIDarenStageInfoProp[3];
    #endregion

    private UnityEngine.GameObject _GoCancel;
    private UnityEngine.GameObject _GoPlayer;
    private UIDarenStageInfoHead _HeadObj;
    private UnityEngine.GameObject _GoChallenge;
    private UnityEngine.GameObject _GoNewCharts;
    private UnityEngine.GameObject _GoReward;
    private UILabel _highestScore;

    protected override void Create()
    {
        _darenStage = CommonObject<DarenStage>.Object;
        _darenPurchase = CommonObject<DarenPurchase>.Object;
        DarenStageInfoUI s = _darenStage.StageInfoUI as DarenStageInfoUI;
        // The cast assumes StageInfoUI is a DarenStageInfoUI. The callback writes into _PropObjs,
        // which is only filled further down, so it must not fire before Create finishes.
        s.UpdateItem = UpdateItem;

        PrefabControl pc = base.GetComponent<PrefabControl>();
        Transform root = pc.CloneObject.transform;
        #region 道具

        UIControl.GetObject<UILabel>(root, "Topic", out _topic);
        UIControl.GetObject(root, "Btn_Cancel", out _GoCancel);
        UIControl.GetObject(root, "player", out _GoPlayer);
        UIControl.GetObject<UILabel>(root, "L01/L00", out _highestScore);
        UIControl.GetObject(root, "Prop01", out _GoProps[0]);
        UIControl.GetObject(root, "Prop02", out _GoProps[1]);
        UIControl.GetObject(root, "Prop03", out _GoProps[2]);

        UIControl.GetObject(root, "Button02", out _GoChallenge);
        UIControl.GetObject(root, "Button01", out _GoNewCharts);
        UIControl.GetObject(root, "Button03", out _GoReward);
        _topic.text = _darenStage.StageData.Name;

        UIEventListener.Get(_GoCancel).onClick = (go) =>
           {
               _darenStage.HideStageInfo();
               _darenStage.ShowStage();
           };
        UIEventListener.Get(_GoChallenge).onClick = (go) =>
           {
               _darenStage.ChallengeStage();
           };
        UIEventListener.Get(_GoNewCharts).onClick = (go) =>
            {
                _darenStage.HideStageInfo();
                PlayerControl.CurrentControl.Send_DarenFight_NewCharts();
            };
        // The name goes first because UpdateName decides whether the icon is visible at all;
        // UpdateHeadSprite then only loads a picture into it.
        _HeadObj = new UIDarenStageInfoHead(_GoPlayer);
        _HeadObj.UpdateName(_darenStage.WinnerName);
        _HeadObj.UpdateHeadSprite(_darenStage.WinnerFBID, _darenStage.WinnerPicID);

        _highestScore.text = _darenStage.HighestScore.ToString();
        // Builds one wrapper per prop slot. This loop has to finish before the UpdateItem call
        // below, which touches every _PropObjs entry.
        for (int i = 0; i < _PropObjs.Length; i++ )
        {
            _PropObjs[i] = new UIDarenStageInfoProp(_GoProps[i]);
        }

        UpdateItem();

        // Each prop button passes the same 1-based ID that UpdateItem reads from the item bag:
        // Prop01 is item 1, Prop02 item 2 and Prop03 item 3.
        UIEventListener.Get(_GoProps[0]).onClick = (obj) =>
            {
                this.ShowPurchaseProp(1);
            };
        UIEventListener.Get(_GoProps[1]).onClick = (obj) =>
            {
                this.ShowPurchaseProp(2);
            };
        UIEventListener.Get(_GoProps[2]).onClick = (obj) =>
            {
                this.ShowPurchaseProp(3);
            };

        R_Gift giftData = TableData.GetData<R_Gift>((int)_darenStage.StageData.ID);  // 此"題組的獎勵"跟交通安全的獎勵格式設定相同R_Gift
        // The reward button appears only when an R_Gift row exists for this stage's ID.
        _GoReward.SetActive(null == giftData ? false : true);
        UIEventListener.Get(_GoReward).onClick = (obj) =>
            {
                UIStation.Class<TrafficPrizeUI>().Show();
            };
        #endregion
    }

    /// <summary>
    /// Looks the item up in the Daren item dictionary built from the whole R_Item table, and does
    /// nothing if the ID is absent. MaxAmount becomes 9999 and OwnAmount 0 before ShowPurchase,
    /// which resets the amount to 1 and clears IsResult.
    /// </summary>
    private void ShowPurchaseProp(ushort itemID)
    {
        R_Item itemData;
        Dictionary<int, R_Item> _DarenItemTable = TableExtra.GetDarenItems(TableData.GetTable<R_Item>());
        if (_DarenItemTable.TryGetValue(itemID, out itemData))
        {
            _darenPurchase.ItemData = itemData;
            _darenPurchase.MaxAmount = 9999;
            _darenPurchase.OwnAmount = 0;

            _darenPurchase.ShowPurchase();
        }
    }




    #region 道具

    /// <summary>
    /// Redraws the three prop counters from bag slots 1, 2 and 3. It runs once at the end of Create
    /// and again whenever DarenStageInfoUI invokes the callback registered above.
    /// </summary>
    private void UpdateItem()
    {
        ItemBag _Items = PlayerControl.CurrentControl.PlayerData.ItemBag;
        _PropObjs[0].UpdateItem(1, _Items[1]);
        _PropObjs[1].UpdateItem(2, _Items[2]);
        _PropObjs[2].UpdateItem(3, _Items[3]);
    }
    #endregion

}

namespace FenvoTec
{
    #region 排行新村長道具區
    /// <summary>
    /// Wraps the winner block: an icon sprite, a name label and an optional Label object.
    /// </summary>
    public class UIDarenStageInfoHead : ViewPageBase
    {
        private UISprite _showIcon;
        private UILabel _showName;
        private UnityEngine.GameObject _GoLabel;
        public UIDarenStageInfoHead(UnityEngine.GameObject view)
            : base(view)
        {
            UIControl.GetObject<UISprite>(this.transform, "icon", out _showIcon);
            UIControl.GetObject<UILabel>(this.transform, "name", out _showName);
            UIControl.GetObject(this.transform, "Label", out _GoLabel);
        }

        /// <summary>
        /// A headPicID of 0 takes the Facebook picture for fbUserID; with an empty ID the icon is
        /// left as it was. Any other ID is looked up in R_HeadIcon and its PicName is loaded
        /// through ImageManager.
        /// </summary>
        public void UpdateHeadSprite(string fbUserID, ushort headPicID)
        {
            if (headPicID == 0)
            {
                // 大頭貼
                if (!string.IsNullOrEmpty(fbUserID))
                {
                    CommonObject<ImageManager>.Object.GetFBPic(_showIcon, fbUserID);
                }
            }
            else
            {
                R_HeadIcon tempdata = TableData.GetData<R_HeadIcon>(headPicID);
                string tPicName = tempdata.PicName;
                CommonObject<ImageManager>.Object.GetPic(_showIcon, tPicName);
            }
        }

        /// <summary>
        /// An empty or null name hides the icon and shows the Label object in its place, and a
        /// non-empty name reverses both. The Label object is tested first because it may not exist
        /// under this view.
        /// </summary>
        public void UpdateName(string name)
        {
            _showName.text = name;
            if (string.IsNullOrEmpty(name))
            {
                _showIcon.gameObject.SetActive(false);
                if (_GoLabel)
                {
                    _GoLabel.SetActive(true);
                }
            }
            else
            {
                _showIcon.gameObject.SetActive(true);
                if (_GoLabel)
                {
                    _GoLabel.SetActive(false);
                }
            }
        }

    }

    public class UIDarenStageInfoProp : ViewPageBase
    {

        private UnityEngine.GameObject _PurchaseButton;
        private UILabel[] _showAmount = new UILabel[2];

        public UIDarenStageInfoProp(UnityEngine.GameObject view)
            : base(view)
        {
            UIControl.GetObject<UILabel>(this.transform, "L01", out _showAmount[0]);
            UIControl.GetObject<UILabel>(this.transform, "L01/L00", out _showAmount[1]);
            UIControl.GetObject(this.transform, "+", out _PurchaseButton);

            UIEventListener.Get(_PurchaseButton).onClick = (go) =>
                {
                };
        }

        /// <summary>
        /// Writes the amount into L00, then lays out the pair. L00 goes right after L01, at L01's
        /// width plus its spacing, and L01 is moved left by half the combined width. For example,
        /// L01 width 40, spacing 2 and L00 width 20 put L00 at x 42 and L01 at x -31. L00's
        /// position is relative to L01 because it is L01's child.
        /// </summary>
        public void UpdateItem(ushort itemID, ushort amount)
        {
            _showAmount[1].text = amount.ToString();
            // 置中處理
            Vector3 pos = _showAmount[0].transform.localPosition;
            Vector3 pos1 = Vector3.zero;
            pos1.x = _showAmount[0].width + _showAmount[0].spacingX;
            pos.x = -(pos1.x + _showAmount[1].width) / 2f;
            _showAmount[0].transform.localPosition = pos;
            _showAmount[1].transform.localPosition = pos1;
        }
    }
    #endregion
}
