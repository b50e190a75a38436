using System;
using UnityEngine;

public class AdItem : MonoBehaviour
{
    UILabel ContentLabel;
    GameObject[] IconSprite = new GameObject[2];
    UILabel BtnName;
    UIButton Btn;
    AdmobShow _AdmobShow;
    
    UISprite BtnBG;

    public bool IsAppDownload = false;
    TableWorkAd _ADData;
    PlayerData _playerData;

    void Start()
    {
    
    }
	
    // Update is called once per frame
    void Update()
    {
	   
    }

    public void Init()
    {
        try
        {
            ContentLabel = transform.FindChild("L01").GetComponent<UILabel>();
            IconSprite[0] = transform.FindChild("ICON_Coin").gameObject;
            IconSprite[1] = transform.FindChild("ICON_Diamond").gameObject;
            BtnName = transform.FindChild("Button01/L02").GetComponent<UILabel>();
            Btn = gameObject.RegisterBtn("Button01", OnClick_Btn);
            BtnBG = transform.FindChild("Button01/Background").GetComponent<UISprite>();
            _AdmobShow = CommonObject<AdmobShow>.Object;
        }
        catch (Exception)
        {
        }
    }

    void OnClick_Btn(GameObject go)
    {
        switch (_ADData.WorkKind)
        {
            case 1://幫我看廣告
                UIStation.Class<MissionUI>().mUIScript.OpenMaskObj(true);
                _AdmobShow.RequestInterstitial();
                break;
            case 2://下載
                if (String.IsNullOrEmpty(_ADData.Pwd))
                {
                    return;
                }
                DownloadAppIOS();
                if (IsGetDiamond)
                {
                    PlayerControl.CurrentControl.WorkReward_Diamond((byte)(_ADData.ID - 2));
                }
                else
                {
                    Application.OpenURL(_ADData.Url);
                    IsAppDownload = true;
                }
                break;
        }
    }

    public void SetData(TableWorkAd iData)
    {
        try
        {
            _ADData = iData;
            ContentLabel.text = _ADData.Explanation;

            if (IsGetDiamond)
            {
                BtnName.text = CStr.AdmobBtnName[3];
                BtnBG.spriteName = CStr.AdmobBtnSpriteName[1];
                IsAppDownload = false;
            }
            else
            {
                BtnName.text = CStr.AdmobBtnName[(int)_ADData.WorkKind];
                BtnBG.spriteName = CStr.AdmobBtnSpriteName[0];
            }
            bool isSpriteShow1 = _ADData.WorkKind == 1;
            bool isSpriteShow2 = _ADData.WorkKind == 2;

            IconSprite[0].SetActive(isSpriteShow1);
            IconSprite[1].SetActive(isSpriteShow2);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// 是否已取得鑽石
    /// </summary>
    bool IsGetDiamond
    {
        get
        {
            string iMission_ID = string.Format("Mission_{0}", _ADData.ID);
            int Status = PlayerPrefs.GetInt(iMission_ID);
            return Status == 2;
        }
    }

    public void UpdateData()
    {
        if (IsAppDownload)
        {
            SetData(_ADData);
        }
    }

    void DownloadAppIOS()
    {
#if UNITY_IOS
        if (_ADData == null)
        {
            Debug.Log("_ADData is null");
            return;
        }
        if (_ADData.ADID == 1)//IOS
        {

            Debug.Log("open web" + "http://" + _ADData.Url);
            Application.OpenURL("http://" + _ADData.Url);
            IsAppDownload = true;
        }
#endif
    }
}
