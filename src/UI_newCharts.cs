/*
 * Shows a ranking list for the current stage. Create finds the prefab's parts and has
 * UIScrollViewEx build TOTAL_NUM reusable NewChartsItem rows from the Bak template. ResetRankData
 * gives the scroll view the length of the player's ranking list. The scroll view then calls
 * OnSetData to bind each data index to a row, and rows beyond the list are hidden. The player's
 * own rank appears in a separate fixed PlayerRank row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_newCharts : UIControl {
	//----物件左右間的間距
	private const int GAP_X = 0;
	//----物件上下間的間距
	private const int GAP_Y = 155;
	//----ScrollView顯示的列數
	private const int ROW_NUM = 1;
	//----ScrollView顯示的總數
	private const int TOTAL_NUM = 7;//翻頁前拿七筆出來呈現

	//----到頂後超出範圍需回柏至邊界的速度
	private const int UP_ARROW_Y = 5;
	private const int DOWN_ARROW_Y = 105;

	private DarenStage _stage;

	//----位置根目錄
	private Transform m_RootTrans;
	//----現在顯示的排行榜
	private List<NewChartsInfo> m_NowShowRankDataList;
	//----ScrollView拉住的物件
	private UIScrollViewEx m_ScrollEXScript;
	//----各個物件的scrip
	private Transform m_RankBakTrans;
	/// <summary>
	/// Stays false while InitGetComponent may call OnSetData, so those early callbacks do nothing
	/// until every row has run Init(false).
	/// </summary>
	private bool m_IsScrollViewInit;

	private List<NewChartsItem> m_RankItemList;
	//----頂部標題
	private UILabel m_RankTitleLabel;
	//----關閉按ㄌ按鈕
	private UIButton m_CancelBtn;
	//----最下面那行自己是啥位置
	private NewChartsItem m_MyRankInfo;

	protected override void Create() {
		_stage = CommonObject<DarenStage>.Object;

		//----紀錄初始化
		m_NowShowRankDataList = new List<NewChartsInfo>();
		//----預先管理這些物件
		m_RootTrans = this.FindChild ("UI_newCharts(Clone)");
		m_RankBakTrans = m_RootTrans.FindChild ("Drag/Bak");
		m_RankTitleLabel = m_RootTrans.FindChild ("G01/Topic").GetComponent<UILabel> ();
		m_RankTitleLabel.text = _stage.StageData.Name + "排行榜";
		m_CancelBtn = m_RootTrans.gameObject.RegisterBtn ("Btn_Cancel", OnCancelEvent);
		m_MyRankInfo = m_RootTrans.FindChild ("PlayerRank").GetComponent<NewChartsItem> ();
		// true marks this as the player's own rank row, while the pooled rows use false.
		m_MyRankInfo.Init (true);
		//----初始化那些物件
		m_IsScrollViewInit = false;
		m_RankItemList = new List<NewChartsItem> ();
		m_ScrollEXScript = m_RootTrans.FindChild("Drag/ScrollView").AddComponent<UIScrollViewEx>();
		m_ScrollEXScript.InitGetComponent<NewChartsItem>(ROW_NUM, TOTAL_NUM,
			new Vector2(GAP_X, GAP_Y), m_RankBakTrans.transform.localPosition, 0, m_RankBakTrans, OnSetData, ref m_RankItemList);
		//----逐筆跑過去顯示每個東東
		for (int i = 0 ; i < m_RankItemList.Count ; i++) {
			m_RankItemList [i].Init (false);
		}
		//----初始化完畢
		m_IsScrollViewInit = true;
		//----初始化排行榜資訊
		ResetRankData ();
	}

	public void OnCancelEvent(GameObject iObj) {
		// Closing hides the chart UI and shows the stage info again.
		UIStation.Class<NewChartsUI>().Hide();
		_stage.ShowStageInfo();
	}

	//   重新設定 newCharts UI 的資訊 (如果有新的封包)
	public void ResetRankData() {
		//----記錄名次
		m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.DarenRankingList;
		//----讓Scroll View知道現在有幾筆rank
		m_ScrollEXScript.RsInit (m_NowShowRankDataList.Count);
		//----設定己方的資料
		SetMyRankInfo ();
	}
	//----設定我自己的排名資訊
	public void SetMyRankInfo(){
		var rankInfo = PlayerControl.CurrentControl.PlayerData.MyDarenRanking;

		// The own-rank row is filled from MyDarenRanking, not from the list.
		m_MyRankInfo.SetData(rankInfo);
	}

	public void OnSetData(int iDataIndex , int iObjIndex)
	{
		if(m_IsScrollViewInit == false){
			return;
		}
		// iDataIndex is a list position and iObjIndex is a row in the pool. With 5 entries, a data
		// index of 6 hides its row instead of reading past the list.
		if (iDataIndex < m_NowShowRankDataList.Count) {
			m_RankItemList [iObjIndex].SetData (m_NowShowRankDataList [iDataIndex]);
			m_RankItemList [iObjIndex].gameObject.SetActive (true);
		} else {
			m_RankItemList [iObjIndex].gameObject.SetActive (false);
		}
	}

}
