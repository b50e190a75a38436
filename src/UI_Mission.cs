/*
 * Shows the work ads from the shared AdDataList in a recycled scroll view, where a fixed pool of
 * AdItem objects is reused and OnSetData binds a data index to an object. Reward and failure
 * callbacks reload the list and reset the item count. While MissionUI stays visible, a coroutine
 * re-reads the list every ten seconds when any item is an app download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MathLib;
using Facebook.MiniJSON;
using FenvoTec;
using DataTable;

public class UI_Mission : UIControl
{
    private const int GAP_X = 0;
    private const int GAP_Y = 186;
    private const int ROW_NUM = 1;
    private const int TOTAL_NUM = 11;

    private AdDataList _AdDataList;
    private List<TableWorkAd> _TableWorkAd;
    private List<AdItem> _AdItem;

    private GameObject m_RootTrans;
    private UIButton m_CancelBtn;
    private Transform m_ADBakTrans;

    private bool m_IsScrollViewInit;
    private UIScrollViewEx m_ScrollEXScript;

    private GameObject MessageObj;
    private UILabel MessageObjLabel;

    private GameObject MaskObj;

    private UIGrid _MissionGrid;
    private UISprite BGImg;

    protected override void Create()
    {
        // Any exception ends setup at that step and is discarded without a message.
        try
        {
            _AdDataList = CommonObject<AdDataList>.Object;
            _TableWorkAd = _AdDataList._TableWorkAd;

            m_RootTrans = this.FindChild("UI_Mission(Clone)").gameObject;
            m_CancelBtn = m_RootTrans.gameObject.RegisterBtn("Btn_Cancel", OnCancelEvent);

            m_ADBakTrans = m_RootTrans.FindChild("G02/Drag/Bak");

            BGImg = m_RootTrans.transform.FindChild("BGImage").GetComponent<UISprite>();
            CommonObject<ImageManager>.Object.GetPic(BGImg, "background_002");

            float scale = App.FitScrrenScale;
            // Example: a 1136-wide background at scale 1.1 becomes 1250 wide, since 1249.6 is
            // rounded up.
            BGImg.SetDimensions(Mathf.CeilToInt(BGImg.width * scale), Mathf.CeilToInt(BGImg.height * scale));

            // Stays false until every AdItem has run Init, so OnSetData calls made before then do
            // nothing.
            m_IsScrollViewInit = false;
            _AdItem = new List<AdItem>();
            m_ScrollEXScript = m_RootTrans.FindChild("G02/Drag/ScrollView").AddComponent<UIScrollViewEx>();
            m_ScrollEXScript.InitGetComponent<AdItem>(ROW_NUM, TOTAL_NUM, new Vector2(0, GAP_Y), m_ADBakTrans.transform.localPosition, GAP_X, m_ADBakTrans, OnSetData, ref _AdItem);

            int i;
            for ( i = 0 ; i < _AdItem.Count ; i++ )
                _AdItem[i].Init();

            m_IsScrollViewInit = true;
            m_ScrollEXScript.RsInit(_TableWorkAd.Count);

            MessageObj = m_RootTrans.transform.FindChild("G01").gameObject;
            MessageObjLabel = MessageObj.transform.FindChild("Message").GetComponent<UILabel>();
            MessageObj.SetActive(false);

            MaskObj = m_RootTrans.transform.FindChild("MaskBG").gameObject;
            MaskObj.SetActive(false);

            _MissionGrid = m_RootTrans.transform.FindChild("G02/Drag/ScrollView").GetComponent<UIGrid>();

            StartCoroutine(UpdateReadData());

        }
        catch (System.Exception)
        {
        }
    }

    public void OnCancelEvent(GameObject iObj)
    {
        StopCoroutine(UpdateReadData());

        // 更新設定檔資訊
        if( UIStation.Exist<MainMenuUI>() )
            UIStation.Class<MainMenuUI>().m_UI.UpdateADDate();

        UIStation.Class<MissionUI>().Hide();
    }

    private void OnSetData(int iDataIndex, int iObjIndex)
    {
        if (!m_IsScrollViewInit)
        {
            return;
        }

        // Objects past the end of the data are hidden: with 5 ads, the objects given indices 5 and
        // above.
        if (iDataIndex < _TableWorkAd.Count)
        {
            _AdItem[iObjIndex].SetData(_TableWorkAd[iDataIndex]);
            _AdItem[iObjIndex].gameObject.SetActive(true);
        }
        else
            _AdItem[iObjIndex].gameObject.SetActive(false);
    }

    private void UpdateData()
    {
        try
        {
            // Re-reads the list and hands the new count to the scroll view; any failure is
            // discarded.
            _TableWorkAd = _AdDataList._TableWorkAd;
            m_ScrollEXScript.RsInit(_TableWorkAd.Count);
            _MissionGrid.enabled = true;//AppDownload 完成更新,預防跑版
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Only swaps the list reference without calling RsInit, so the scroll view keeps its previous
    /// item count.
    /// </summary>
    public void UpdateData_AdData()
    {
        _TableWorkAd = _AdDataList._TableWorkAd;
    }

    /// <summary>
    /// Coin and failure results also close the mask; the diamond result leaves the mask as it is.
    /// </summary>
    public void GetCoinMessageShow()
    {
        UpdateData();
        OpenMaskObj(false);
    }

    public void GetDiamondMessageShow()
    {
        UpdateData();
    }

    public void Mission_failed()
    {
        UpdateData();
        UIStation.Class<MessageUI>().MessageShow(CStr.WorkRewardMessage[2], eMessageUIType.Move);

        OpenMaskObj(false);
    }

    public void OpenMaskObj(bool Open)
    {
        MaskObj.SetActive(Open);
    }

    bool HasAppDownload
    {
        get
        {
            // Checks every pooled item, hidden ones included.
            foreach (var widget in _AdItem)
            {
                if (widget.IsAppDownload)
                {
                    return true;
                }
            }
            return false;
        }
    }

    IEnumerator UpdateReadData()
    {
        // The wait comes before each check, so the first read happens ten seconds after opening.
        // The loop ends at the first check after MissionUI is hidden.
        while (UIStation.Class<MissionUI>().Visible)
        {
            yield return new WaitForSeconds(10);
            if (HasAppDownload)
            {
                UpdateData_AdData();
            }
        }
    }
}
