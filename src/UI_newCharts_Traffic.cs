/*
 * Shows a traffic ranking window with two tabs, daily and weekly. Each tab is a RankingObject with
 * its own page, scroll view, pooled rows and own-rank row. Create builds both from pages G02 and
 * G03 and fills them from the data PlayerControl already holds. It then shows the day page and
 * sends the ranking requests. TrafficChart's UpdateUI is set to UpdateRank, so new data refreshes
 * both tabs and reveals the weekly pass count. Tab clicks swap which page is active and which
 * R_String update note is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_newCharts_Traffic : UIControl 
{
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

	/// <summary>
	/// R_String row ids for the update note under the day tab and the week tab.
	/// </summary>
	const ushort STRING_ID_UPDATE1 = 1;
	const ushort STRING_ID_UPDATE2 = 2;

	/// <summary>
	/// Day 0 and Week 1 match the slots in _RankingObjects.
	/// </summary>
	public enum RankingType
	{
		Day = 0,
		Week,
	}

	private DarenStage _stage;

	//----頂部標題
	private UILabel m_RankTitleLabel;
	//----關閉按ㄌ按鈕
	private UIButton m_CancelBtn;

	private TrafficChart _trafficChart;
	private UILabel _passNum;

	private UILabel _labUpdate;

	/// <summary>
	/// Holds one tab's page and ranking rows; its Type decides which PlayerData lists ResetRankData
	/// and SetMyRankInfo read.
	/// </summary>
	class RankingObject
	{
		//----ScrollView拉住的物件
		public RankingType Type;

		public GameObject GoTab;
		public GameObject GoPage;

		//----各個物件的scrip
		public Transform m_RankBakTrans;

		public UITrafficRankingItem m_MyRankInfo;

		private bool m_IsScrollViewInit;
		private List<NewChartsInfo> m_NowShowRankDataList;
		private List<UITrafficRankingItem> m_RankItemList;

		private UIScrollViewEx m_ScrollEXScript;

		/// <summary>
		/// Type must be set and Init must have run first, since this uses m_ScrollEXScript. The Day
		/// and Week branches differ only in the list they read.
		/// </summary>
		public void ResetRankData() {
			switch (this.Type)
			{
				case RankingType.Day:
					//----記錄名次
					m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.DarenRankingList;
					//----讓Scroll View知道現在有幾筆rank
					m_ScrollEXScript.RsInit (m_NowShowRankDataList.Count);
					//----設定己方的資料
					SetMyRankInfo ();
					break;
				case RankingType.Week:
					//----記錄名次
					m_NowShowRankDataList = PlayerControl.CurrentControl.PlayerData.DarenWeekRankingList;
					//----讓Scroll View知道現在有幾筆rank
					m_ScrollEXScript.RsInit (m_NowShowRankDataList.Count);
					//----設定己方的資料
					SetMyRankInfo ();
					break;
			}
		}
		//----設定我自己的排名資訊
		public void SetMyRankInfo(){
			switch (this.Type)
			{
				case RankingType.Day:
					var rankInfo = PlayerControl.CurrentControl.PlayerData.MyDarenRanking;
					m_MyRankInfo.SetData(rankInfo,this.Type);
					break;
				case RankingType.Week:
					var rankInfoWeek = PlayerControl.CurrentControl.PlayerData.MyDarenWeekRanking;
					m_MyRankInfo.SetData(rankInfoWeek,this.Type);
					break;
			}
		}
		public void OnSetData(int iDataIndex , int iObjIndex)
		{
			if(m_IsScrollViewInit == false){ return; }

			// Same binding rule as the single chart: a data index past the list end hides the
			// pooled row.
			if (iDataIndex < m_NowShowRankDataList.Count) {
				m_RankItemList [iObjIndex].SetData (m_NowShowRankDataList [iDataIndex], this.Type);
				m_RankItemList [iObjIndex].gameObject.SetActive (true);
			} else {
				m_RankItemList [iObjIndex].gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Looks up Bak under this tab's page and gives it a UITrafficRankingItem before
		/// InitGetComponent receives it as the template, together with OnSetData.
		/// </summary>
		public void Init(Transform root)
		{
			//----紀錄初始化
			m_NowShowRankDataList = new List<NewChartsInfo>();
			//----預先管理這些物件
			m_RankBakTrans = root.Find ("Drag/Bak");
			m_RankBakTrans.AddComponent<UITrafficRankingItem> ();
			m_MyRankInfo = root.Find ("PlayerRank").AddComponent<UITrafficRankingItem> ();
			m_MyRankInfo.Init (true);
			//----初始化那些物件
			m_IsScrollViewInit = false;
			m_RankItemList = new List<UITrafficRankingItem> ();
			m_ScrollEXScript = root.FindChild("Drag/ScrollView").AddComponent<UIScrollViewEx>();
			m_ScrollEXScript.InitGetComponent<UITrafficRankingItem>(ROW_NUM, TOTAL_NUM,
				new Vector2(GAP_X, GAP_Y), m_RankBakTrans.transform.localPosition, 0, m_RankBakTrans, OnSetData, ref m_RankItemList);
			//----逐筆跑過去顯示每個東東
			for (int i = 0 ; i < m_RankItemList.Count ; i++) {
				m_RankItemList [i].Init (false);
			}
			//----初始化完畢
			m_IsScrollViewInit = true;
		}
	}
	/// <summary>
	/// Slot 0 is the day tab and slot 1 is the week tab, as the click handlers and UpdateRank
	/// assume.
	/// </summary>
	private RankingObject[] _RankingObjects = new RankingObject[2];

	protected override void Create() {
		_stage = CommonObject<DarenStage>.Object;
		_trafficChart = CommonObject<TrafficChart>.Object;
		// Assigned before the requests at the end of Create, so a reply that triggers UpdateUI
		// reaches UpdateRank.
		_trafficChart.UI.UpdateUI = UpdateRank;

		_RankingObjects[0] = new RankingObject();
		_RankingObjects[1] = new RankingObject();

		// 初始化頂部標題
		PrefabControl pc = transform.GetComponent<PrefabControl>();
		Transform island = pc.CloneObject.transform;

		m_RankTitleLabel = island.Find ("G01/Topic").GetComponent<UILabel> ();
		m_RankTitleLabel.text = _stage.StageData.Name + "排行榜";
		m_CancelBtn = island.gameObject.RegisterBtn ("Btn_Cancel", OnCancelEvent);

		UIControl.GetObject<UILabel>(island, "G04/L03", out _passNum);

		UIControl.GetObject(island, "Button01", out _RankingObjects[0].GoTab);
		UIControl.GetObject(island, "Button02", out _RankingObjects[1].GoTab);
		UIControl.GetObject(island, "G02", out _RankingObjects[0].GoPage);
		UIControl.GetObject(island, "G03", out _RankingObjects[1].GoPage);

		UIControl.GetObject<UILabel>(island, "L02", out _labUpdate);

		// The day note is set now to match the day page, which is shown first.
		var strData = TableData.GetData<R_String>(STRING_ID_UPDATE1);
		_labUpdate.text = strData.Text;

		UIEventListener.Get(_RankingObjects[0].GoTab).onClick = (GameObject go) => {
			var str = TableData.GetData<R_String>(STRING_ID_UPDATE1);
			_labUpdate.text = str.Text;

			_RankingObjects[0].GoPage.SetActive(true);
			_RankingObjects[1].GoPage.SetActive(false);
		};

		UIEventListener.Get(_RankingObjects[1].GoTab).onClick = (GameObject go) => {
			var str = TableData.GetData<R_String>(STRING_ID_UPDATE2);
			_labUpdate.text = str.Text;

			_RankingObjects[0].GoPage.SetActive(false);
			_RankingObjects[1].GoPage.SetActive(true);
		};

		// Type is assigned before Init and ResetRankData, because ResetRankData and SetMyRankInfo
		// switch on it.
		_RankingObjects[0].Type = RankingType.Day;
		_RankingObjects[0].Init(_RankingObjects[0].GoPage.transform);
		_RankingObjects[0].ResetRankData();

		_RankingObjects[1].Type = RankingType.Week;
		_RankingObjects[1].Init(_RankingObjects[1].GoPage.transform);
		_RankingObjects[1].ResetRankData();

		_RankingObjects[0].GoPage.SetActive(true);
		_RankingObjects[1].GoPage.SetActive(false);

		//處理本週通過題目數
		_passNum.transform.parent.gameObject.SetActive(false);
		// The pass-count group was hidden just above and stays hidden until UpdateRank fills it
		// from the reply.
		PlayerControl.CurrentControl.Send_DarenFight_TrafficRanking();
		//處理排行榜資訊
		PlayerControl.CurrentControl.Send_DarenFight_NewCharts ();
	}

	public void OnCancelEvent(GameObject iObj) {
		UIStation.Class<TrafficChartUI>().Hide();
		_stage.ShowStageInfo();
	}

	//   重新設定 newCharts UI 的資訊 (如果有新的封包)
	public void UpdateRank() {
		//----記錄名次
		_passNum.text = PlayerControl.CurrentControl.PlayerData.MyDarenWeekRanking.PassNum.ToString();
		// The pass count comes from the weekly own-rank record, and its parent group is shown only
		// once that data has arrived.
		_passNum.transform.parent.gameObject.SetActive(true);

		// Both tabs are rebuilt on every update, whichever one is visible.
		_RankingObjects[0].ResetRankData();
		_RankingObjects[1].ResetRankData();
	}
}
